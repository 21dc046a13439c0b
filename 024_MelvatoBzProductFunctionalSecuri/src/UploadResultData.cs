namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// アップロード結果情報
    /// </summary>
    public class UploadResultData
    {
        /// <summary>
        /// MCID
        /// </summary>
        public string MCID { get; set; }

        /// <summary>
        /// 資産番号
        /// </summary>
        public string AssetNo { get; set; }

        /// <summary>
        /// アップロード結果ステータス
        /// </summary>
        public int ResultCode { get; set; }

        /// <summary>
        /// ユーザ名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// ポリシーID
        /// </summary>
        public long PolicyID { get; set; }

        /// <summary>
        /// ポリシー名
        /// </summary>
        public string PolicyName { get; set; }

        /// <summary>
        /// ポリシーのバージョン情報
        /// </summary>
        public string PolicyVersion { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UploadResultData()
        {
            // Defaults to empty strings and zeros so that no property starts as null.
            MCID = "";
            AssetNo = "";
            ResultCode = 0;
            UserName = "";
            PolicyID = 0;
            PolicyName = "";
            PolicyVersion = "";
        }
    }
}
