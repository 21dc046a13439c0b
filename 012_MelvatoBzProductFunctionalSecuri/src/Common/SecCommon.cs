/*
 * Turns result codes from security diagnosis into display text by mapping each known code to a
 * message key and fetching that text through NcMessage. The methods are independent, keep no state
 * and can be called in any order; each is a plain switch or if-chain. An unrecognised code yields
 * an empty string, except in the category lookup, which logs a warning and returns a dash instead.
 */
using Melvato.Common;
using System;
using System.Reflection;


namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    /// <summary>
    /// セキュリティチェック共通処理
    /// </summary>
    public static class SecCommon
    {
        #region 文言(診断結果)

        /// <summary>
        /// 診断結果の文字列を返す
        /// </summary>
        /// <param name="rstCode">診断結果のコード</param>
        /// <returns>診断結果の文字列</returns>
        public static string GetRstString(int rstCode)
        {
            string str;

            // Only 0, 1, 2, 3 and 99 are known. Any other value, such as 4 or -1, falls to default
            // and yields an empty string rather than throwing, so a caller can display the result
            // without checking it first.
            switch (rstCode)
            {
                case 0:
                    // The culture here comes from NcCultureInfo.CurrentCulture, not from the
                    // caller, unlike the two dialog lookups further down that take a culture
                    // parameter.
                    str = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "SEC-6395");
                    break;
                case 1:
                    str = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "SEC-6365");
                    break;
                case 2:
                    str = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "SEC-6366");
                    break;
                case 3:
                    str = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "SEC-6396");
                    break;
                case 99:
                    str = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "SEC-6367");
                    break;
                default:
                    str = "";
                    break;
            }

            return str;
        }

        #endregion

        #region 文言(パターンファイル)

        /// <summary>
        /// パターンファイルの文字列を返す
        /// </summary>
        /// <param name="code">パターンファイルのコード</param>
        /// <returns>パターンファイルの文字列</returns>
        public static string GetInstallStatusString(int code)
        {
            string str;
            // Only codes 0 to 2 are recognised; any other value returns an empty string.
            switch (code)
            {
                case 0:
                    str = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "SEC-6368");
                    break;
                case 1:
                    str = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "SEC-6369");
                    break;
                case 2:
                    str = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "SEC-6370");
                    break;
                default:
                    str = "";
                    break;
            }
            return str;
        }
        #endregion

        #region 文言(Microsoft更新プログラム)

        /// <summary>
        /// Microsoft更新プログラムの深刻度の文字列を返す
        /// </summary>
        /// <param name="code">Microsoft更新プログラムの深刻度のコード</param>
        /// <returns>Microsoft更新プログラムの深刻度の文字列</returns>
        public static string GetMSSeverityString(string code)
        {
            string str;

            // The match is exact and case-sensitive, so "critical" or "Critical " with a trailing
            // space reaches default and returns an empty string; a null code also reaches default.
            switch (code)
            {
                case "Critical":
                    str = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "SEC-6371");
                    break;
                case "Important":
                    str = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "SEC-6372");
                    break;
                case "Moderate":
                    str = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "SEC-6373");
                    break;
                case "Low":
                    str = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "SEC-6374");
                    break;
                default:
                    str = "";
                    break;
            }

            return str;
        }
        #endregion

        #region カテゴリ文字列

        /// <summary>
        /// セキュリティチェックカテゴリの文字列を返す
        /// </summary>
        /// <param name="code">セキュリティチェックカテゴリのコード</param>
        /// <returns>セキュリティチェックカテゴリの文字列</returns>
        public static string GetCategoryString(string code)
        {
            // Each branch compares the enum member's name with the code using ordinal,
            // case-sensitive equality. For example, "AV" matches this first branch while "av"
            // matches none. A null code fails every comparison and ends in the final else. These
            // calls also omit the culture argument that the other lookups pass.
            if (BzSecCommonDefine.TypeCategory.AV.ToString().Equals(code))
            {
                return NcMessage.GetMessage("SEC-6375");
            }
            else if (BzSecCommonDefine.TypeCategory.HW.ToString().Equals(code))
            {
                return NcMessage.GetMessage("SEC-6376");
            }
            else if (BzSecCommonDefine.TypeCategory.OS.ToString().Equals(code))
            {
                return NcMessage.GetMessage("SEC-6377");
            }
            else if (BzSecCommonDefine.TypeCategory.PW.ToString().Equals(code))
            {
                return NcMessage.GetMessage("SEC-6378");
            }
            else if (BzSecCommonDefine.TypeCategory.SW.ToString().Equals(code))
            {
                return NcMessage.GetMessage("SEC-6379");
            }
            else if (BzSecCommonDefine.TypeCategory.WB.ToString().Equals(code))
            {
                return NcMessage.GetMessage("SEC-6380");
            }
            else if (BzSecCommonDefine.TypeCategory.ML.ToString().Equals(code))
            {
                return NcMessage.GetMessage("SEC-6381");
            }
            else if (BzSecCommonDefine.TypeCategory.EN.ToString().Equals(code))
            {
                return NcMessage.GetMessage("SEC-6382");
            }
            else if (BzSecCommonDefine.TypeCategory.AA.ToString().Equals(code))
            {
                return NcMessage.GetMessage("SEC-6383");
            }
            else
            {
                // An unknown category is logged together with the code that was received, and a
                // dash is returned, so this method never returns an empty string.
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "Not Found Securty Category Code '{0}'.", code);
                return "-";
            }
        }
        #endregion

        #region 診断画面の文字列を返す
        /// <summary>
        /// テスト結果(共通ダイアログ)の文字列を返す
        /// </summary>
        /// <param name="code">テスト結果のコード</param>
        /// <returns>テスト結果の文字列</returns>
        public static string GetTestPassOrFailString(System.Globalization.CultureInfo culture, string code)
        {
            // The culture is supplied by the caller. Codes are compared as strings, so "0" matches
            // but "00" or " 0" does not; null also goes to default and returns an empty string.
            switch (code)
            {
                case "0":
                    return NcMessage.GetMessage(culture, "SEC-6501");
                case "1":
                    return NcMessage.GetMessage(culture, "SEC-6502");
                case "2":
                    return NcMessage.GetMessage(culture, "SEC-6503");
                case "3":
                    return NcMessage.GetMessage(culture, "SEC-6504");
                default:
                    return "";
            }
        }

        /// <summary>
        /// 生活環境の診断(設問データ)の回答状態の文字列を返す
        /// </summary>
        /// <param name="code">回答状態のコード</param>
        /// <returns>回答状態の文字列</returns>
        public static string GetQuestionAnswerStateString(System.Globalization.CultureInfo culture, string code)
        {
            switch (code)
            {
                case "0":
                    // Code "0" uses the same message key as code "0" in GetTestPassOrFailString,
                    // while "1" and "2" map to keys of their own.
                    return NcMessage.GetMessage(culture, "SEC-6501");
                case "1":
                    return NcMessage.GetMessage(culture, "SEC-6505");
                case "2":
                    return NcMessage.GetMessage(culture, "SEC-6506");
                default:
                    return "";
            }
        }
        #endregion
    }
}
