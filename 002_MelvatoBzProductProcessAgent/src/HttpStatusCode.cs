namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>サーバー応答の詳細ステータスコード(BzResponse.DetailStatusCode)のうちエージェントが判定するもの</summary>
    public static class HttpStatusCode
    {
        /// <summary>対象データなし</summary>
        public const int ResourceNotFound = (int)Melvato.BzProduct.Functional.ServerInterface.DetailStatusCode.DATA_NOT_FOUND;
        /// <summary>資産IDの重複(排他)により資産番号を変更できない</summary>
        public const int AssetNoChangeNoResp = (int)Melvato.BzProduct.Functional.ServerInterface.DetailStatusCode.ASSET_ID_DUPLICATED;
    }
}
