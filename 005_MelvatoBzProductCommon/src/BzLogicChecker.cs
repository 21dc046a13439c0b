/*
 * Validates text entered for master-data fields such as machine numbers, account and user names,
 * group names and account passwords. Each method returns true on success, or false with a
 * localized NcMessage text in the out parameter for the first rule broken. Most checks follow the
 * same order: every character must be single-byte in Shift_JIS, the length must stay within a
 * limit, and the text must fit an allowed character pattern. Server password checks pass through a
 * chain of overloads that fill in defaults and the environment's password policy. They then choose
 * between the plain rule set and one that also counts character categories.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

using Melvato.Common;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// 資源管理製品で共通利用するチェック処理の共通部分をまとめたクラス
    /// </summary>
    public class BzLogicChecker
    {

        #region マスターメンテナンス

        /// <summary>
        /// 管理番号の入力チェック
        /// </summary>
        /// <param name="s">管理番号</param>
        /// <param name="mess">チェックでの異常が発生した場合、内容が格納される。</param>
        /// <returns>true：OK、false：NG</returns>
        public static bool ValidMachineNo(string s, out string mess)
        {
            int MAX_COMPUTERNAME = 128;
            // A null argument throws NullReferenceException here, before any message is set.
            int l = s.Length;
            // In Shift_JIS a character such as full-width "あ" takes two bytes, so the byte count
            // then exceeds the character count and the check below fails. For example, "abc" gives
            // 3 bytes for 3 characters and passes, while "あ" gives 2 bytes for 1 character.
            int bytes = System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount(s);

            // Stays null whenever the method returns true; each failure sets it to one message and
            // returns at once.
            mess = null;

            // 半角のみの対応なので半角であることをチェック
            if (bytes != s.Length)
            {
                mess = NcMessage.GetMessage("BZP-2001");
                return false;
            }

            // 入力文字数チェック
            if (l > MAX_COMPUTERNAME)
            {
                // Length is counted in characters, which equal bytes here because the previous
                // check passed; exactly 128 characters is still accepted.
                mess = NcMessage.GetMessage("BZP-2002", MAX_COMPUTERNAME);
                return false;
            }

            // 文字列パターンチェック
            // ここでは、半角カタカナがないかチェックする。
            if (Regex.IsMatch(s, "[ｦ-ﾝ]"))
            {
                // Half-width katakana are single-byte in Shift_JIS, so they pass the byte-count
                // check and must be rejected here instead.
                mess = NcMessage.GetMessage("BZP-2003");
                return false;
            }

            // An empty string passes every check and is accepted.
            return true;
        }

        /// <summary>
        /// アカウント名の入力チェック
        /// </summary>
        /// <param name="s">チェック対象文字列</param>
        /// <param name="mess">チェックでの異常が発生した場合、内容が格納される。</param>
        /// <returns>true：OK、false：NG</returns>
        public static bool ValidAccountName(string s, out string mess)
        {
            int MAX_ACCOUNTNAME = 128;
            int l = s.Length;
            int bytes = System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount(s);

            mess = null;

            // 半角のみの対応なので半角であることをチェック
            if (bytes != s.Length)
            {
                mess = NcMessage.GetMessage("BZP-2001");
                return false;
            }

            // 入力文字数チェック
            if (l > MAX_ACCOUNTNAME)
            {
                mess = NcMessage.GetMessage("BZP-2002", MAX_ACCOUNTNAME);
                return false;
            }

            // 文字列パターンチェック
            if (Regex.IsMatch(s, @"[^_\-.A-Za-z0-9]+"))
            {
                // The pattern matches any character other than ASCII letters, digits, underscore,
                // hyphen and dot, so "user.name-1" passes and "user@host" fails.
                mess = NcMessage.GetMessage("BZP-2005");
                return false;
            }

            return true;
        }

        /// <summary>
        /// アカウントパスワードの入力チェック
        /// </summary>
        /// <param name="s">チェック対象文字列</param>
        /// <param name="mess">チェックでの異常が発生した場合、内容が格納される。</param>
        /// <returns>true：OK、false：NG</returns>
        [Obsolete("サーバでのチェックはValidServerAccountPasswordメソッドを、それ以外でのチェックはValidAgentAccountPasswordメソッド使用してください")]
        public static bool ValidAccountPassword(string s, out string mess)
        {
            int MAX_PASSWORD = 32;
            int l = s.Length;
            int bytes = System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount(s);

            mess = null;

            // 半角のみの対応なので半角であることをチェック
            if (bytes != s.Length)
            {
                mess = NcMessage.GetMessage("BZP-2001");
                return false;
            }

            // 入力文字数チェック
            if (l > MAX_PASSWORD)
            {
                mess = NcMessage.GetMessage("BZP-2002", MAX_PASSWORD);
                return false;
            }

            // 文字列パターンチェック
            if (Regex.IsMatch(s, @"[^!#$%,\-./;<>?A-Za-z0-9]+"))
            {
                // The allowed set here is letters, digits and ! # $ % , - . / ; < > ?. Any other
                // character, including * + @ _ and space, gives BZP-2003 with no finer
                // distinction.
                mess = NcMessage.GetMessage("BZP-2003");
                return false;
            }

            return true;
        }

        /// <summary>
        /// サーバコンポーネントで使用するアカウントパスワードの入力チェック
        /// </summary>
        /// <param name="password">チェック対象文字列</param>
        /// <param name="mess">チェックでの異常が発生した場合、内容が格納される。</param>
        /// <returns>true：OK、false：NG</returns>
        public static bool ValidServerAccountPassword(string password, out string mess)
        {
            // Passes -1 so no minimum length is enforced.
            return ValidServerAccountPassword(password, out mess, -1);
        }

        /// <summary>
        /// サーバコンポーネントで使用するアカウントパスワードの入力チェック
        /// </summary>
        /// <param name="password">チェック対象文字列</param>
        /// <param name="mess">チェックでの異常が発生した場合、内容が格納される。</param>
        /// <param name="minLength">文字長下限(-1:チェックしない)</param>
        /// <returns>true：OK、false：NG</returns>
        public static bool ValidServerAccountPassword(string password, out string mess, int minLength)
        {
            // Fills in the default upper bound of 32 characters.
            return ValidServerAccountPassword(password, out mess, minLength, 32);
        }

        /// <summary>
        /// サーバコンポーネントで使用するアカウントパスワードの入力チェック
        /// </summary>
        /// <param name="password">チェック対象文字列</param>
        /// <param name="mess">チェックでの異常が発生した場合、内容が格納される。</param>
        /// <param name="minLength">文字長下限(-1:チェックしない)</param>
        /// <param name="maxLength">文字長上限</param>
        /// <returns>true：OK、false：NG</returns>
        public static bool ValidServerAccountPassword(string password, out string mess, int minLength, int maxLength)
        {
            // Reads the password policy from BzEnvironment on every call: a bit mask of character
            // categories, and how many of them a password must contain.
            int pattern = BzEnvironment.GetUserPasswordPattern();
            int enitems = BzEnvironment.GetUserPasswordConditionEffectiveNumberOfItems();

            return ValidServerAccountPassword(password, out mess, minLength, maxLength, enitems, pattern);
        }

        /// <summary>
        /// サーバコンポーネントで使用するアカウントパスワードの入力チェック
        /// </summary>
        /// <param name="password">パスワード</param>
        /// <param name="mess">結果格納用</param>
        /// <param name="minLength">文字長下限(-1:チェックしない)</param>
        /// <param name="maxLength">文字長上限</param>
        /// <param name="enitems">文字種類最低数(0:チェックしない)</param>
        /// <param name="pattern">文字種類</param>
        /// <returns>true：OK、false：NG</returns>
        public static bool ValidServerAccountPassword(string password, out string mess, int minLength, int maxLength, int enitems, int pattern)
        {
            // A pattern of zero or less turns off category counting, so only the length and
            // character-set rules apply and enitems is ignored.
            if (pattern <= 0)
            {
                return ValidServerAccountPassword_Original(password, out mess, minLength, maxLength);
            }
            else
            {
                return ValidServerAccountPassword_PatternCheck(password, out mess, minLength, maxLength, pattern, enitems);
            }
        }

        /// <summary>
        /// サーバコンポーネントで使用するアカウントパスワードの入力チェック(文字種類チェックなし)
        /// </summary>
        /// <param name="password">チェック対象文字列</param>
        /// <param name="mess">チェックでの異常が発生した場合、内容が格納される。</param>
        /// <returns>true：OK、false：NG</returns>
        private static bool ValidServerAccountPassword_Original(string password, out string mess, int minLength, int maxLength)
        {
            int l = password.Length;
            int bytes = System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount(password);
            mess = null;

            // 半角のみの対応なので半角であることをチェック
            if (bytes != password.Length)
            {
                mess = NcMessage.GetMessage("BZP-2001");
                return false;
            }

            // 入力文字数チェック
            if (l > maxLength)
            {
                mess = NcMessage.GetMessage("BZP-2002", maxLength);
                return false;
            }

            // With minLength 8, a 5-character password fails here with BZP-2007 after passing the
            // upper-bound check; -1 skips this test.
            if((minLength != -1) && l < minLength)
            {
                mess = NcMessage.GetMessage("BZP-2007", minLength);
                return false;
            }

            // 文字列パターンチェック
            if (Regex.IsMatch(password, @"[^!#$%,\-./;<>?*+@_A-Za-z0-9]+"))
            {
                // Only reached when some character is outside the allowed set, and this second
                // pattern only chooses the message. "ab cd" (a space) gives BZP-2006, while
                // "ab&cd" ('&' is in neither set) gives BZP-2003.
                if (Regex.IsMatch(password, @"[()~\^{}:\\ ]+"))
                {
                    mess = NcMessage.GetMessage("BZP-2006");
                }
                else
                {
                    mess = NcMessage.GetMessage("BZP-2003");
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// サーバコンポーネントで使用するアカウントパスワードの入力チェック(パターンチェック対応版)
        /// </summary>
        /// <param name="password">チェック対象文字列</param>
        /// <param name="mess">チェックでの異常が発生した場合、内容が格納される。</param>
        /// <returns>true：OK、false：NG</returns>
        private static bool ValidServerAccountPassword_PatternCheck(string password, out string mess, int minLength, int maxLength, int pattern, int enitems)
        {
            int l = password.Length;
            int bytes = System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount(password);

            mess = null;
            // The basic rules run first, so their messages take precedence. Category counting only
            // sees passwords that are single-byte, within length and made of allowed characters.
            if (!ValidServerAccountPassword_Original(password, out mess, minLength, maxLength))
            {
                return false;
            }

            bool ret = true;
            if (enitems > 0 || pattern > 0)
            {
                // Bits of pattern select categories: 1 digits, 2 lower-case, 4 upper-case, 8 the
                // allowed symbols. matchCounter counts how many selected categories occur at least
                // once.
                int matchCounter = 0;
                // Collects the display names of the selected categories, joined by the BZP-6005
                // separator, for the failure message.
                StringBuilder sb = new StringBuilder();
                // 数字
                if ((pattern & 1) > 0)
                {
                    if (Regex.IsMatch(password, "[0-9]+"))
                    {
                        matchCounter++;
                    }
                    sb.Append(NcMessage.GetMessage("BZP-6049"));
                }
                // 英小文字
                if ((pattern & 2) > 0)
                {
                    if (Regex.IsMatch(password, "[a-z]+"))
                    {
                        matchCounter++;
                    }
                    if (sb.Length > 0)
                    {
                        sb.Append(NcMessage.GetMessage("BZP-6005"));
                    }
                    sb.Append(NcMessage.GetMessage("BZP-6050"));
                }
                // 英大文字
                if ((pattern & 4) > 0)
                {
                    if (Regex.IsMatch(password, "[A-Z]+"))
                    {
                        matchCounter++;
                    }
                    if (sb.Length > 0)
                    {
                        sb.Append(NcMessage.GetMessage("BZP-6005"));
                    }
                    sb.Append(NcMessage.GetMessage("BZP-6051"));
                }
                // 記号
                if ((pattern & 8) > 0)
                {
                    if (Regex.IsMatch(password, @"[!#$%,\-./;<>?*+@_]+"))
                    {
                        matchCounter++;
                    }
                    if (sb.Length > 0)
                    {
                        sb.Append(NcMessage.GetMessage("BZP-6005"));
                    }
                    // The symbol list shown to the user is the same set the symbol pattern above
                    // tests.
                    sb.AppendFormat(NcMessage.GetMessage("BZP-6052", @"!#$%,\-./;<>?*+@_"));
                }
                // With pattern 7 and enitems 2, "abc123" is accepted (digits and lower-case, count
                // 2) and "abcdef" is rejected (count 1). An enitems of 0 accepts any count, and
                // one larger than the number of selected categories cannot be met.
                if (enitems > 0 && enitems > matchCounter)
                {
                    ret = false;
                }
                if (!ret)
                {
                    mess = Melvato.Util.StringUtil.Format(NcMessage.GetMessage("BZP-6053", sb.ToString(), enitems));
                }
            }
            return ret;
        }

        /// <summary>
        /// エージェントコンポーネントで使用するアカウントパスワードの入力チェック
        /// </summary>
        /// <param name="password">チェック対象文字列</param>
        /// <param name="mess">チェックでの異常が発生した場合、内容が格納される。</param>
        /// <returns>true：OK、false：NG</returns>
        public static bool ValidAgentAccountPassword(string password, out string mess)
        {
            // Fixed 32-character limit, with no lower bound and no category counting, unlike the
            // server overloads.
            int MAX_PASSWORD = 32;
            int l = password.Length;
            int bytes = System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount(password);

            mess = null;

            // 半角のみの対応なので半角であることをチェック
            if (bytes != password.Length)
            {
                mess = NcMessage.GetMessage("BZP-2001");
                return false;
            }

            // 入力文字数チェック
            if (l > MAX_PASSWORD)
            {
                mess = NcMessage.GetMessage("BZP-2002", MAX_PASSWORD);
                return false;
            }

            // 文字列パターンチェック
            if (Regex.IsMatch(password, @"[^!#$%,\-./;<>?A-Za-z0-9]+"))
            {
                // The agent's allowed set is narrower than the server's, rejecting * + @ _ too;
                // this pattern again only chooses the message. So "pa@ss" gives BZP-2006 and
                // "pa*ss" gives BZP-2003.
                if (Regex.IsMatch(password, @"[@&'|{}\]\[`=()~\^{}:\\ ]+"))
                {
                    mess = NcMessage.GetMessage("BZP-2006");
                }
                else
                {
                    mess = NcMessage.GetMessage("BZP-2003");
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// ユーザ名の入力チェック
        /// </summary>
        /// <param name="s">チェック対象文字列</param>
        /// <param name="mess">チェックでの異常が発生した場合、内容が格納される。</param>
        /// <returns>true：OK、false：NG</returns>
        public static bool ValidUserName(string s, out string mess)
        {
            // Same rules and 128 limit as ValidMachineNo: single-byte first, then length, then no
            // half-width katakana.
            int MAX_ACCOUNTNAME = 128;
            int l = s.Length;
            int bytes = System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount(s);

            mess = null;

            // 半角のみの対応なので半角であることをチェック
            if (bytes != s.Length)
            {
                mess = NcMessage.GetMessage("BZP-2001");
                return false;
            }

            // 入力文字数チェック
            if (l > MAX_ACCOUNTNAME)
            {
                mess = NcMessage.GetMessage("BZP-2002", MAX_ACCOUNTNAME);
                return false;
            }

            // 文字列パターンチェック
            // ここでは、半角カタカナがないかチェックする。
            if (Regex.IsMatch(s, "[ｦ-ﾝ]"))
            {
                mess = NcMessage.GetMessage("BZP-2003");
                return false;
            }

            return true;
        }

        /// <summary>
        /// グループ名の入力チェック
        /// </summary>
        /// <param name="s">チェック対象文字列</param>
        /// <param name="mess">チェックでの異常が発生した場合、内容が格納される。</param>
        /// <returns>true：OK、false：NG</returns>
        public static bool ValidGroupName(string s, out string mess)
        {
            int MAX_GROUPNAME = 128;
            int l = s.Length;
            int bytes = System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount(s);

            mess = null;

            // 入力文字数チェック
            if (l > MAX_GROUPNAME)
            {
                // There is no single-byte check here, so full-width names are allowed; the 128
                // limit counts characters, not bytes.
                mess = NcMessage.GetMessage("BZP-2002", MAX_GROUPNAME);
                return false;
            }

            // 機種依存文字チェック
            string disableChars = null;
            // StringUtil.ValidateMachineDependenceCharacter reports the offending characters
            // through disableChars, which are inserted into the BZP-2011 message.
            if (!Melvato.Util.StringUtil.ValidateMachineDependenceCharacter(s, out disableChars))
            {
                mess = string.Format(NcMessage.GetMessage("BZP-2011", disableChars));
                return false;
            }

            return true;
        }
        #endregion

    }
}
