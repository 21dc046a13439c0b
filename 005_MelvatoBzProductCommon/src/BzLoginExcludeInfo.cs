/*
 * Describes a login exclusion rule by program name and user account, where an empty account means
 * every user. Compare matches the rule against a connected partner's program and user names.
 */
using System;
using Melvato.Net;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// ログイン排他情報クラス
    /// </summary>
    [Serializable]
    public class BzLoginExcludeInfo
    {
        /// <summary>
        /// 排他プログラム名
        /// </summary>
        public string ProgramName
        {
            get;
            set;
        }

        /// <summary>
        /// 排他ユーザーＩＤ
        /// </summary>
        public string UserAccount
        {
            get;
            set;
        }

        /// <summary>
        /// 全ユーザー接続不可フラグ
        /// </summary>
        public bool IsAllUser
        {
            get
            {
                // UserAccount must be non-null here; only the empty string counts as all users.
                return (this.UserAccount.CompareTo("") == 0 ? true : false);
            }
            set
            {
                // Setting false leaves UserAccount unchanged, so the rule still covers all users
                // until a non-empty account is assigned.
                if (value)
                {
                    this.UserAccount = "";
                }
            }
        }
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public BzLoginExcludeInfo()
        {
            this.ProgramName = "";
            this.UserAccount = "";
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="programName">プログラム名</param>
        /// <param name="userName">ユーザーＩＤ</param>
        public BzLoginExcludeInfo(string programName, string userName)
        {
            this.ProgramName = programName;
            this.UserAccount = userName;
        }
		/// <summary>
		/// ターゲットのログイン許可情報と自分とを比較して許可の判断を行います。
		/// </summary>
		/// <param name="target">許可管理情報</param>
		/// <returns>true:拒否する false:受け入れる</returns>
        public bool Compare(NcConnectedPartnerInfo target)
        {
            //ログインプログラム名の比較
            if (this.ProgramName.CompareTo(target.ClientProgramName) != 0)
            {
                return false;
            }
            //ログインユーザーＩＤの比較
            if (IsAllUser == false)
            {
                // With a specific account both names must match: rule ("P", "u1") gives true for
                // partner P/u1 and false for P/u2, while rule ("P", "") gives true for any user of
                // P.
                if (this.UserAccount.CompareTo(target.ClientUserName) != 0)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
