/*
 * Represents a role as an ordered list of authority entries, each a name pattern with a granted
 * flag, and answers whether the role grants a given authority. A new instance denies everything
 * through a single "*" entry set to false. ReadRoleFromPolicy replaces the code, name, comment and
 * list with values from the policy settings. HaveAuthority splits a request into parts and
 * requires each part to be granted; HaveAuthorityBody decides one part by taking the first list
 * entry whose pattern matches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// <para>ロール情報を管理するクラスです。</para>	
    /// </summary>
    public class BzRole : NcObject
    {		
		/// <summary>
        /// Authorityの管理データを保持するネストクラスです。
        /// </summary>
        private class Authority
        {
            /// <summary>
            /// コンストラクタです。引数で権限の識別名と許可されているかを設定します。
            /// </summary>
            /// <param name="name">権限の識別名</param>
            /// <param name="isAuth">権限が付与されているか</param>
            public Authority(string name, bool isAuth)
            {
                AuthorityName = name;
                IsAuthority = isAuth;
            }

            /// <value>権限の識別名を表すプロパティです。</value>            
            public string AuthorityName { get; private set; }

            /// <value>権限が付与されているかを表すプロパティです。</value>            
            public bool IsAuthority { get; private set; }

            /// <summary>
            /// 文字列として権限の情報を返します。
            /// </summary>
            /// <returns>権限の情報</returns>
            public override string ToString()
            {
                // Used when an entry is written to the warning log for a malformed pattern.
                return string.Format("AuthorityName={0}, IsAuthority={1}", 
                    this.AuthorityName, this.IsAuthority);
            }
        }

        /// <summary>
        /// ロールが保持する権限情報のリスト
        /// </summary>
        private List<Authority> authorityList = new List<Authority>();

        /// <summary>
        /// ロールのインスタンスを初期化し、コード、名称を設定します。
        /// 全ての権限を持たないロールとして初期化します。
        /// </summary>
		public BzRole()
		{
			this.Code = "UA_Non";
			this.Name = NcMessage.GetMessage("BZP-6009");
            this.Comment = NcMessage.GetMessage("BZP-6010");
            // A lone "*" matches every authority name in HaveAuthorityBody and is false, so this
            // role refuses every request.
            this.authorityList.Add(new Authority("*", false));
		}

		/// <summary>
		/// 既存のロールの情報を取得します。
		/// 設定ファイルに定義された既存のロールをもとに生成します。
		/// 外部からのアクセスを抑止するためinternalとしています。
		/// </summary>
		/// <param name="roleCode">ロールのコード</param>
        internal void ReadRoleFromPolicy(string roleCode)
        {
            MethodBase nowMethod = MethodBase.GetCurrentMethod();

            // Fills this instance's own list; the list object is kept and only its contents are
            // replaced.
            this.ReadRoleFromPolicyBody(roleCode, this.authorityList);
        }

        /// <summary>
        /// 既存のロールの情報を取得します。
        /// 本メソッドは内部的に利用しています。
        /// </summary>
        /// <param name="roleCode">ロールコード</param>
        /// <param name="l">権限リスト</param>
        private void ReadRoleFromPolicyBody(string roleCode, List<Authority> l)
        {
            MethodBase nowMethod = MethodBase.GetCurrentMethod();

            // Code is set before the lookups, and Name and Comment are taken from the policy even
            // when no authority entries exist for the code.
            this.Code = roleCode;
            this.Name = NcPolicy.GetAttributeValue("/MasterDataManager/RoleList/Role"
                , "code", roleCode, "name");
            this.Comment = NcPolicy.GetValue(StringUtil.Format("/MasterDataManager/RoleList/Role[@code='{0}']/RoleComment", roleCode));

            // The list is cleared before the lookup, so a code with no role entries leaves an
            // empty list. An empty list denies every authority rather than falling back to the
            // constructor's "*" entry.
            l.Clear();
            string[] l2 = NcPolicy.GetAttributeValues("/MasterDataManager/RoleList/Role"
                , "code", roleCode, "Authority", "name");
            // そのロールがなかったら抜ける
            if (l2 == null) { return; }
            foreach (string s in l2)
            {
                // Each value is read as text and converted with StringUtil.ToBool. Entries keep
                // the order the policy lookup returns, which matters because the first matching
                // entry decides.
                string b = NcPolicy.GetValue(StringUtil.Format("/MasterDataManager/RoleList/Role[@code='{0}']/Authority[@name='{1}']", roleCode, s));
                l.Add(new Authority(s, StringUtil.ToBool(b)));
            }
            
        }

        /// <summary>
        /// ロールのコードを表すプロパティです。
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// ロールの名称を表すプロパティです。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// ロールのコメントを表すプロパティです。
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 権限処理系のメソッドでは、このメソッドを使ってください。
        /// 権限の識別名は"&amp;"または半角スペースで区切って複数指定でき、全てが許可されている場合のみ許可を返します。
        /// </summary>
        /// <param name="authName">権限の識別名</param>
        /// <returns>ロールが権限を持っているかを返します。</returns>
        public bool HaveAuthority(string authName)
        {
            bool l = false;
            // Read once, so the list dump and per-part logging below cost nothing when debug
            // output is off.
            l = NcLogger.ValidDebug();

            if (l)
            {
                NcLogger.Debug(MethodBase.GetCurrentMethod(), "HaveAuthority authName={0}の処理を開始", authName);
                foreach (Authority p in this.authorityList)
                {
                    NcLogger.Debug(MethodBase.GetCurrentMethod(), "一般リスト：authData.AuthorityName={0}, authData.IsAuthority={1}", p.AuthorityName, p.IsAuthority);
                }
            }

            // 権限を&と半角スペースで分割してからチェックを行います。
            string[] l2 = authName.Split(new char[] { '&', ' ' }, StringSplitOptions.RemoveEmptyEntries);

            // 検査対象について1個ずつチェックをしますが、どれか1個が権限無しの場合、その時点でチェックを終了します。
            foreach (string p in l2)
            {
                // p is one part of the split. "MstView&MstEdit Report" is checked as MstView,
                // MstEdit and Report, stopping at the first refused part.
                if (l)
                {
                    NcLogger.Debug(MethodBase.GetCurrentMethod(), "権限分割後の実際のチェック対象の権限={0}", p);
                }
                if (!this.HaveAuthorityBody(p, this.authorityList))
                {
                    if (l)
                    {
                        NcLogger.Debug(MethodBase.GetCurrentMethod(), "authName={0}の権限が一般リストで不許可", p);
                    }
                    return false;
                }
            }

            // Reached only when every part was granted. This includes the case of no parts at all,
            // so an authName made only of '&' and spaces returns true.
            if (l)
            {
                NcLogger.Debug(MethodBase.GetCurrentMethod(), "authName={0}の権限は許可", authName);
            }

            return true;
        }

        /// <summary>
        /// ロールが権限を保持しているか調べるメソッドに使われており、外部からのアクセスを避けるため内部用のメソッドにしています。
        /// 基本的な考え方は"*"で終わる文字列に対しては前方一致で検査をして、前に"*"がついている場合は後方一致で検査を行い、
        /// "*"を含む文書の場合は"*"の前後でそれぞれ検証します。
        /// </summary>
        /// <param name="authName">権限の識別名</param>
        /// <param name="l">権限リスト</param>
        /// <returns>ロールが権限を所持しているかを返します。</returns>
        private bool HaveAuthorityBody(string authName, List<Authority> l)
        {
            int v = 0;

            MethodBase nm = MethodBase.GetCurrentMethod();

            if (v != 0)
            {
                NcLogger.Debug(nm, "[BzCom] Role.HaveAuthority({0})", authName);
            }

            // Default is refusal: if no entry matches, the result is false.
            bool f = false;
            // Entries are tried in list order and the first match ends the search, so an earlier
            // false entry overrides a later true one for the same name.
            foreach(Authority p in l)
            {
                NcLogger.NcTrace(nm, "[BzCom]   Check Authority: {0}", p.AuthorityName);
                // A bare "*" matches anything and ends the search with its flag, so entries after
                // it are never consulted.
                if (p.AuthorityName.Equals("*"))
                {
                    f = p.IsAuthority;
                    break;
                }
                else if (p.AuthorityName.EndsWith("*"))
                {
                    // Tested before the leading-star branch, so an entry such as "*Edit*" is
                    // handled here as a prefix pattern; the comparison ignores case.
                    if (authName.StartsWith(StringUtil.Cut(p.AuthorityName, "*"), StringComparison.OrdinalIgnoreCase)) 
                    {
                        f = p.IsAuthority;
                        break;
                    }
                    continue;
                }
                else if (p.AuthorityName.StartsWith("*"))
                {
                    // Leading-star entry: authName must end with the remaining text, ignoring
                    // case.
                    if (authName.EndsWith(StringUtil.Cut(p.AuthorityName, "*"), StringComparison.OrdinalIgnoreCase))
                    {
                        f = p.IsAuthority;
                        break;
                    }
                    continue;
                }
                else if(p.AuthorityName.IndexOf("*") >= 0)
                {
                    // An inner star splits the entry into a prefix and a suffix: "Mst*Edit" gives
                    // ["Mst","Edit"] and matches "MstUserEdit". An entry such as "A*B*C" yields
                    // three pieces and is skipped with a warning.
                    string[] l2 = p.AuthorityName.Split(new char[] { '*' },StringSplitOptions.RemoveEmptyEntries);
                    if (l2.Length != 2)
                    {
                        NcLogger.Warning(nm, 
							"[BzCom] Role.Authority の指定に間違いがあるため無視します。( {0}, {1}, [{2}] )", this.Code, p, authName);
                        continue;
                    }
                    if (authName.StartsWith(l2[0], StringComparison.OrdinalIgnoreCase) &&
                        authName.EndsWith(l2[1], StringComparison.OrdinalIgnoreCase))
                    {
                        f = p.IsAuthority;
                        break;
                    }
                    continue;
                }
                else
                {
                    // An entry without a star must equal authName, ignoring case.
                    if (authName.Equals(p.AuthorityName, StringComparison.OrdinalIgnoreCase))
                    {
                        f = p.IsAuthority;
                        break;
                    }
                }
            }
            // 結果出力
            NcLogger.NcTrace(nm, "[BzCom]   Check Result = {0}", f);
            return f;
        }
    }
}
