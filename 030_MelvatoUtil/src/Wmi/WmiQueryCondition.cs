/*
 * Renders one WQL comparison from a Key, a Value and a FormulaType. A condition built from a
 * KeyValuePair is an equality test, while the parameterless form renders as nothing. The text is
 * built on every ToString call, and any failure is rethrown as a FormatException.
 */
using System;
using System.Collections.Generic;

using Melvato.Util.Collections;

namespace Melvato.Util.Wmi
{
    public class WmiQueryCondition : IWmiQueryCondition
    {
        /// <summary>
        /// Created on first access and then shared; it renders as an empty string.
        /// </summary>
        private static IWmiQueryCondition _Empty;
        public static IWmiQueryCondition Empty
        {
            get
            {
                if (_Empty == null)
                {
                    _Empty = new WmiQueryCondition();
                }
                return _Empty;
            }
        }

        public WmiQueryCondition()
        {
            this.Key = null;
            this.Value = null;
            // With a null Key and a null Value, this condition renders as an empty string.
            this.FormulaType = WmiQueryFormulaType.UserDefine;
        } // ()

        public WmiQueryCondition(KeyValuePair<string, object> keyValue)
        {
            this.Key = keyValue.Key;
            this.Value = keyValue.Value;
            this.FormulaType = WmiQueryFormulaType.Equals;
        }

        public override string ToString()
        {
            try
            {
                if (this.Value == null && (string.IsNullOrEmpty(this.Key) ||
                    (this.FormulaType != WmiQueryFormulaType.IsNull && this.FormulaType != WmiQueryFormulaType.NotNull)))
                {
                    // Except for the null tests, a null Value turns the Key into raw condition text,
                    // so the caller supplies the whole clause.
                    return string.IsNullOrEmpty(this.Key) ? string.Empty : this.Key;
                }

                // An empty Key forces UserDefine. UserDefine, or any type not listed here, falls
                // through to Value.ToString() and ignores Key.
                switch ((string.IsNullOrEmpty(this.Key) ?
                    WmiQueryFormulaType.UserDefine : this.FormulaType))
                {
                    case WmiQueryFormulaType.Equals:
                        // Only Equals and NotEquals wrap the value in single quotes: a Key of Name
                        // and a Value of abc give Name = 'abc'.
                        return string.Format("{0} = '{1}'", this.Key, this.Value);
                    case WmiQueryFormulaType.NotEquals:
                        return string.Format("{0} != '{1}'", this.Key, this.Value);
                    case WmiQueryFormulaType.IsNull:
                        return string.Format("{0} is null", this.Key);
                    case WmiQueryFormulaType.NotNull:
                        return string.Format("{0} is not null", this.Key);
                    case WmiQueryFormulaType.Exists:
                        // StringUtil.ReflectionToString turns the value into text, and any brace,
                        // parenthesis or bracket characters at its ends are trimmed, so the list
                        // sits inside a single pair of parentheses.
                        return string.Format("{0} exists ({1})", this.Key,
                            StringUtil.ReflectionToString(this.Value).Trim('{', '}', '(', ')', '[', ']'));
                    case WmiQueryFormulaType.NotExists:
                        return string.Format("{0} not exists ({1})", this.Key,
                            StringUtil.ReflectionToString(this.Value).Trim('{', '}', '(', ')', '[', ']'));

                    case WmiQueryFormulaType.Like:
                        // Like and the comparisons insert Value without quotes, so a string
                        // operand must carry its own, for example a Value of '%abc%'.
                        return string.Format("{0} like {1}", this.Key, this.Value);
                    case WmiQueryFormulaType.Greater:
                        return string.Format("{0} > {1}", this.Key, this.Value);
                    case WmiQueryFormulaType.GreaterEquals:
                        return string.Format("{0} >= {1}", this.Key, this.Value);
                    case WmiQueryFormulaType.Less:
                        return string.Format("{0} < {1}", this.Key, this.Value);
                    case WmiQueryFormulaType.LessEquals:
                        return string.Format("{0} <= {1}", this.Key, this.Value);
                }

                return this.Value.ToString();
            }
            catch (Exception ex)
            {
                throw new FormatException(ex.Message, ex);
            }
        } // ToString()

        public string Key { get; set; }
        public object Value { get; set; }
        public WmiQueryFormulaType FormulaType { get; set; }
    } // class //WmiQueryCondition
}
