namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>エージェント処理のエラーメッセージ</summary>
    public static class CErrorMessage
    {
        /// <summary>ParmExへの書き込み失敗</summary>
        public const string E0201ParmEXSetErr = "ParmExへの書き込み処理に失敗しました。";
        /// <summary>データなし</summary>
        public const string E9001NoData = "必要なデータが指定されていません。";
        /// <summary>パラメータ不正</summary>
        public const string E9005Parameter = "パラメーターが不正です。";
        /// <summary>不明なエラー</summary>
        public const string E9999Unknown = "例外が発生しました。";
    }
}
