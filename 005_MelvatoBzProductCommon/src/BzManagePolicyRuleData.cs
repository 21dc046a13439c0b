using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Common {
    /// <summary>
    /// 管理ポリシー ルール 情報クラスを定義します。
    /// </summary>
    public class BzManagePolicyRuleData : BzManagePolicyRuleBaseData {

        #region コンストラクタ

        /// <summary>
        /// 管理ポリシー ルール 情報クラスのコンストラクタ
        /// </summary>
        /// <remarks>引数なしで生成する場合に使用します</remarks>
        public BzManagePolicyRuleData() {
            // The category stays null until the caller sets it; only the parameterised
            // constructors assign one.
            Category = null;
            // Null means this rule has no parent rule.
            ParentRule = null;
            Description = string.Empty;
            // A rule starts with no value type; the parameterised constructors replace it with the
            // integer form of a PolicyValueType.
            ValueType = (int)PolicyValueType.NovalueType;
            DefaultValue = string.Empty;
            // Both bounds start at 0; only the ten-argument constructor sets them to other values.
            MinValue = 0;
            MaxValue = 0;
            Help = string.Empty;
            // Detail starts as true for every rule built through this constructor.
            Detail = true;
            // The child rule list stays null until a caller assigns it, so readers must allow for
            // null.
            RuleDataList = null;
            // Every instance starts as a plain rule; callers change RuleType for other kinds.
            RuleType = PolicyRuleType.Rule;
            // The list starts empty and non-null, so Required can be read on a freshly built rule.
            ValidateTypeList = new List<ValidateType>();
        }

        /// <summary>
        /// 管理ポリシー ルール 情報クラスのコンストラクタ
        /// </summary>
        /// <param name="category">管理ポリシー カテゴリ 情報</param>
        /// <param name="type">タイプ</param>
        /// <param name="name">タグ名</param>
        /// <param name="displayName">表示名</param>
        /// <param name="description">説明</param>
        /// <param name="visible">非表示/表示</param>
        /// <param name="valueType">値の型</param>
        /// <param name="defaultValue">デフォルト値</param>
        public BzManagePolicyRuleData(BzManagePolicyCategoryData category, string type, string name, string displayName,
                                 string description, bool visible, int valueType, string defaultValue)
            : this() {
            // Chaining to the parameterless constructor first fills every field this overload does
            // not take with its default.
            this.Category = category;
            this.Type = type;
            this.Name = name;
            this.DisplayName = displayName;
            this.Description = description;
            this.Visible = visible;
            this.ValueType = valueType;
            // MinValue and MaxValue keep 0 from the parameterless constructor; use the longer
            // overload to set a range.
            this.DefaultValue = defaultValue;
        }

        /// <summary>
        /// 管理ポリシー ルール 情報クラスのコンストラクタ
        /// </summary>
        /// <param name="category">管理ポリシー カテゴリ 情報</param>
        /// <param name="type">タイプ</param>
        /// <param name="name">タグ名</param>
        /// <param name="displayName">表示名</param>
        /// <param name="description">説明</param>
        /// <param name="visible">非表示/表示</param>
        /// <param name="valueType">値の型</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <param name="minValue">最小値</param>
        /// <param name="maxValue">最大値</param>
        public BzManagePolicyRuleData(BzManagePolicyCategoryData category, string type, string name, string displayName,
                                 string description, bool visible, int valueType, string defaultValue,
                                 int minValue, int maxValue)
            : this(category, type, name, displayName, description, visible, valueType, defaultValue) {
            // The eight-argument constructor runs first, so these bounds are the only fields this
            // overload adds.
            this.MinValue = minValue;
            this.MaxValue = maxValue;
        }

        #endregion コンストラクタ

        #region プロパティ

        /// <summary>
        /// 管理ポリシー カテゴリ 情報クラスを表す BzManagePolicyCategoryData のインスタンスを返す
        /// または このインスタンスを設定する
        /// </summary>
        public BzManagePolicyCategoryData Category { get; set; }
        /// <summary>
        /// Null when this rule has no parent rule.
        /// </summary>
        public BzManagePolicyRuleData ParentRule { get; set; }
        /// <summary>
        /// 管理ポリシー ルール 説明文を表す文字列を取得または設定する
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 管理ポリシー値の型を表す列挙値を整数値として取得または設定する
        /// </summary>
        public int ValueType { get; set; }

        /// <summary>
        /// 管理ポリシー ルール デフォルト値を表す文字列を取得または設定する
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// 管理ポリシー ルール 最小値を表す整数を取得または設定する
        /// </summary>
        public int MinValue { get; set; }

        /// <summary>
        /// 管理ポリシー ルール 最大値を表す整数を取得または設定する
        /// </summary>
        public int MaxValue { get; set; }

        /// <summary>
        /// 管理ポリシー ルール 補足説明を表す文字列を取得または設定する
        /// </summary>
        public string Help { get; set; }

        /// <summary>
        /// The input checks for this rule; an entry of Required makes the Required property true.
        /// </summary>
        public List<ValidateType> ValidateTypeList { get; set; }

        /// <summary>
        /// True only when ValidateTypeList holds ValidateType.Required, so ValidateTypeList must
        /// not be null.
        /// </summary>
        public bool Required {
            get {
                return ValidateTypeList.Contains(ValidateType.Required);
            }
        }

        #endregion プロパティ

        #region 列挙値

        /// <summary>
        /// 管理ポリシー値の型を定義します。
        /// </summary>
        public enum PolicyValueType {
            /// <summary>
            /// The numbers are grouped in bands: 0 and up are simple values, 101 and up are choice
            /// lists, 201 and up are encoded or mail values, 1000 and up are list types, and 2001
            /// and up are arrays.
            /// </summary>
            NovalueType = 0,            //管理ポリシー値の型 : 値指定無し
            BoolType,                   //管理ポリシー型 : 真偽値
            IntType,                    //管理ポリシー型 : 整数
            DoubleType,                 //管理ポリシー型 : 小数
            CharType,                   //管理ポリシー型 : テキスト
            StringType,                 //管理ポリシー型 : 文字列
            TimeType,                   //管理ポリシー型 : 時間
            DateType,                   //管理ポリシー型 : 日付
            Account,                    //管理ポリシー型 : アカウント
            PassCharType,               //管理ポリシー型 : 文字列（パスワード）
            Enum,                       //管理ポリシー型 : Enum
            Radio,                      //管理ポリシー型 : Radio
            Bit,                        //管理ポリシー型 : Bit
            Application,                //管理ポリシー型 : Application
            EnumStr,                    //管理ポリシー型 : EnumStr
            AndroidHomeConfig,          //管理ポリシー型 : AndroidHomeConfig
            /// <summary>
            /// The explicit 101 starts a new band, so MailReceiveServerType becomes 102, ProxyType
            /// 103, and so on.
            /// </summary>
            Week = 101,                 //管理ポリシー型 : Week
            MailReceiveServerType,      //管理ポリシー型 : MailReceiveServerType
            ProxyType,                  //管理ポリシー型 : ProxyType
            IEAutoComplete,             //管理ポリシー型 : IEAutoComplete
            IEAutoSearch,               //管理ポリシー型 : IEAutoSearch
            IEPhishingFilter,           //管理ポリシー型 : IEPhishingFilter
            FFPersonalCert,             //管理ポリシー型 : FFPersonalCert
            OperationLimit,             //管理ポリシー型 : OperationLimit
            UseFunction,                //管理ポリシー型 : UseFunction
            AndroidLockLevel,           //管理ポリシー型 : AndroidLockLevel
            ExecLogUpLoad,              //管理ポリシー型 : ExecLogUpload
            AlertLevel,                 //管理ポリシー型 : AlertLevel
            WiuRunAgentMode,            //管理ポリシー型 : WiuRunAgentMode
            /// <summary>
            /// The explicit 201 starts a new band, so AlertMailFromAddress becomes 202.
            /// </summary>
            base64 = 201,               //管理ポリシー型 : base64
            AlertMailFromAddress,       //管理ポリシー型 : AlertMailFromAddress
            AlertMailToAddress,         //管理ポリシー型 : AlertMailToAddress
            AlertMailSubject,           //管理ポリシー型 : AlertMailSubject
            /// <summary>
            /// The explicit 1000 starts the list band, so BiosExcModelType becomes 1001.
            /// </summary>
            ListType = 1000,            //管理ポリシー型 : リスト
            BiosExcModelType,           //管理ポリシー型 : BIOS適用除外機種
            HardDiskExcModel,           //管理ポリシー型 : HDD適用除外機種
            OSInfo,                     //管理ポリシー型 : OSInfo
            WsusIdsKnowledge,           //管理ポリシー型 : 配布拒否KB番号
            WsusExcKnowledge,           //管理ポリシー型 : 適用除外KB番号
            WsusExcCategory,            //管理ポリシー型 : 適用除外カテゴリ名
            RequiredApplication,        //管理ポリシー型 : 必須アプリケーション
            ProhibitApplication,        //管理ポリシー型 : 禁止アプリケーション
            AdobeFlashPlayerInfo,       //管理ポリシー型 : AdobeFlashPlayerInfo
            AdobeReaderInfo,            //管理ポリシー型 : AdobeReaderInfo
            JavaRuntimePluginInfo,      //管理ポリシー型 : JavaRuntimePluginInfo
            IEInfo,                     //管理ポリシー型 : IEInfo
            FirefoxInfo,                //管理ポリシー型 : FirefoxInfo
            AntiVirusInfo,              //管理ポリシー型 : AntiVirusInfo
            MailInfo,                   //管理ポリシー型 : MailInfo
            NoteChassisType,            //管理ポリシー型 : ノート筐体情報
            WsusAgent,                  //管理ポリシー型 : Wsusエージェント情報
            WhiteListHardware,          //管理ポリシー型 : ホワイトリストハードウェア情報
            PowerSavingPolicy,          //管理ポリシー型 : 省電力化設定情報
            ProhibitAppScanFolder,      //管理ポリシー型 : 禁止アプリケーションスキャンフォルダ情報
            AndroidOSInfo,              //管理ポリシー型 : Android:OSInfo
            AndroidAntiVirusInfo,       //管理ポリシー型 : Android:AntiVirusInfo
            AndroidAdobeFlashPlayerInfo,//管理ポリシー型 : Android:AdobeFlashPlayerInfo
            AndroidAdobeReaderInfo,     //管理ポリシー型 : Android:AdobeReaderInfo
            AndroidRequiredApplication, //管理ポリシー型 : Android:必須アプリケーション
            AndroidProhibitApplication, //管理ポリシー型 : Android:禁止アプリケーション
            TelNumber,                  //管理ポリシー型 : 携帯用EMWauth電話番号
            AccessPointList,            //管理ポリシー型 : アクセスポイント情報
            AdobeAcrobatInfo,           //管理ポリシー型 : AdobeAcrobatInfo
            RealPlayerInfo,             //管理ポリシー型 : RealPlayerInfo
            BeckyInfo,                  //管理ポリシー型 : Becky!Ver情報
            OfficeXPList,               //管理ポリシー型 : OfficeOfficeXP製品リストMap
            HardDiskModel,              //管理ポリシー型 : HDD互換対象製品型番
            FOMC,                       //管理ポリシー型 : FOMCコード
            ScreenSaverExcModel,        //管理ポリシー型 : スクリーンセーバー適用除外機種
            Launcher,                   //管理ポリシー型 : ランチャー
            AndroidBlackListApplication,//管理ポリシー型 : Android:ブラックリストアプリケーション
            TimeList,                   //管理ポリシー型 : 時刻リスト
            AssetInfoEx,                //管理ポリシー型 : 追加資産情報
            /// <summary>
            /// The number is fixed at 1045, so members added before this one cannot shift it or the
            /// members that follow it.
            /// </summary>
            UsbDevice = 1045,           //管理ポリシー型 : USBデバイス
            PowerConsumption,           //管理ポリシー型 : PC消費電力
            UsbDetectDevice,            //管理ポリシー型 : USB検知デバイス
            WifiInfo,                   //管理ポリシー型 : Wifi情報
            DetectVirusInfo,            //管理ポリシー型 : ウイルス除外情報
            WebApplicationLog,          //管理ポリシー型 : Webアプリケーションログ
            SecurityExecMachine,        //管理ポリシー型 : セキュリティ適用機種
            LocalLockBaseConfig,        //管理ポリシー型 : LocalLock基盤運用設定
            CertificateConfig,          //管理ポリシー型 : 証明書設定
            /// <summary>
            /// Later members carry explicit numbers, so inserting a member above them does not
            /// change their stored values.
            /// </summary>
            FirefoxSupportInfo = 1055,   //管理ポリシー型 : FirefoxSupportInfo
            ThunderbirdSupportInfo = 1056, //管理ポリシー型 : Thunderbird Support Info
            WebProxyPolicyList = 1057,
            /// <summary>
            /// The array types start a separate band at 2001.
            /// </summary>
            IntArray = 2001,            //管理ポリシー型 : Int型の配列
            StrArray = 2002,             //管理ポリシー型 : String型の配列
        };

        /// <summary>
        /// 管理ポリシー値の型がIEAutoCompleteの場合に使用する値を定義します。
        /// </summary>
        public enum IEAutoComplete {
            ProhibitPassword = 0,
            ProhibitPasswordAndUserName = 1
        };

        /// <summary>
        /// 管理ポリシー値の型がIEAutoSearchの場合に使用する値を定義します。
        /// </summary>
        public enum IEAutoSearch {
            DontSearchFromAddressBar = 0,               //アドレスバーから検索しない（デフォルト）
            /// <summary>
            /// This member uses 4, not the next number in sequence, so the stored value must match
            /// 4 exactly.
            /// </summary>
            DisplaySearchResultToMainWindow = 4         //検索結果をメインウィンドウに表示する
        };

        /// <summary>
        /// 管理ポリシー値の型がIEPhishingFilterの場合に使用する値を定義します。
        /// </summary>
        public enum IEPhishingFilter {
            DisablePhishingFilter = 0,      //フィッシングフィルタOFF
            DisableCheckWebSite = 1,        //Webサイトのチェックを行わない（ネット接続がオフのとき）
            EnableCheckWebSite = 2          //Webサイトのチェックを行う
        };

        /// <summary>
        /// 管理ポリシー値の型がFFPersonalCertの場合に使用する値を定義します。
        /// </summary>
        public enum FFPersonalCert {
            /// <summary>
            /// This list has no 0 member, so a stored 0 matches neither choice.
            /// </summary>
            Auto = 1,        //自動的にひとつ選択する
            Manual = 2        //証明書キー選択ダイアログを表示する（各自が手動でひとつ選択する）
        };

        /// <summary>
        /// 管理ポリシー値の型がProxyTypeの場合に使用する値を定義します。
        /// </summary>
        public enum ProxyType {
            Non = 0,
            Manual = 1,
            Script = 2,      //スクリプトを使用する
            /// <summary>
            /// The values are 0, 1, 2 and 4; there is no 3.
            /// </summary>
            Auto = 4,      //ブラウザの設定を使用する
        };

        /// <summary>
        /// 管理ポリシー値の型がOperationLimitの場合に使用する値を定義します。
        /// </summary>
        public enum OperationLimit {
            Disable = 0,     //制限しない
            Enable = 1,      //制限する
        };

        /// <summary>
        /// 管理ポリシー値の型がUseFunctionの場合に使用する値を定義します。
        /// </summary>
        public enum UseFunction {
            False = 0,     //利用しない
            True = 1,      //利用する
        };

        /// <summary>
        /// 管理ポリシー値の型がAndroidLockLevelの場合に使用する値を定義します。
        /// </summary>
        public enum AndroidLockLevel {
            /// <summary>
            /// The numbers run 0 to 3 in order, as the inline comments show.
            /// </summary>
            Level_None = 0,     //0:Level無し
            Level_Pattern,      //1:Level パターン認証
            Level_Pin,          //2:Level PIN認証
            Level_Password,     //3:Level パスワード認証
        };


        /// <summary>
        /// 管理ポリシー値の型がExecLogUploadの場合に使用する値を定義します。
        /// </summary>
        public enum ExecLogUpLoad {
            False = 0,     //出力しない
            True = 1,      //出力する
        };

        /// <summary>
        /// 管理ポリシー値の型がMailReceiveServerTypeの場合に使用する値を定義します。
        /// </summary>
        public enum MailReceiveServerType {
            POP3 = 0,
            IMAP = 1,
        };

        /// <summary>
        /// 管理ポリシー値の型がWiuRunAgentModeの場合に使用する値を定義します。
        /// </summary>
        public enum WiuRunAgentMode {
            Manual = 0,     // マニュアル
            Silent = 1,      // サイレント
        };

        /// <summary>
        /// 管理ポリシー値の型がWeekの場合に使用する値を定義します。
        /// </summary>
        public enum Week {
            Sunday = 0,     //日曜日
            Monday,         //月曜日
            Tuesday,        //火曜日
            Wednesday,      //水曜日
            Thursday,       //木曜日
            Friday,         //金曜日
            Saturday,       //土曜日
            /// <summary>
            /// Everyday follows Saturday and takes the value 7.
            /// </summary>
            Everyday,       //毎日
        };

        /// <summary>
        /// 管理ポリシー ルールの入力チェックタイプを定義します。
        /// </summary>
        public enum ValidateType {
            None = 0,
            /// <summary>
            /// Required is the only check that the Required property looks for.
            /// </summary>
            Required,       //管理ポリシー ルール必須
        };

        /// <summary>
        /// 管理ポリシー ルールの分類を定義します。
        /// </summary>
        public enum ManagePolicyRuleRootType {
            /// <summary>
            /// Members without an explicit number follow on, so RuleParent is 0 through ConfigChild
            /// at 3.
            /// </summary>
            RuleParent = 0, //ルール親
            RuleChild,      //ルール子
            ConfigParemt,   //コンフィグ親
            ConfigChild,    //コンフィグ子
        };

        #endregion 列挙値
    }
}
