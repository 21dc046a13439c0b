/*
 * Models one node of a policy tree (a category, a rule or a config entry) with a name, display
 * name, visibility flags and optional child lists of rules and categories. The string Type and the
 * enum RuleType are two views of one value: writing either one updates the other through the Type
 * setter. Child lists start null and are created by the Add methods on first use, and ToString
 * returns the display name.
 */
using System;
using System.Collections.Generic;

namespace Melvato.BzProduct.Common
{
    public class BzManagePolicyRuleBaseData
    {
        /// <summary>
        /// The member names Category, Rule and Config are also the exact strings the RuleType
        /// setter writes into Type.
        /// </summary>
        public enum PolicyRuleType
        { 
            Category,
            Rule,
            Config
        }
        public BzManagePolicyRuleBaseData()
        {
            // Setting Type to the empty string makes ruleType Rule, and the RuleType assignment
            // below then rewrites Type to "Rule", so a new object ends with Type "Rule", not
            // empty.
            Type = string.Empty;
            Name = string.Empty;
            DisplayName = string.Empty;
            Visible = true;
            Detail = false;
            IsLeaf = false;
            RuleDataList = null;
            CategoryDataList = null;

            RuleType = BzManagePolicyRuleBaseData.PolicyRuleType.Rule;
        }

        public BzManagePolicyRuleBaseData(string type, string name, string displayName, bool visible)
            : this()
        {
            // Runs after this(), so the given type replaces the "Rule" set there; a null type
            // stays null while RuleType becomes Rule.
            Type = type;
            Name = name;
            DisplayName = displayName;
            Visible = visible;
        }

        /// <summary>
        /// Type
        /// </summary>
        private String type
        {
            // Private storage for Type, written only by the Type setter.
            get;
            set;
        }
        public String Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;

                if (String.IsNullOrEmpty(value))
                {
                    this.ruleType = BzManagePolicyRuleBaseData.PolicyRuleType.Rule;
                }
                else
                {
                    // Both sides are upper-cased, so the match ignores case: "category" selects
                    // Category and "CONFIG" selects Config, while Type keeps the caller's casing.
                    // Any other text, such as "Setting", falls back to Rule.
                    string val = value.ToUpper();

                    if (val == BzManagePolicyRuleBaseData.PolicyRuleType.Category.ToString().ToUpper())
                    {
                        this.ruleType = BzManagePolicyRuleBaseData.PolicyRuleType.Category;
                    }
                    else if (val == BzManagePolicyRuleBaseData.PolicyRuleType.Config.ToString().ToUpper())
                    {
                        this.ruleType = BzManagePolicyRuleBaseData.PolicyRuleType.Config;
                    }
                    else
                    {
                        this.ruleType = BzManagePolicyRuleBaseData.PolicyRuleType.Rule;
                    }
                }
            }
        }
        /// <summary>
        /// Name
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// 表示名
        /// </summary>
        public String DisplayName { get; set; }

        /// <summary>
        /// 可視属性
        /// </summary>
        public bool Visible { get; set; }

        public bool IsLeaf { get; set; }

        public bool Detail { get; set; }

        /// <summary>
        /// ルールタイプ（Xmlには使用しない）
        /// </summary>
        private BzManagePolicyRuleBaseData.PolicyRuleType ruleType
        {
            // Private storage for RuleType, written only from the Type setter.
            get;
            set;
        }
        public BzManagePolicyRuleBaseData.PolicyRuleType RuleType
        {
            get
            {
                return this.ruleType;
            }

            set
            {
                // Writes the canonical name into Type instead of setting ruleType directly, so
                // both values stay in step; for example, RuleType = Config gives Type "Config".
                // Any value outside Category and Config becomes Rule.
                switch (value)
                {
                    case BzManagePolicyRuleBaseData.PolicyRuleType.Category:
                        this.Type = BzManagePolicyRuleBaseData.PolicyRuleType.Category.ToString();
                        break;
                    case BzManagePolicyRuleBaseData.PolicyRuleType.Config:
                        this.Type = BzManagePolicyRuleBaseData.PolicyRuleType.Config.ToString();
                        break;
                    default:
                        this.Type = BzManagePolicyRuleBaseData.PolicyRuleType.Rule.ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// ルール
        /// </summary>
        public List<BzManagePolicyRuleData> RuleDataList { get; set; }

        /// <summary>
        /// カテゴリ
        /// </summary>
        public List<BzManagePolicyCategoryData> CategoryDataList { get; set; }

        /// <summary>
        /// ルールデータをセットする
        /// </summary>
        /// <param name="rule"></param>
        public void AddRuleData(BzManagePolicyRuleData rule)
        {
            // A null argument is ignored. The list is created only when there is something to add,
            // so RuleDataList can stay null.
            if (rule == null) return;

            if (this.RuleDataList == null)
            {
                this.RuleDataList = new List<BzManagePolicyRuleData>();
            }

            this.RuleDataList.Add(rule);
        }

        /// <summary>
        /// カテゴリデータをセットする
        /// </summary>
        /// <param name="category"></param>
        public void AddCategoryData(BzManagePolicyCategoryData category)
        {
            // As in AddRuleData, null is skipped and CategoryDataList is created lazily.
            if (category == null) return;

            if (this.CategoryDataList == null)
            {
                this.CategoryDataList = new List<BzManagePolicyCategoryData>();
            }

            this.CategoryDataList.Add(category);
        }

        /// <summary>
        /// コンバータ
        /// </summary>
        /// <returns>文字列</returns>
        public override String ToString()
        {
            // Returns DisplayName, which is empty after the parameterless constructor and null if
            // null was passed to the four-argument one.
            return this.DisplayName;
        }
    }
}
