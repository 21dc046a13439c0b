namespace Melvato.BzProduct.Functional.ServerInterface.Environment
{

    //--SoftwearResponse.cs
    //-------------------------------------------------------------------------
    //--ソフトウェア情報用
    //-------------------------------------------------------------------------
    public class SoftwareResponse
    {
        /// <summary>
        /// インストールされているソフト名
        /// </summary>
        public string SoftName { set; get; }

        /// <summary>
        /// パッケージ名
        /// </summary>
        public string PackageName { set; get; }

        /// <summary>
        /// ソフト版数
        /// </summary>
        public string SoftVersion { set; get; }

        /// <summary>
        /// バージョンコード
        /// </summary>
        public int VersionCode { set; get; }

        /// <summary>
        /// ソフトGuId
        /// </summary>
        public string Guid { set; get; }

        /// <summary>
        /// 情報種別
        /// </summary>
        public string InfoType { set; get; }

        /// <summary>
        /// ライセンス情報
        /// </summary>
        public string LicenseInfo { set; get; }

        /// <summary>
        /// インストール日時
        /// </summary>
        public string InstallDate { set; get; }

        /// <summary>
        /// 発行者
        /// </summary>
        public string Publisher { set; get; }
    }
}
