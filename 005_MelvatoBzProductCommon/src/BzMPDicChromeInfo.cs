/*
 * Holds one Chrome version entry: a code, a version string, a follow-new-version flag, an enabled
 * flag, separate version part strings and a zero-wildcard flag. The four-argument constructor
 * fills only the first four.
 */
namespace Melvato.BzProduct.Common {
    /// <summary>
    /// プロダクト情報クラスを定義します。（Chrome）
    /// </summary>
    public class BzMPDicChromeInfo {

        /// <summary>
        /// Each key matches a property name; Major, Minor, Build and Revision have no key here.
        /// </summary>
        public const string CODE = "Code";
        public const string VERSION = "Version";
        public const string FOLLOWNEWVERSION = "FollowNewVersion";
        public const string VALID = "Valid";
        public const string ZEROWILDCARD = "ZeroWildCard";

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        public BzMPDicChromeInfo() { }

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        /// <param name="code">識別コード</param>
        /// <param name="version">バージョン</param>
        /// <param name="followNewVersion">最新バージョン追従</param>
        /// <param name="valid">有効/無効</param>
        public BzMPDicChromeInfo(int code, string version, bool followNewVersion, bool valid) {
            // ZeroWildCard is not one of the parameters, so it stays false after this constructor.
            Code = code;
            Version = version;
            FollowNewVersion = followNewVersion;
            Valid = valid;
        }

        #region プロパティ
        /// <summary>
        /// 識別コードを表す整数を取得または設定する
        /// </summary>
        public int Code { get; set; }

        public string Version { get; set; }

        public bool FollowNewVersion { get; set; }

        /// <summary>
        /// 有効/無効を表すBooleanを取得または設定する
        /// </summary>
        public bool Valid { get; set; }

        /// <summary>
        /// No constructor assigns these four version parts, so they remain null until a caller sets
        /// them; Version is kept as its own string and nothing here splits it into these parts.
        /// </summary>
        public string Major { get; set; }
        public string Minor { get; set; }
        public string Build { get; set; }
        public string Revision { get; set; }

        /// <summary>
        /// ゼロワイルドカードを表すBooleanを取得または設定する
        /// </summary>
        public bool ZeroWildCard { get; set; }
        #endregion
    }
}
