namespace Melvato.BzProduct.Common {
    /// <summary>
    /// アクセスポイント情報クラスを定義します。
    /// </summary>
    public class BzMPDicAccessPointList {

        /// <summary>
        /// The SSID key is lowercase "ssid", unlike the other keys, so lookups must match that
        /// case.
        /// </summary>
        public const string CODE = "Code";
        public const string SSID = "ssid";
        public const string VALID = "Valid";

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        public BzMPDicAccessPointList() { }

        /// <summary>
        /// プロダクト情報クラスのコンストラクタ
        /// </summary>
        /// <param name="code">識別コード</param>
        /// <param name="ssid">アクセスポイントSSID</param>
        /// <param name="valid">有効/無効</param>
        public BzMPDicAccessPointList(int code, string ssid, bool valid) {
            // Each entry pairs one SSID with a code and an enabled flag.
            Code = code;
            Ssid = ssid;
            Valid = valid;
        }

        #region プロパティ
        /// <summary>
        /// 識別コードを表す整数を取得または設定する
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// アクセスポイントSSIDを表す文字列を取得または設定する
        /// </summary>
        public string Ssid { get; set; }

        /// <summary>
        /// 有効/無効を表すBooleanを取得または設定する
        /// </summary>
        public bool Valid { get; set; }
        #endregion
    }
}
