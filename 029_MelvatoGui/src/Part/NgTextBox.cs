/*
 * A TextBox that keeps the user's raw entry in Value and, while the control is not focused, shows
 * it reformatted through FormattedText according to Format, FormatType and FormatProvider. Typed
 * and pasted characters are filtered by the Mask flags through IsValidChar. Leaving the control
 * checks Required, and Validating checks MinValue and MaxValue. Every failure goes through
 * OnError, which reports it by ErrorProvider, balloon, clearing the input, or red in-place text.
 * CancelBubble is the shared guard: it is raised around each programmatic Text assignment so the
 * re-entrant OnTextChanged neither overwrites Value nor reformats again. Obsolete event handlers,
 * wired in InitializeComponent, run alongside the overrides.
 */
#pragma warning disable format
using Melvato.Common;
using Melvato.Gui.Design;
using Melvato.Util;
using Melvato.Util.Text;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
    /// <summary>
    /// Melvato 標準テキストボックスクラスです。
    /// </summary>
    [ToolboxBitmap(typeof(TextBox))]
    public class NgTextBox : TextBox
    {


        /// <summary>
        /// cue banner の SendMessage
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="uMsg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint uMsg, IntPtr wParam, IntPtr lParam);


        #region [ field ]

        /// <summary>
        /// Remembered so the banner can be sent again by OnCreateControl when it was set before the
        /// window handle existed.
        /// </summary>
        private string _CueBanner = null;
        /// <summary>
        /// Baseline colors. OnCreateControl overwrites them with the control's actual colors, and
        /// every error-reset path restores ForeColor from this after OwnerDraw error painting.
        /// </summary>
        private Color _ForeColor = SystemColors.WindowText;
        /// <summary>
        /// Baseline back color, captured the same way and restored after an OwnerDraw error turned
        /// the background MistyRose.
        /// </summary>
        private Color _BackColor = SystemColors.Window;

        /// <summary>
        /// Created lazily by the Balloon branch of OnError, and recreated when it has been
        /// disposed.
        /// </summary>
        private NgBalloonToolTip balloon = null;

        /// <summary>
        /// Used only by the obsolete TextChanged handler. It is true while the text is empty, so
        /// the thousand-separator conversion runs once per empty-to-non-empty transition rather
        /// than on every keystroke.
        /// </summary>
        private bool isBrank = true;

        private IContainer components = null;

        #endregion


        #region [ public property ]

        /// <summary>
        /// テキストボックスで使用可能な文字マスク
        /// </summary>
        [FlagsAttribute]
        public enum MaskType : uint
        {
            /// <summary>
            /// なし
            /// </summary>
            None = 0U,
            /// <summary>
            /// すべての文字
            /// 新たに入力処理を追加するときに備えた受け口
            /// </summary>
            Any = 1U << 17,
            /// <summary>
            /// 空白文字
            /// System.Char.IsWhiteSpaceで取得できる文字
            /// </summary>
            WhiteSpace = 1U << 0,
            /// <summary>
            /// 数字（0～9）
            /// System.Char.IsDigitで取得できる文字
            /// </summary>
            Digit = 1U << 1,
            /// <summary>
            /// 英字
            /// System.Char.IsLetterで取得できる文字
            /// </summary>
            Letter = 1U << 2,
            /// <summary>
            /// 数字
            /// System.Char.IsNumberで取得できる文字
            /// </summary>
            Number = 1U << 3,
            /// <summary>
            /// 記号
            /// System.Char.IsSymbolで取得できる文字
            /// </summary>
            Symbol = 1U << 4,
            /// <summary>
            /// コントロール文字
            /// System.Char.IsControlで取得できる文字
            /// </summary>
            Control = 1U << 5,
            /// <summary>
            /// 区切り文字
            /// System.Char.IsSeparatorで取得できる文字
            /// </summary>
            Separator = 1U << 6,
            /// <summary>
            /// 句読点類
            /// System.Char.IsPunctuationで取得できる文字
            /// </summary>
            Punctuation = 1U << 7,
            /// <summary>
            /// 16進数
            /// </summary>
            Hexadecimal = 1U << 8,
            /// <summary>
            /// ファイルパスで利用可能な文字
            /// </summary>
            FileSystem = 1U << 9,
            /// <summary>
            /// 半角文字
            /// </summary>
            HalfWidth = 1U << 10,
            /// <summary>
            /// 全角文字
            /// </summary>
            FullWidth = 1U << 11,
            /// <summary>
            /// 空白文字以外
            /// </summary>
            NotWhiteSpace = 1U << 12,
            /// <summary>
            /// 数字（0～9）と小数点指定
            /// </summary>
            NumberWithDot = 1U << 13,
            /// <summary>
            /// 入力文字マスク
            /// これを利用するにはMaskFilter属性にフィルタ処理(Predicate)を渡すこと
            /// </summary>
            UserDefine = 1U << 16
        };

        /// <summary>
        /// 割り込み処理の発生を自分以外のイベントに伝えないかどうかを示します。
        /// </summary>
        [Browsable(false), Category("Behavior"), DefaultValue(false)]
        public bool CancelBubble { get; set; }

        /// <summary>
        /// エラーメッセージを表示するエラープロバイダコントロールを取得または設定します
        /// </summary>
        [Browsable(true), Category("Validation"), DefaultValue(null), ImmutableObject(true), Description("エラーメッセージを表示するエラープロバイダコントロールを取得または設定します。")]
        public ErrorProvider ErrorProvider { get; set; }

        /// <summary>
        /// コントロールがアクティブになったときに全選択状態にするかどうかを示します。
        /// </summary>
        [Browsable(true), Category("Behavior"), DefaultValue(false), Description("コントロールがアクティブになったときに全選択状態にするかどうかを示します。")]
        public bool EnterSelectAll { get; set; }

        /// <summary>
        /// キーボード入力によりフォーカス遷移を行うかどうかを設定または取得します。
        /// 既定値は false です。
        /// </summary>
        [Browsable(true), Category("Behavior"), DefaultValue(false), Description("単行タイプの場合にキーボード入力によりフォーカスを自動遷移させるかどうかを設定または取得します。既定値は false です。")]
        public bool AllowKeyboardFocusTraverse { get; set; }

        /// <summary>
        /// エラーの通知方法を示します。
        /// </summary>
        [Browsable(true), Category("Behavior"), DefaultValue(OnErrorNotify.None), Description("入力値の検証結果を通知する方法を設定または取得します。")]
        public OnErrorNotify ErrorHandler { get; set; }

        /// <summary>
        /// 数値のみしか受け付けないかどうかを示します。
        /// </summary>
        [Browsable(true), DefaultValue(false), Description("数値のみしか受け付けないかどうかを示します。")]
        [Obsolete("将来的に廃止します。Mask プロパティを利用してください。Mask = MaskType.Digit | MaskType.HalfWidth が該当します。")]
        public bool Numeric { get; set; }

        /// <summary>
        /// 16進数しか受け付けないかどうかを示します。
        /// </summary>
        [Browsable(true), DefaultValue(false), Description("16進数しか受け付けないかどうかを示します。")]
        [Obsolete("将来的に廃止します。Mask プロパティを利用してください。Mask = MaskType.Hexadecimal が該当します。")]
        public bool HexNumeric { get; set; }

        /// <summary>
        /// 数値を3桁区切りで表示するかどうかを示します。
        /// </summary>
        [Browsable(true), DefaultValue(false), Description("数値を3桁区切りで表示するかどうかを示します。")]
        [Obsolete("将来的に廃止します。Format プロパティを利用してください。Format = \"0,#\" が該当します。")]
        public bool ThousandSeparator { get; set; }

        /// <summary>
        /// 入力必須項目かどうかを指定します。
        /// 必須チェックを行う場合に true を設定してください。
        /// 既定値は false です。
        /// </summary>
        [Browsable(true), Category("Validation"), DefaultValue(false), Description("入力必須項目かどうかを指定します。必須チェックを行う場合に true を 設定してください。既定値は false です。")]
        public bool Required { get; set; }

        /// <summary>
        /// 入力できる文字のマスクを指定します。
        /// マスクの値は、System.Char クラスプロパティに従います。
        /// 演算型で指定されます。
        /// 既定値は MaskType.None です。
        /// </summary>
        [Browsable(true), Category("Validation"), DefaultValue(MaskType.None), Description("入力値の標準マスク方法を指定します。既定値は MaskType.None です。"), Editor(typeof(FlagsEnumEditor), typeof(UITypeEditor))]
        public MaskType Mask { get; set; }

        /// <summary>
        /// MaskType.UserDefineが指定されている場合、入力値の検証用に使用するデリゲートを指定します。
        /// </summary>
        [Browsable(false), Category("Validation"), DefaultValue(null), Description("ユーザ定義の入力値マスク方法を指定します。MaskType.UserDefine が指定されている場合のみ有効です。")]
        public Predicate<char> MaskFilter { get; set; }

        /// <summary>
        /// 最小値を指定します。
        /// 既定値はnullです。
        /// </summary>
        [Browsable(true), Category("Validation"), DefaultValue(null), Description("本コントロールに入力可能な下限値を設定または取得します。簡易的な入力値検証の基準値となります。")]
        public string MinValue { get; set; }

        /// <summary>
        /// 最大値を指定します。
        /// 既定値はnullです。
        /// </summary>
        [Browsable(true), Category("Validation"), DefaultValue(null), Description("本コントロールに入力可能な上限値を設定または取得します。簡易的な入力値検証の基準値となります。")]
        public string MaxValue { get; set; }

        /// <summary>
        /// ユーザが入力または設定した値を返します。
        /// </summary>
        [Browsable(true), Category("Appearance"), DefaultValue(""), Description("入力または設定されたテキスト値を返します。")]
        public string Value { get; private set; }

        /// <summary>
        /// 入力された値を表示する際に文字列書式化の書式
        /// 書式はString.Formatメソッドの引数と同様
        /// </summary>
        [Browsable(true), Category("Appearance"), DefaultValue(""), Description("入力された値を表示する際の書式を取得または設定します。")]
        public string Format { get; set; }

        /// <summary>
        /// 書式変換時のカルチャー
        /// </summary>
        [Browsable(false), Category("Appearance"), DefaultValue(null), Description("入力された値を表示する際の書式基準とするカルチャーを取得または設定します。")]
        public CultureInfo FormatProvider { get; set; }

        /// <summary>
        /// 書式変換時のデータ種別
        /// </summary>
        [Browsable(true), Category("Appearance"), DefaultValue(TypeCode.String), Description("入力された値を表示する際のデータの型を取得または設定します。")]
        public TypeCode FormatType { get; set; }

        /// <summary>
        /// 書式変換された値を取得する
        /// </summary>
        [Browsable(true), Category("Appearance"), DefaultValue(""), Description("指定された表示フォーマットに従い、入力された文字列の書式化変換文字列を返します。")]
        public string FormattedText {
            // Converts the raw Value for display. It throws for Double, DateTime and Boolean data
            // that cannot be converted, and the callers catch that and report it through OnError.
            get {
                // Null or empty Value, or no Format, returns Value unchanged, so null stays null.
                if (string.IsNullOrEmpty(Value) || string.IsNullOrEmpty(Format))
                    return Value;

                // Format is first tried as a LocaleMapStringFlags name, with None as the fallback.
                // Any result other than None means a character-mapping conversion rather than a
                // composite format.
                LocaleMapStringFlags lf = EnumUtil.Parse<LocaleMapStringFlags>(Format, LocaleMapStringFlags.None);
                if (lf != LocaleMapStringFlags.None) {
                    try {
                        // The mapped text has trailing whitespace trimmed. Any exception from the
                        // conversion falls back to the raw Value instead of propagating.
                        return Value.ToString(lf).TrimEnd();
                    }
                    catch {
                        return Value;
                    }
                }

                // tc is copied so the switch below can normalize it while FormatType itself stays
                // untouched.
                TypeCode tc = FormatType;
                try {
                    string fmt = Format;
                    // A bare format specifier is wrapped as a composite item, for example "#,0"
                    // becomes "{0:#,0}", so string.Format applies it to the single argument. A
                    // format already containing "{0" is used as written.
                    if (!fmt.Contains("{0"))
                        fmt = "{0:" + fmt + "}";

                    // Normalizes the type. Empty, Object, DBNull, Char and String become String.
                    // Boolean and DateTime are kept. Every other code, including the integer
                    // types, Single and Decimal, becomes Double.
                    switch (tc) {
                        case TypeCode.Empty:
                        case TypeCode.Object:
                        case TypeCode.DBNull:
                        case TypeCode.Char:
                        case TypeCode.String:
                            tc = TypeCode.String;
                            break;

                        case TypeCode.Boolean:
                        case TypeCode.DateTime:
                            break;

                        case TypeCode.SByte:
                        case TypeCode.Byte:
                        default:
                            tc = TypeCode.Double;
                            break;
                    }

                    // "0" and "1" go through an int conversion, so "1" formats as True. Otherwise
                    // the text must parse as a boolean word, and any other text throws, which the
                    // outer catch rethrows for Boolean.
                    if (tc == TypeCode.Boolean) {
                        if (Value.Equals("0") || Value.Equals("1")) {
                            return string.Format(fmt, Convert.ToBoolean(Convert.ToInt32(Value)));
                        }
                        else {
                            return string.Format(fmt, Convert.ToBoolean(Value));
                        }
                    }

                    // Reached for String and DateTime. A date parse failure is rethrown for
                    // DateTime, but for String it falls through to the numeric attempt.
                    if (tc != TypeCode.Double) {
                        try {
                            if (FormatProvider == null)
                                return string.Format(fmt, DateTime.Parse(Value));
                            else
                                return string.Format(FormatProvider, fmt, DateTime.Parse(Value, FormatProvider));
                        }
                        catch {
                            if (tc == TypeCode.DateTime)
                                throw;
                        }
                    }

                    // Reached for String and Double. NumberStyles.Any accepts signs, grouping,
                    // currency and exponents. For example, Value "1234.5" with Format "#,0.0"
                    // gives "1,234.5" under a culture that uses comma grouping.
                    if (tc != TypeCode.DateTime) {
                        try {
                            if (FormatProvider == null)
                                return string.Format(fmt, double.Parse(Value, NumberStyles.Any));
                            else
                                return string.Format(FormatProvider, fmt, double.Parse(Value, NumberStyles.Any, FormatProvider));
                        }
                        catch {
                            if (tc == TypeCode.Double)
                                throw;
                        }
                    }

                    // Only String data that parsed neither as a date nor as a number reaches here,
                    // so the raw text is formatted as-is.
                    if (FormatProvider == null)
                        return string.Format(fmt, Value);
                    else
                        return string.Format(FormatProvider, fmt, Value);
                }
                catch(Exception e) {
                    // Errors for the strict types Double, DateTime and Boolean propagate to the
                    // caller. For String, any failure, including a malformed format string,
                    // quietly yields the raw Value.
                    switch (tc) {
                        case TypeCode.Double:
                        case TypeCode.DateTime:
                        case TypeCode.Boolean:
                            throw e;
                        default:
                            return Value;
                    }
                }
            }
        }

        /// <summary>
        /// 入力された値を書式変換を解除し、小数変換済みの値を取得します。
        /// </summary>
        public string NumberText {
            // Strips display formatting by parsing the shown Text, not Value, as a number. For
            // example, "1,234" becomes "1234" when FormatProvider is null and the culture uses
            // comma grouping.
            get {
                if (string.IsNullOrEmpty(Text))
                    return string.Empty;

                // Parses with NumberStyles.Any and FormatProvider when one is set, otherwise the
                // current culture. Any parse failure returns an empty string instead of throwing.
                try {
                    double ret;
                    if (FormatProvider == null)
                        ret = double.Parse(Text, NumberStyles.Any);
                    else
                        ret = double.Parse(Text, NumberStyles.Any, FormatProvider);
                    // The parameterless double.ToString uses the current culture, so the decimal
                    // separator of the result follows the current culture even when FormatProvider
                    // was used for parsing.
                    return ret.ToString();
                }
                catch {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// cueBanner 文字列を設定または取得します。
        /// 既定値は null(なし) です。
        /// </summary>
        [Browsable(true), DefaultValue(null), Description("Cue Banner 文字列を設定または取得します。既定値は null(なし) です。")]
        public string CueBanner {
            // Returns the stored string even when it was never sent to the window.
            get { return this._CueBanner; }
            // Stores the banner and sends it at once if the handle already exists. Otherwise
            // SetCueBannerText returns early, and OnCreateControl sends the stored value later.
            set {
                this._CueBanner = value;
                SetCueBannerText(this._CueBanner);
            }
        }



        #endregion


        #region [ public method ]

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NgTextBox()
        {
            // Besides layout, this wires the obsolete TextChanged, Leave, KeyPress and Enter
            // handlers, so they run inside the base On* calls of the overrides below.
            InitializeComponent();

            // Value starts empty rather than null, so FormattedText and the Required check see a
            // string before any text change.
            Value = string.Empty;
            Format = string.Empty;
            FormatType = TypeCode.String;
            CancelBubble = false;
            Mask = MaskType.None;
            Required = false;
            ErrorHandler = OnErrorNotify.None;
        }

        /// <summary>
        /// ハンドル作成後の処理
        /// </summary>
        protected override void OnCreateControl() {
            // Base creation runs first, so the handle exists when the cue banner is sent below.
            base.OnCreateControl();

            // Captures the colors as set at creation time, including designer settings, as the
            // baseline that error handling restores.
            this._ForeColor = this.ForeColor;
            this._BackColor = this.BackColor;

            // ハンドル作成後は cue banner を SendMessage でセットしないと一瞬表示面が見える
            SetCueBannerText(this._CueBanner);
        }

        /// <summary>
        /// ウィンドウメッセージ受信メソッド
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m) {
            // The standard Win32 paste message, intercepted only when a mask is active.
            const int WM_PASTE = 0x0302;

            // With a mask and text on the clipboard, the paste message is consumed and never
            // reaches the base TextBox. If the control is read-only or disabled, the paste is
            // simply dropped.
            if (this.Mask != MaskType.None && m.Msg == WM_PASTE && Clipboard.ContainsText()) {
                if (!ReadOnly && Enabled) {
                    // Filters the clipboard text character by character through IsValidChar. For
                    // example, with Mask = Digit the text "12-34" is inserted as "1234", replacing
                    // the current selection.
                    StringBuilder txt = new StringBuilder();
                    foreach (char c in Clipboard.GetText().ToCharArray()) {
                        if (IsValidChar(c, false))
                            txt.Append(c);
                    }

                    // If no character survives the filter, nothing is inserted and the selection
                    // is kept.
                    if (txt.Length > 0)
                        SelectedText = txt.ToString();
                }
            }
            else
                base.WndProc(ref m);
        }

        /// <summary>
        /// テキストが変更された際の処理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(EventArgs e)
        {
            // Returning before base.OnTextChanged also suppresses the TextChanged event, and with
            // it the obsolete handler, for programmatic assignments made under the guard.
            if (CancelBubble)
                return;

            // Raising the event first means the obsolete thousand-separator handler may already
            // have changed Text before Value is captured.
            base.OnTextChanged(e);

            // 書式変換前の値を保持する
            Value = string.IsNullOrEmpty(Text) ? Text : Text.TrimEnd(new char[] {'\r', '\n', '\t', '\0'});

            // Only unfocused changes, such as code assigning Text, are reformatted. While the user
            // is typing, the raw text is left alone, and OnLeave formats it later.
            if (!Focused && !string.IsNullOrEmpty(Format)) {
                // 書式に従ったテキストを表示
                CancelBubble = true;
                // Text is assigned under the guard, so the nested OnTextChanged returns
                // immediately and Value keeps the unformatted entry.
                try {
                    Text = FormattedText;

                    // A successful format clears any OwnerDraw error coloring, but only for
                    // editable controls, matching the OnError early return.
                    if (!ReadOnly && Enabled) {
                        // エラー状態の標準色を元に戻す
                        if (ForeColor != this._ForeColor)
                            ForeColor = this._ForeColor;
                        if (BackColor != this._BackColor)
                            BackColor = this._BackColor;
                    }
                }
                catch (Exception exc) {
                    // Conversion failures for the strict types are reported through the configured
                    // ErrorHandler, and the displayed text stays unformatted.
                    if (!ReadOnly && Enabled)
                        OnError(ErrorHandler, exc.Message);
                }
                // Cleared after both the success and the failure path, so later user edits update
                // Value again.
                CancelBubble = false;
            }
        }

        /// <summary>
        /// フォーカスを取得した際のイベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnEnter(EventArgs e)
        {
            // The base call raises the Enter event first, so the obsolete Enter handler runs
            // before the raw value is restored.
            base.OnEnter(e);
            // Read-only or disabled controls keep showing the formatted text.
            if (ReadOnly || !Enabled)
                return;

            // 書式に従った状態を元の値に戻す
            if (!string.IsNullOrEmpty(Format)) {
                // Puts the raw Value back for editing without re-entering OnTextChanged, so Value
                // is not re-trimmed or reformatted.
                CancelBubble = true;
                Text = Value;
                CancelBubble = false;
            }

            // 全選択状態
            if (EnterSelectAll)
                SelectAll();

        }

        /// <summary>
        /// アクティブな状態からフォーカスが離れた際の処理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLeave(EventArgs e)
        {
            // Raises the Leave event first, so the obsolete Leave handler runs before the checks
            // below.
            base.OnLeave(e);
            if (ReadOnly || !Enabled)
                return;

            // 当コントロール単位でルールハンドリング実施
            if (!this.DesignMode && Required) {
                // Empty or whitespace-only input fails. The method returns before formatting, so
                // the unformatted text stays visible alongside the error.
                if (string.IsNullOrEmpty(Value) || Value.Trim().Length < 1) {
                    // The message comes from NcMessage under the key passed here, and the
                    // notification uses the control's ErrorHandler mode.
                    OnError(ErrorHandler, NcMessage.GetMessage("NNW-4016"));
                    return;
                }
            }

            // 書式に従ったテキストを表示
            if (!string.IsNullOrEmpty(Format)) {
                // Formats the raw Value for display under the guard, keeping Value unchanged.
                CancelBubble = true;
                try {
                    // Throws for unconvertible Double, DateTime or Boolean data, which skips the
                    // color reset and goes to the catch below.
                    Text = FormattedText;

                    // エラー状態の標準色を元に戻す
                    if (ForeColor != this._ForeColor)
                        ForeColor = this._ForeColor;
                    // A successful format is treated as clearing any previous OwnerDraw error
                    // coloring.
                    if (BackColor != this._BackColor)
                        BackColor = this._BackColor;
                }
                catch (Exception exc) {
                    // Reports the conversion message by the configured mode. Unlike OnTextChanged,
                    // there is no ReadOnly or Enabled check here, because the method returned
                    // earlier in that case.
                    OnError(ErrorHandler, exc.Message);
                }
                // Always released, so the user's next edit updates Value again.
                CancelBubble = false;
            }
        }

        /// <summary>
        /// 最小最大値を指定した場合、チェックを行います。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnValidating(CancelEventArgs e) {
            // Handlers of the Validating event run first. If one of them cancelled, no range check
            // is done.
            base.OnValidating(e);
            if (e.Cancel)
                return;

            // An empty entry passes range validation. Emptiness is only checked by Required in
            // OnLeave.
            if (string.IsNullOrEmpty(this.Value))
                return;

            // 最大最小値を指定した場合は上下限値をチェックする
            if (!string.IsNullOrEmpty(MinValue) || !string.IsNullOrEmpty(MaxValue)) {
                // The range check uses FormatType as declared, not the normalized type used by
                // FormattedText.
                TypeCode tc = FormatType;

                // 数値型及び日付型のみ、入力値の検査を行う
                if (tc > TypeCode.Char && tc != TypeCode.String) {
                    // Any exception while building or formatting a message is swallowed by the
                    // bare catch that ends this block. In that case e.Cancel keeps whatever value
                    // it had reached.
                    try {
                        IComparable check = null;
                        IComparable min = null;
                        IComparable max = null;

                        // キャストできなかったらチェックしない
                        try {
                            // The conversion uses the current culture. If the value cannot be
                            // converted, check stays null, and a null check counts as out of range
                            // whenever a usable bound exists.
                            check = Convert.ChangeType(Value, FormatType) as IComparable;
                        }
                        catch {
                            check = null;
                        }

                        // キャストできなかったらチェックしない
                        try {
                            // A bound that cannot be converted to FormatType is silently ignored,
                            // as if it were not set.
                            min = string.IsNullOrEmpty(MinValue) ? null : Convert.ChangeType(MinValue, FormatType) as IComparable;
                        }
                        catch { }
                        // Same rule for the upper bound: unconvertible text leaves max null.
                        try {
                            max = string.IsNullOrEmpty(MaxValue) ? null : Convert.ChangeType(MaxValue, FormatType) as IComparable;
                        }
                        catch { }

                        // With both bounds usable, a value outside the inclusive range [min, max]
                        // is rejected. For example, with Int32, Min "1", Max "10" and Value "12",
                        // CompareTo(max) > 0 raises the error and cancels validation, keeping
                        // focus here.
                        if (min != null && max != null) {
                            if (check == null || check.CompareTo(min) < 0 || check.CompareTo(max) > 0) {
                                // 下限値以下又は上限値以内の場合はエラーイベントを通知
                                OnError(OnErrorNotify.Balloon, string.Format(NcMessage.GetMessage("NNW-4017"), min, max));
                                // Range errors always use the Balloon notification, whatever
                                // ErrorHandler is set to.
                                e.Cancel = true;
                            }
                        }
                        else if (min != null) {
                            // Only a lower bound is usable. Values below it, or values that cannot
                            // be converted, are rejected.
                            if (check == null || check.CompareTo(min) < 0) {
                                // 下限値以下又は上限値以内の場合はエラーイベントを通知
                                OnError(OnErrorNotify.Balloon, string.Format(NcMessage.GetMessage("NNW-4018"), min));
                                e.Cancel = true;
                            }
                        }
                        else if (max != null) {
                            // Only an upper bound is usable. Values above it, or values that
                            // cannot be converted, are rejected.
                            if (check == null || check.CompareTo(max) > 0) {
                                // 下限値以下又は上限値以内の場合はエラーイベントを通知
                                OnError(OnErrorNotify.Balloon, string.Format(NcMessage.GetMessage("NNW-4019"), max));
                                e.Cancel = true;
                            }
                        }
                        else if(check == null) {
                            // Re-reads FormatType to choose the natural range of the declared type
                            // for the message.
                            tc = FormatType;
                            switch (tc) {
                                // Each case fills min and max from the type's own MinValue and
                                // MaxValue. For example, Int32 gives -2147483648 and 2147483647.
                                case TypeCode.DateTime: min = DateTime.MinValue; max = DateTime.MaxValue; break;
                                case TypeCode.Byte: min = byte.MinValue; max = byte.MaxValue; break;
                                case TypeCode.Decimal: min = decimal.MinValue; max = decimal.MaxValue; break;
                                case TypeCode.Double: min = double.MinValue; max = double.MaxValue; break;
                                case TypeCode.Int16: min = Int16.MinValue; max = Int16.MaxValue; break;
                                case TypeCode.Int32: min = int.MinValue; max = int.MaxValue; break;
                                case TypeCode.Int64: min = long.MinValue; max = long.MaxValue; break;
                                case TypeCode.SByte: min = sbyte.MinValue; max = sbyte.MaxValue; break;
                                case TypeCode.Single: min = float.MinValue; max = float.MaxValue; break;
                                case TypeCode.UInt16: min = ushort.MinValue; max = ushort.MaxValue; break;
                                case TypeCode.UInt32: min = uint.MinValue; max = uint.MaxValue; break;
                                case TypeCode.UInt64: min = ulong.MinValue; max = ulong.MaxValue; break;
                            }

                            // The inner range text is included only when the switch found a range.
                            // A type without a case gets an empty string in the outer message.
                            OnError(OnErrorNotify.Balloon, string.Format(NcMessage.GetMessage("NNW-4020"), (min != null && max != null) ? string.Format(NcMessage.GetMessage("NNW-4021"), min, max) : ""));
                            // Cancelling keeps focus in the control until the value is corrected.
                            e.Cancel = true;
                        }
                    }
                    catch {
                    }
                }
            }
        }

        /// <summary>
        /// キー押下状態通知
        /// </summary>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e) {
            // The base call runs first, so PreviewKeyDown subscribers see the key before any focus
            // move.
            base.OnPreviewKeyDown(e);

            // Single-line controls only. Enter and Down move to the next control in the form's tab
            // order by simulating Tab, and Up moves back by simulating Shift+Tab.
            if (!this.Multiline && AllowKeyboardFocusTraverse) {
                switch (e.KeyCode) {
                    case Keys.Enter:
                    case Keys.Down:
                        SendKeys.Send("{TAB}");
                        break;
                    case Keys.Up:
                        SendKeys.Send("+{TAB}");
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// キー入力者NG処理
        /// </summary>
        /// <param name="e"></param>
        /// <!--
	    /// ************************************************************************
	    /// * 【処理概要】
	    /// * KeyPress以降のハンドリングやOSのハンドリングで条件分岐していると非常にわかりにくいので、
	    /// * KeyPressでハンドリングを強制停止することにした
        /// * 
        /// * 【KeyPressの処理イメージ】
        /// * アプリケーション
        /// * ＿Windows（OS）
        /// *　 ＿ KeyDown
        /// *   ＿ KeyPress               ★ ここで不正文字の場合抜ける
        /// *   　＿ アプリ内KeyPress?（${アプリケーション名}の制御処理）
        /// *   　＿ デフォルト挙動
        /// *    　 ＿ KeyDown
        /// *       ＿ KeyPress         ★ アプリ内で処理したら抜けてくる
        /// * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * * 
        /// -->
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Only an active mask on an editable control filters keystrokes. Rejected characters
            // are marked Handled before base.OnKeyPress, so the TextBox does not insert them.
            if (this.Mask != MaskType.None && !ReadOnly && Enabled) {
                // Ctrl and Alt combinations bypass the mask, so shortcuts such as Ctrl+V still
                // reach the paste path, where WndProc filters the pasted text instead.
                if ((Control.ModifierKeys & Keys.Control) != Keys.Control && (Control.ModifierKeys & Keys.Alt) != Keys.Alt &&
                   !IsValidChar(e.KeyChar, false))
                    e.Handled = true;
            }
            // Raises the KeyPress event after filtering, so the obsolete KeyPress handler still
            // runs and may additionally reject the key.
            base.OnKeyPress(e);
        }

        /// <summary>
        /// コントロールの文字列高さを明示的に指定します。
        /// ただし、Style プロパティで入力タイプとして複数行を指定した場合のみ有効です。
        /// </summary>
        /// <param name="height"></param>
        public void SetFontHeight(int height) {
            // FontHeight is the Control property that caches the font's line height. Setting it
            // overrides that cached value.
            this.FontHeight = height;
        }
        #endregion


        #region [ protected method ]

        /// <summary>
        /// 入力が許される文字なのかを判定します。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected virtual bool IsValidChar(char key, bool acceptControllKey) {
            // An empty mask accepts everything. WndProc and OnKeyPress already skip calling here
            // in that case.
            if (this.Mask == MaskType.None)
                return true;

            // Enter,BS,Escはとりあえず処理しない
            if (key == '\r' || key == '\b' || key == '\x1B')
                return true;

            // Starts true only with Any. Each category flag that follows ORs in its test, so a
            // character passes if any selected category matches it.
            bool ret = ((Mask & MaskType.Any) == MaskType.Any);
            if ((Mask & MaskType.WhiteSpace) == MaskType.WhiteSpace)
                ret |= Char.IsWhiteSpace(key);
            if ((Mask & MaskType.Digit) == MaskType.Digit)
                ret |= Char.IsDigit(key);
            if ((Mask & MaskType.Letter) == MaskType.Letter)
                ret |= Char.IsLetter(key);
            if ((Mask & MaskType.Number) == MaskType.Number)
                ret |= Char.IsNumber(key);
            if ((Mask & MaskType.Symbol) == MaskType.Symbol)
                ret |= Char.IsSymbol(key);
            if ((Mask & MaskType.Separator) == MaskType.Separator)
                ret |= Char.IsSeparator(key);
            if ((Mask & MaskType.Punctuation) == MaskType.Punctuation)
                ret |= Char.IsPunctuation(key);
            // Accepts only ASCII hex digits, unlike Digit and Number, which also accept non-ASCII
            // digits.
            if ((Mask & MaskType.Hexadecimal) == MaskType.Hexadecimal)
                ret |= (('0' <= key && key <= '9') || ('a' <= key && key <= 'f') || ('A' <= key && key <= 'F'));

            // Accepts path separators and the drive colon, plus any character that is valid in a
            // file name.
            if ((Mask & MaskType.FileSystem) == MaskType.FileSystem)
                ret |= (key == '\\' || key == '/' || key == ':' || Array.IndexOf(System.IO.Path.GetInvalidFileNameChars(), key) < 0);
            // Control characters pass only when the argument is false. Both callers in this class
            // pass false, so with the Control flag they are accepted.
            if (!acceptControllKey && (Mask & MaskType.Control) == MaskType.Control)
                ret |= Char.IsControl(key);

            // HalfWidth restricts the result: on its own it decides outright, and combined with
            // other flags it ANDs a one-byte Shift_JIS length. For example, with Digit|HalfWidth,
            // '5' passes, but the full-width five is a digit that takes two bytes, so it is
            // rejected.
            if ((Mask & MaskType.HalfWidth) == MaskType.HalfWidth) {
                try {
                    // If the Shift_JIS encoding cannot be obtained or counting fails, the catch
                    // rejects the character.
                    if (Mask == MaskType.HalfWidth)
                        ret = (Encoding.GetEncoding("Shift_JIS").GetByteCount(key.ToString()) <= 1);
                    else
                        ret &= (Encoding.GetEncoding("Shift_JIS").GetByteCount(key.ToString()) <= 1);
                }
                catch { ret = false; }
            }

            // FullWidth is the mirror rule: the character must take at least two bytes in
            // Shift_JIS. It also decides outright when alone and ANDs when combined with other
            // flags.
            if ((Mask & MaskType.FullWidth) == MaskType.FullWidth) {
                try {
                    if (Mask == MaskType.FullWidth)
                        ret = (Encoding.GetEncoding("Shift_JIS").GetByteCount(key.ToString()) >= 2);
                    else
                        ret &= (Encoding.GetEncoding("Shift_JIS").GetByteCount(key.ToString()) >= 2);
                }
                catch { ret = false; }
            }

            // NotWhiteSpace also acts as a restriction: it decides alone, or removes whitespace
            // from a combined result.
            if ((Mask & MaskType.NotWhiteSpace) == MaskType.NotWhiteSpace) {
                if (Mask == MaskType.NotWhiteSpace)
                    ret = !Char.IsWhiteSpace(key);
                else
                    ret &= !Char.IsWhiteSpace(key);
            }

            // Applied after the width and whitespace restrictions, so it can still accept a digit
            // or a first dot that they rejected. The dot test looks at the whole current Text, so
            // "1.5" refuses another '.' even when the existing dot is selected for replacement.
            if ((Mask & MaskType.NumberWithDot) == MaskType.NumberWithDot)
                ret |= Char.IsDigit(key) || (key == '.' && Text.IndexOf('.') == -1);

            // Without a MaskFilter delegate the UserDefine flag is ignored. With one, the delegate
            // decides alone, or is ANDed with the other flags.
            if ((Mask & MaskType.UserDefine) == MaskType.UserDefine && MaskFilter != null) {
                if (Mask == MaskType.UserDefine)
                    ret = MaskFilter(key);
                else
                    ret &= MaskFilter(key);
            }

            return ret;
        }

        /// <summary>
        /// エラーが発生した場合の通知方法
        /// </summary>
        /// <param name="how"></param>
        /// <param name="message"></param>
        public virtual void OnError(OnErrorNotify how, string message) {
            // Suppressed in the designer, and also for disabled or read-only controls, so none of
            // the modes below take effect there.
            if (DesignMode)
                return;

            if (!Enabled || ReadOnly)
                return;

            switch (how) {
                // The message is passed unchanged, so an empty message clears the provider's error
                // icon. Nothing happens when no ErrorProvider is assigned.
                case OnErrorNotify.ErrorProvider: {
                    if (ErrorProvider != null)
                        ErrorProvider.SetError(this, message);
                } break;

                // An empty message hides a visible balloon. Otherwise the balloon is created on
                // first use or after disposal, with a close box and a close time of 2500.
                case OnErrorNotify.Balloon: {
                    try {
                        if (string.IsNullOrEmpty(message)) {
                            if (balloon != null && balloon.Visible)
                                balloon.Hide();
                        }
                        else {
                            if (balloon == null || balloon.IsDisposed)
                                balloon = new NgBalloonToolTip() { CloseBox = true, CloseTime = 2500 };
                            // Create is called with Parent on every show, and the point is the
                            // center of Bounds, which is in parent coordinates. Any exception from
                            // the tooltip is swallowed.
                            balloon.Create(Parent);
                            balloon.Show(
                                message, 
                                GuiUtil.GetDescription(this),   // グループ・ラベル両面から説明となる文言を取得する
                                ToolTipIcon.Warning,
                                new Point(Bounds.X + (Bounds.Width/2), Bounds.Y + (Bounds.Height/2))
                            );
                        }
                    }
                    catch { }
                } break;

                // Discards the input instead of showing the message: Text and Value are cleared
                // under the guard, so OnTextChanged does not run, and error colors are reset.
                case OnErrorNotify.Suppress: {
                    CancelBubble = true;
                    Text = string.Empty;
                    Value = string.Empty;

                    // エラー状態の標準色を元に戻す
                    if (ForeColor != this._ForeColor)
                        ForeColor = this._ForeColor;
                    if (BackColor != this._BackColor)
                        BackColor = this._BackColor;
                    CancelBubble = false;
                } break;

                // Shows the message inside the box itself. Because the guard is raised, Value
                // keeps the user's entry, and OnEnter restores that entry in place of the message
                // only when Format is set.
                case OnErrorNotify.OwnerDraw: {
                    CancelBubble = true;

                    // An empty message only restores the baseline colors and leaves Text as it is.
                    if (string.IsNullOrEmpty(message)) {
                        // エラー状態の標準色を元に戻す
                        if (ForeColor != this._ForeColor)
                            ForeColor = this._ForeColor;
                        if (BackColor != this._BackColor)
                            BackColor = this._BackColor;
                    }
                    else {
                        // Replaces the visible text with the message and paints it red on
                        // MistyRose until a later successful format or empty message restores the
                        // colors.
                        Text = message;
                        ForeColor = Color.Red;               // エラー時の文字色
                        BackColor = Color.MistyRose;        // エラー時の背景色
                    }
                    CancelBubble = false;
                } break;

                case OnErrorNotify.None: break;
                default: break;
            }
        }

        /// <summary>
        /// cue banner のテキストをセットする
        /// </summary>
        /// <param name="cueBanner"></param>
        private void SetCueBannerText(string cueBanner) {
            // Nothing is sent before the handle exists or for null or empty text. Clearing the
            // property therefore does not remove a banner that was already sent.
            if (!this.IsHandleCreated || string.IsNullOrEmpty(cueBanner))
                return;

            // 文字列ポインタ取得
            IntPtr p = Marshal.StringToHGlobalUni(cueBanner);

            // SendMessage 送信
            SendMessage(Handle, 0x1501, (IntPtr)1, p);

            // 文字列ポインタ破棄
            Marshal.FreeHGlobal(p);
        }

        #endregion


        #region [ obsolete method ]

        /// <summary>
        /// テキスト変更時の3桁区切り変換処理
        /// </summary>
        [Obsolete("将来的に廃止します。")]
        private void NgTextBox_TextChanged(object sender, EventArgs e) {
            // Clearing isBrank before assigning Text makes the nested TextChanged raised by that
            // assignment skip conversion. The conversion only changes Text when Numeric and
            // ThousandSeparator are both set.
            if (isBrank && !string.IsNullOrEmpty(Text)) {
                isBrank = false;
                try {
                    Text = ConvertThousandSeparator(Text);
                }
                catch (Exception exc) {
                    // A parse failure on non-numeric text is reported through the configured
                    // ErrorHandler.
                    OnError(ErrorHandler, exc.Message);
                }
            }
            else if (!isBrank && string.IsNullOrEmpty(Text)) {
                // Re-arms the one-time conversion once the box is emptied.
                isBrank = true;
            }
        }

        /// <summary>
        /// フォーカス取得時に3桁区切りを解除する処理
        /// </summary>
        [Obsolete("将来的に廃止します。")]
        private void NgTextBox_Enter(object sender, EventArgs e) {
            // Strips grouping for editing. For example, "1,234" becomes "1234". Parse failures
            // keep the text as shown.
            if (Numeric && ThousandSeparator && !string.IsNullOrEmpty(Text)) {
                try {
                    Text = double.Parse(Text, NumberStyles.Any).ToString();
                }
                catch (Exception) { }
            }

            if (EnterSelectAll)
                SelectAll();
        }

        /// <summary>
        /// フォーカス喪失時に3桁区切りへ変換する処理
        /// </summary>
        [Obsolete("将来的に廃止します。")]
        private void NgTextBox_Leave(object sender, EventArgs e) {
            try {
                // Runs inside base.OnLeave, before the override's Required check and formatting.
                // For example, "1234567" becomes "1,234,567" in a culture that uses comma
                // grouping.
                Text = ConvertThousandSeparator(Text);
            }
            catch (Exception exc) {
                OnError(ErrorHandler, exc.Message);
            }
        }

        /// <summary>
        /// 数値・16進数以外の入力を抑止する処理
        /// </summary>
        [Obsolete("将来的に廃止します。")]
        private void NgTextBox_KeyPress(object sender, KeyPressEventArgs e) {
            // Allows ASCII hex digits and backspace. Other keys are marked Handled, although the
            // base TextBox has already received this key by the time the event fires.
            if (HexNumeric) {
                if ((e.KeyChar < '0' || e.KeyChar > '9') &&
                    (e.KeyChar < 'a' || e.KeyChar > 'f') &&
                    (e.KeyChar < 'A' || e.KeyChar > 'F') &&
                    e.KeyChar != '\b')
                    e.Handled = true;
            }

            // Allows only ASCII digits and backspace. With both flags set, this also rejects the
            // hex letters that the check above allowed.
            if (Numeric) {
                if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar != '\b')
                    e.Handled = true;
            }
        }

        /// <summary>
        /// 数値を3桁区切りの文字列に変換します。
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [Obsolete("将来的に廃止します。")]
        private string ConvertThousandSeparator(string value) {
            // The format has no decimal places, so fractions are rounded. For example, "1234.56"
            // becomes "1,235". Unparseable text throws to the caller, which reports it through
            // OnError.
            if (Numeric && ThousandSeparator && !string.IsNullOrEmpty(value))
                return string.Format("{0:#,##0}", double.Parse(value, NumberStyles.Any));
            return value;
        }

        #endregion


        #region [ component ]

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) {
            // Releases the component container when disposing from code and one exists, then lets
            // the TextBox free its own window.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// コンポーネントの初期化
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            this.TextChanged += new EventHandler(this.NgTextBox_TextChanged);
            this.Leave += new EventHandler(this.NgTextBox_Leave);
            this.KeyPress += new KeyPressEventHandler(this.NgTextBox_KeyPress);
            this.Enter += new EventHandler(this.NgTextBox_Enter);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
