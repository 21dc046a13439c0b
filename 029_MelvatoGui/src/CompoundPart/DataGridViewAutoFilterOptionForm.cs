/*
 * Runs a modal dialog where the user sets up to two conditions on one column, joins them with And
 * or Or, and turns them into a filter expression string in ADO.NET DataColumn expression syntax.
 * The nested bean carries the column's name, value type and candidate values into the form. When
 * Bean is set, the form copies the bean into its controls. Clicking OK writes the controls back
 * into that same bean object and turns Equal/NotEqual values with leading or trailing asterisks
 * into pattern verbs. Closing with OK is cancelled while Validate fails, after which the caller
 * can read the bean and call ToFilter.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using Melvato.Util;
using Melvato.Util.ExtensionAttributes;
using Melvato.Util.Iterator;
using Melvato.Util.Collections;

namespace Melvato.Gui.CompoundPart
{
    #region DataGridViewAutoFilterOptionForm

    /// <summary>
    /// DataGridView自動フィルタオプション画面
    /// </summary>
    public class DataGridViewAutoFilterOptionForm : Form
    {
        #region サブクラス

        /// <summary>
        /// 複合条件オプションスタイル
        /// </summary>
        public class DataGridViewAutoFilterOptionFormBean : ICloneable
        {
            #region 列挙型
            /// <summary>
            /// 複合条件オプション
            /// </summary>
            public enum QueryOptions
            {
                /// <summary>
                /// The names And and Or are written verbatim between the two conditions by ToFilter
                /// through Enum.GetName.
                /// </summary>
                And,
                Or
            }

            /// <summary>
            /// 条件式
            /// </summary>
            public enum QueryVerbs
            {
                /// <summary>
                /// None has an empty description, so item 0 of each verb combo is blank and means
                /// no condition. The declared order 0..12 is also each verb's combo index, which
                /// the Bean setter and Button_Click depend on.
                /// </summary>
                [Description("")]
                None,
                [Description("と等しい")]
                Equal,
                [Description("と等しくない")]
                NotEqual,
                [Description("より大きい")]
                GreaterThan,
                [Description("以上")]
                GreaterThanOrEqualTo,
                [Description("より小さい")]
                LessThan,
                [Description("以下")]
                LessThanOrEqualTo,
                [Description("で始まる")]
                StartWith,
                [Description("で始まらない")]
                NotStartWith,
                [Description("で終わる")]
                EndWith,
                [Description("で終わらない")]
                NotEndWith,
                [Description("を含む")]
                Include,
                [Description("を含まない")]
                NotInclude
            }
            #endregion

            #region コンストラクタ・デストラクタ
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public DataGridViewAutoFilterOptionFormBean()
            {
                // Starts every bean with And, two empty values and two verbs. An enum array is
                // created with value 0, so both verbs start as None.
                this.Initialize();
            }
            /// <summary>
            /// 初期化メソッド
            /// </summary>
            public void Initialize()
            {
                this.Option = QueryOptions.And;
                this.Values = new String[2] { string.Empty, string.Empty };
                // ContainsValue is not set here, so it stays null until Button_Click assigns it.
                this.Verbs = new QueryVerbs[2];
            }

            /// <summary>
            /// 条件式のバリデートメソッド
            /// </summary>
            public bool Validate()
            {
                try
                {
                    // Verbs outside None, Equal and NotEqual need a non-blank value. Equal and
                    // NotEqual may stay empty because ToFilter turns an empty value into an is
                    // null / is not null test.
                    if (!this.Verbs[0].Exists(QueryVerbs.None, QueryVerbs.Equal, QueryVerbs.NotEqual))
                    {
                        if (this.Values[0] == null || string.IsNullOrEmpty(this.Values[0].Trim()))
                        {
                            return false;
                        }
                    }

                    if (!this.Verbs[1].Exists(QueryVerbs.None, QueryVerbs.Equal, QueryVerbs.NotEqual))
                    {
                        if (this.Values[1] == null || string.IsNullOrEmpty(this.Values[1].Trim()))
                        {
                            return false;
                        }
                    }

                    // The first verb is required, and a second value is accepted only with a
                    // second verb. Example: Verbs {Equal, None} with Values {"", ""} passes and
                    // filters on "is null", while Verbs {None, None} fails.
                    return this.Verbs[0] != QueryVerbs.None && 
                        (string.IsNullOrEmpty(this.Values[1]) || 
                        !string.IsNullOrEmpty(this.Values[1]) && this.Verbs[1] != QueryVerbs.None);
                }
                catch
                {
                    // Any exception here, for example Verbs or Values being null or shorter than
                    // two entries, counts as valid.
                    return true;
                }
            }
            #endregion

            #region メソッド
            /// <summary>
            /// クローンメソッド
            /// </summary>
            public virtual object Clone()
            {
                // MemberwiseClone is shallow, so the Values, Verbs and ContainsValue arrays are
                // shared between the original and the copy.
                return (DataGridViewAutoFilterOptionFormBean)this.MemberwiseClone();
            }

            /// <summary>
            /// 条件情報から自動フィルタ用の条件文字列を取得します。
            /// </summary>
            public String ToFilter()
            {
                // Builds each condition separately. An empty second condition, from verb None or
                // an unhandled case, leaves only the first.
                String[] result = new String[2] { ToFilter(0), ToFilter(1) };

                if (string.IsNullOrEmpty(result[1]))
                {
                    return result[0];
                }

                // Example: ColumnName "Price" of type int, GreaterThan "100" Or LessThan "10",
                // neither typed value picked from the list, gives "([Price] > 100 Or [Price] <
                // 10)".
                return string.Format("({0} {1} {2})", result[0], Enum.GetName(typeof(QueryOptions), Option), result[1]);
            }

            private String Escape(String value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return string.Empty;
                }

                // Doubles single quotes so a value stays inside its quoted literal. For example,
                // O'Neil becomes O''Neil.
                return value.Replace("'","''");
            }

            private String ToFilter(int index)
            {
                if (index < 0 || index > 1)
                {
                    throw new System.ArgumentOutOfRangeException();
                }

                // isNumeric is 1 only for a numeric value type whose typed text was not picked
                // from the candidate list. It selects the bare column with an unquoted value. A
                // picked value uses 0: the column is converted to string and the value is quoted.
                // ContainsValue is read only when the type is numeric, because the && stops first.
                int isNumeric = this.IsNumeric() && !ContainsValue[index] ? 1 : 0;
                String compareField = this.ColumnName;
                // A closing bracket in the name is escaped with a backslash so the [name]
                // reference is not cut short.
                compareField = compareField.Replace("]", "\\]");
                String compareValue = Escape(this.Values[index]);
                String result = string.Empty;
                String[] compareNumericFields = new String[2] { string.Format("CONVERT([{0}],'System.String')", compareField), string.Format("[{0}]", compareField) };
                String[] compareNumericValues = new String[2] { "'", string.Empty };

                try
                {
                    switch (this.Verbs[index])
                    {
                        case QueryVerbs.Equal:
                            if (string.IsNullOrEmpty(compareValue))
                            {
                                // An empty value with Equal means "has no value" rather than
                                // comparing against an empty string.
                                result = string.Format("{0} is null", compareNumericFields[isNumeric]);
                            }
                            else 
                            {
                                result = string.Format("{0} = {2}{1}{2}", compareNumericFields[isNumeric], compareValue, compareNumericValues[isNumeric]);
                            }
                            break;

                        case QueryVerbs.NotEqual:
                            if (string.IsNullOrEmpty(compareValue))
                            {
                                result = string.Format("{0} is not null", compareNumericFields[isNumeric]);
                            }
                            else
                            {
                                result = string.Format("{0} <> {2}{1}{2}", compareNumericFields[isNumeric], compareValue, compareNumericValues[isNumeric]);
                            }
                            break;

                        case QueryVerbs.GreaterThan:
                            // Example with isNumeric 0 on column "Price" and value "5":
                            // "CONVERT([Price],'System.String') > '5'", which compares as text and
                            // not as a number.
                            result = string.Format("{0} > {2}{1}{2}", compareNumericFields[isNumeric], compareValue, compareNumericValues[isNumeric]);
                        break;

                        case QueryVerbs.GreaterThanOrEqualTo:
                            result = string.Format("{0} >= {2}{1}{2}", compareNumericFields[isNumeric], compareValue, compareNumericValues[isNumeric]);
                            break;

                        case QueryVerbs.LessThan:
                            result = string.Format("{0} < {2}{1}{2}", compareNumericFields[isNumeric], compareValue, compareNumericValues[isNumeric]);
                            break;

                        case QueryVerbs.LessThanOrEqualTo:
                            result = string.Format("{0} <= {2}{1}{2}", compareNumericFields[isNumeric], compareValue, compareNumericValues[isNumeric]);
                            break;

                        case QueryVerbs.StartWith:
                            // Pattern verbs always use index 0, the string-converted column with a
                            // quoted value, so LIKE also works on numeric columns. Any asterisks
                            // typed by the user remain in the value.
                            result = string.Format("{0} like '{1}%'", compareNumericFields[0], compareValue);
                            break;

                        case QueryVerbs.NotStartWith:
                            result = string.Format("{0} not like '{1}%'", compareNumericFields[0], compareValue);
                            break;

                        case QueryVerbs.EndWith:
                            result = string.Format("{0} like '%{1}'", compareNumericFields[0], compareValue);
                            break;

                        case QueryVerbs.NotEndWith:
                            result = string.Format("{0} not like '%{1}'", compareNumericFields[0], compareValue);
                            break;

                        case QueryVerbs.Include:
                            result = string.Format("{0} like '%{1}%'", compareNumericFields[0], compareValue);
                            break;

                        case QueryVerbs.NotInclude:
                            result = string.Format("{0} not like '%{1}%'",compareNumericFields[0], compareValue);
                            break;

                        // None yields an empty string, which ToFilter treats as "no second
                        // condition".
                        default:
                            break;
                    }
                }
                catch
                {
                    // Any failure while formatting makes this condition empty rather than
                    // propagating.
                    result = string.Empty;
                }

                return result;
            }

            private bool IsNumeric()
            {
                try
                {
                    // A null ValueType gives TypeCode.Empty and a nullable numeric type gives
                    // TypeCode.Object. Both fall to false, which means string comparison.
                    TypeCode typeCode = Type.GetTypeCode(this.ValueType);

                    switch (typeCode)
                    {
                        case TypeCode.Byte:
                        case TypeCode.SByte:
                        case TypeCode.UInt16:
                        case TypeCode.UInt32:
                        case TypeCode.UInt64:
                        case TypeCode.Int16:
                        case TypeCode.Int32:
                        case TypeCode.Int64:
                        case TypeCode.Decimal:
                        case TypeCode.Double:
                        case TypeCode.Single:
                            return true;

                        default:
                            return false;

                    }
                }
                catch
                {
                    return false;
                }
            }
            #endregion

            #region プロパティ
            public String HeaderText
            { get; set; }

            /// <summary>
            /// 入力カラム名称
            /// </summary>
            public String ColumnName
            { get; set; }

            /// <summary>
            /// 入力値のタイプ
            /// </summary>
            public Type ValueType
            { get; set; }

            /// <summary>
            /// 入力値候補
            /// </summary>
            public System.Collections.ICollection Candidate
            { get; set; }

            /// <summary>
            /// 複合条件オプション
            /// </summary>
            public QueryOptions Option
            { get; set; }

            /// <summary>
            /// 入力値
            /// </summary>
            public String[] Values
            { get; set; }

            /// <summary>
            /// 入力値有無
            /// </summary>
            public bool[] ContainsValue
            { get; set; }

            /// <summary>
            /// 条件式
            /// </summary>
            public QueryVerbs[] Verbs
            { get; set; }

            #endregion
        }
        #endregion

        #region フィールド

        /// <summary>
        /// Holds the bean passed in through Bean. Button_Click writes into this same instance, so
        /// the caller's object receives the edits.
        /// </summary>
        private DataGridViewAutoFilterOptionFormBean _Bean;

        #endregion

        #region コンストラクタ
        /// <summary>
        /// DataGridView自動フィルタオプション画面コンストラクタ
        /// </summary>
        private DataGridViewAutoFilterOptionForm()
        {
            InitializeComponent();

            // Fills both verb combos with each verb's description in value order, so SelectedIndex
            // n corresponds to the verb whose value is n.
            System.Array enumValues = System.Enum.GetValues(typeof(DataGridViewAutoFilterOptionFormBean.QueryVerbs));
            Array.Sort(enumValues);
            String displayText = string.Empty;

            foreach (object item in enumValues)
            {
                displayText = EnumExtensions.GetDescription(EnumUtil.Parse<DataGridViewAutoFilterOptionFormBean.QueryVerbs>(item));
                this.FormulaExpression1.Items.Add(displayText);
                this.FormulaExpression2.Items.Add(displayText);
            }

            // Placeholder bean for the private path. The public constructor replaces it right
            // after through the Bean setter.
            this._Bean = new DataGridViewAutoFilterOptionFormBean();
        }

        /// <summary>
        /// DataGridView自動フィルタオプション画面コンストラクタ
        /// </summary>
        public DataGridViewAutoFilterOptionForm(DataGridViewAutoFilterOptionFormBean bean) 
            : this()
        {
            this.Bean = bean;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 入力条件
        /// </summary>
        public DataGridViewAutoFilterOptionFormBean Bean
        {
            get
            {
                return this._Bean;
            }

            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException();
                }

                this._Bean = value;

                // The group box caption from resources is used as a format string, and its {0}
                // receives the header text, or nothing when the header text is empty.
                this.GroupBox.Text = string.Format(this.GroupBox.Text, string.IsNullOrEmpty(value.HeaderText) ? string.Empty : value.HeaderText);
                this.AndSelect.Checked = value.Option == DataGridViewAutoFilterOptionFormBean.QueryOptions.And;
                this.OrSelect.Checked = value.Option == DataGridViewAutoFilterOptionFormBean.QueryOptions.Or;

                // Candidates are appended to both value combos, so setting Bean more than once
                // adds the items again.
                if (value.Candidate != null && value.Candidate.Count > 0)
                {
                    foreach (var candidateItem in value.Candidate)
                    {
                        this.Column1.Items.Add(candidateItem);
                        this.Column2.Items.Add(candidateItem);
                    }
                }

                if (value.Values != null)
                {
                    try
                    {
                        // The try absorbs a Values array shorter than two entries, leaving the
                        // remaining combo text unchanged.
                        this.Column1.Text = value.Values[0];
                        this.Column2.Text = value.Values[1];
                    }
                    catch
                    { 
                    }
                }

                if (value.Verbs != null)
                {
                    try
                    {
                        // Casts each verb to its numeric value as the combo index. This matches
                        // only because the constructor filled the combos in enum value order.
                        this.FormulaExpression1.SelectedIndex = Convert.ToInt32(value.Verbs[0]);
                        this.FormulaExpression2.SelectedIndex = Convert.ToInt32(value.Verbs[1]);
                    }
                    catch
                    { 
                    }
                }
            }
        }

        #endregion

        #region イベントメソッド
        /// <summary>
        /// ボタン押下メソッド
        /// </summary>
        private void Button_Click(object sender, EventArgs e)
        {
            // The handler is also attached to QuitButton but acts only for OK, so Cancel leaves
            // the bean untouched.
            if (sender == this.OkButton)
            {
                this._Bean.Option = this.AndSelect.Checked ? DataGridViewAutoFilterOptionFormBean.QueryOptions.And : DataGridViewAutoFilterOptionFormBean.QueryOptions.Or;
                // A doubled asterisk is reduced to one before the wildcard checks below. For
                // example, "**abc" becomes "*abc" and then counts as a leading wildcard.
                this._Bean.Values = new String[2] { this.Column1.Text != null ? this.Column1.Text.Replace("**","*") : string.Empty 
                    , this.Column2.Text != null ? this.Column2.Text.Replace("**", "*") : string.Empty };
                // No selection (index -1) becomes None. Otherwise the index is turned into the
                // verb with that value.
                this._Bean.Verbs = new DataGridViewAutoFilterOptionFormBean.QueryVerbs[2]{ 
                    this.FormulaExpression1.SelectedIndex > -1 ? EnumUtil.Parse<DataGridViewAutoFilterOptionFormBean.QueryVerbs>(this.FormulaExpression1.SelectedIndex) 
                    : DataGridViewAutoFilterOptionFormBean.QueryVerbs.None
                    , this.FormulaExpression2.SelectedIndex > -1 ? EnumUtil.Parse<DataGridViewAutoFilterOptionFormBean.QueryVerbs>(this.FormulaExpression2.SelectedIndex)
                    : DataGridViewAutoFilterOptionFormBean.QueryVerbs.None};
                // Items.Contains compares the combo text against the list entries, so text typed
                // freely gives false and makes ToFilter compare numerically on numeric columns.
                this._Bean.ContainsValue = new bool[2] { this.Column1.Items.Contains(this.Column1.Text), this.Column2.Items.Contains(this.Column2.Text) };
                // Rewrites Equal/NotEqual by asterisk position, while the value keeps its
                // asterisks. For example, Equal "*abc*" becomes Include, Equal "*abc" becomes
                // EndWith, and NotEqual "abc*" becomes NotStartWith. A value without leading or
                // trailing asterisks keeps its verb.
                for (int index = 0; index < this._Bean.Verbs.Length; index++)
                {
                    if (!string.IsNullOrEmpty(this._Bean.Values[index]))
                    {
                        if (this._Bean.Verbs[index] == DataGridViewAutoFilterOptionFormBean.QueryVerbs.Equal)
                        {
                            if (this._Bean.Values[index].StartsWith("*") && this._Bean.Values[index].EndsWith("*"))
                            {
                                this._Bean.Verbs[index] = DataGridViewAutoFilterOptionFormBean.QueryVerbs.Include;
                            }
                            else if (this._Bean.Values[index].StartsWith("*") && !this._Bean.Values[index].EndsWith("*"))
                            {
                                this._Bean.Verbs[index] = DataGridViewAutoFilterOptionFormBean.QueryVerbs.EndWith;
                            }
                            else if (!this._Bean.Values[index].StartsWith("*") && this._Bean.Values[index].EndsWith("*"))
                            {
                                this._Bean.Verbs[index] = DataGridViewAutoFilterOptionFormBean.QueryVerbs.StartWith;
                            }
                        }
                        else if (this._Bean.Verbs[index] == DataGridViewAutoFilterOptionFormBean.QueryVerbs.NotEqual)
                        {
                            if (this._Bean.Values[index].StartsWith("*") && this._Bean.Values[index].EndsWith("*"))
                            {
                                this._Bean.Verbs[index] = DataGridViewAutoFilterOptionFormBean.QueryVerbs.NotInclude;
                            }
                            else if (this._Bean.Values[index].StartsWith("*") && !this._Bean.Values[index].EndsWith("*"))
                            {
                                this._Bean.Verbs[index] = DataGridViewAutoFilterOptionFormBean.QueryVerbs.NotEndWith;
                            }
                            else if (!this._Bean.Values[index].StartsWith("*") && this._Bean.Values[index].EndsWith("*"))
                            {
                                this._Bean.Verbs[index] = DataGridViewAutoFilterOptionFormBean.QueryVerbs.NotStartWith;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 画面終了メソッド
        /// </summary>
        private void Form_Closing(object sender, FormClosingEventArgs e)
        {
            // Only an OK close is checked. By then the OK Click handler has already copied the
            // controls into the bean, so Validate sees the user's current input.
            if (this.DialogResult == DialogResult.OK)
            {
                // Cancelling keeps the dialog open so the user can correct the conditions after
                // the warning.
                e.Cancel = !this._Bean.Validate();
                if (e.Cancel)
                {
                    MessageBox.Show(this, Melvato.Common.NcMessage.GetMessage("NNW-4003"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            return;
        }

        #endregion

        #region Designer

        /// <summary>
        /// デザイナが使用する変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// OkButton and QuitButton carry DialogResult OK and Cancel. They are also the form's
        /// accept and cancel buttons, so Enter and Escape trigger them.
        /// </summary>
        private Part.NgOkButton OkButton;
        private Part.NgCancelButton QuitButton;
        /// <summary>
        /// Column1 with FormulaExpression1 forms condition 0, and Column2 with FormulaExpression2
        /// forms condition 1, matching indexes 0 and 1 of the bean's arrays.
        /// </summary>
        private Part.NgComboBox Column1;
        private Part.NgComboBox FormulaExpression1;
        /// <summary>
        /// AndSelect and OrSelect share the group box, so only one can be checked. Button_Click
        /// maps AndSelect to And and anything else to Or.
        /// </summary>
        private Part.NgRadioButton AndSelect;
        private Part.NgRadioButton OrSelect;
        private Part.NgComboBox Column2;
        private Part.NgComboBox FormulaExpression2;
        private Part.NgGroupBox GroupBox;
        private Part.NgLabel ngLabel1;
        private Part.NgLabel ngLabel2;

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージリソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // Releases designer-created components only on explicit disposal, then lets the base
            // Form dispose its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataGridViewAutoFilterOptionForm));
            this.ngLabel2 = new Part.NgLabel();
            this.ngLabel1 = new Part.NgLabel();
            this.GroupBox = new Part.NgGroupBox();
            this.OrSelect = new Part.NgRadioButton();
            this.AndSelect = new Part.NgRadioButton();
            this.FormulaExpression2 = new Part.NgComboBox();
            this.FormulaExpression1 = new Part.NgComboBox();
            this.Column2 = new Part.NgComboBox();
            this.Column1 = new Part.NgComboBox();
            this.QuitButton = new Part.NgCancelButton();
            this.OkButton = new Part.NgOkButton();
            this.GroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ngLabel2
            // 
            this.ngLabel2.AccessibleDescription = null;
            this.ngLabel2.AccessibleName = null;
            resources.ApplyResources(this.ngLabel2, "ngLabel2");
            this.ngLabel2.Font = null;
            this.ngLabel2.Name = "ngLabel2";
            // 
            // ngLabel1
            // 
            this.ngLabel1.AccessibleDescription = null;
            this.ngLabel1.AccessibleName = null;
            resources.ApplyResources(this.ngLabel1, "ngLabel1");
            this.ngLabel1.Font = null;
            this.ngLabel1.Name = "ngLabel1";
            // 
            // GroupBox
            // 
            this.GroupBox.AccessibleDescription = null;
            this.GroupBox.AccessibleName = null;
            resources.ApplyResources(this.GroupBox, "GroupBox");
            this.GroupBox.BackgroundImage = null;
            this.GroupBox.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.GroupBox.Controls.Add(this.OrSelect);
            this.GroupBox.Controls.Add(this.AndSelect);
            this.GroupBox.Controls.Add(this.FormulaExpression2);
            this.GroupBox.Controls.Add(this.FormulaExpression1);
            this.GroupBox.Controls.Add(this.Column2);
            this.GroupBox.Controls.Add(this.Column1);
            this.GroupBox.Font = null;
            this.GroupBox.Name = "GroupBox";
            this.GroupBox.TabStop = false;
            // 
            // OrSelect
            // 
            this.OrSelect.AccessibleDescription = null;
            this.OrSelect.AccessibleName = null;
            resources.ApplyResources(this.OrSelect, "OrSelect");
            this.OrSelect.BackgroundImage = null;
            this.OrSelect.Font = null;
            this.OrSelect.Name = "OrSelect";
            this.OrSelect.TabStop = true;
            this.OrSelect.UseVisualStyleBackColor = true;
            // 
            // AndSelect
            // 
            this.AndSelect.AccessibleDescription = null;
            this.AndSelect.AccessibleName = null;
            resources.ApplyResources(this.AndSelect, "AndSelect");
            this.AndSelect.BackgroundImage = null;
            this.AndSelect.Font = null;
            this.AndSelect.Name = "AndSelect";
            this.AndSelect.TabStop = true;
            this.AndSelect.UseVisualStyleBackColor = true;
            // 
            // FormulaExpression2
            // 
            this.FormulaExpression2.AccessibleDescription = null;
            this.FormulaExpression2.AccessibleName = null;
            resources.ApplyResources(this.FormulaExpression2, "FormulaExpression2");
            this.FormulaExpression2.BackgroundImage = null;
            this.FormulaExpression2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FormulaExpression2.Font = null;
            this.FormulaExpression2.FormattingEnabled = true;
            this.FormulaExpression2.Name = "FormulaExpression2";
            // 
            // FormulaExpression1
            // 
            this.FormulaExpression1.AccessibleDescription = null;
            this.FormulaExpression1.AccessibleName = null;
            resources.ApplyResources(this.FormulaExpression1, "FormulaExpression1");
            this.FormulaExpression1.BackgroundImage = null;
            this.FormulaExpression1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FormulaExpression1.Font = null;
            this.FormulaExpression1.FormattingEnabled = true;
            this.FormulaExpression1.Name = "FormulaExpression1";
            // 
            // Column2
            // 
            this.Column2.AccessibleDescription = null;
            this.Column2.AccessibleName = null;
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.Column2.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.Column2.BackgroundImage = null;
            this.Column2.Font = null;
            this.Column2.FormattingEnabled = true;
            this.Column2.Name = "Column2";
            // 
            // Column1
            // 
            this.Column1.AccessibleDescription = null;
            this.Column1.AccessibleName = null;
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.Column1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.Column1.BackgroundImage = null;
            this.Column1.Font = null;
            this.Column1.FormattingEnabled = true;
            this.Column1.Name = "Column1";
            // 
            // QuitButton
            // 
            this.QuitButton.AccessibleDescription = null;
            this.QuitButton.AccessibleName = null;
            resources.ApplyResources(this.QuitButton, "QuitButton");
            this.QuitButton.BackColor = System.Drawing.SystemColors.Control;
            this.QuitButton.BackgroundImage = null;
            this.QuitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.QuitButton.Font = null;
            this.QuitButton.Name = "QuitButton";
            this.QuitButton.UseVisualStyleBackColor = true;
            this.QuitButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // OkButton
            // 
            this.OkButton.AccessibleDescription = null;
            this.OkButton.AccessibleName = null;
            resources.ApplyResources(this.OkButton, "OkButton");
            this.OkButton.BackColor = System.Drawing.SystemColors.Control;
            this.OkButton.BackgroundImage = null;
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Font = null;
            this.OkButton.Name = "OkButton";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.Button_Click);
            // 
            // DataGridViewAutoFilterOptionForm
            // 
            this.AcceptButton = this.OkButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.QuitButton;
            this.Controls.Add(this.ngLabel2);
            this.Controls.Add(this.ngLabel1);
            this.Controls.Add(this.GroupBox);
            this.Controls.Add(this.QuitButton);
            this.Controls.Add(this.OkButton);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataGridViewAutoFilterOptionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Closing);
            this.GroupBox.ResumeLayout(false);
            this.GroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion
    }

    #endregion
}
