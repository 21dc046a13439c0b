namespace Melvato.BzProduct.Functional.ServerInterface
{
    /// <summary>
    /// Detail status codes in server responses. The numbers must match the server, so never
    /// renumber them.
    /// </summary>
    public enum DetailStatusCode
    {
        /// <summary>
        /// 正常処理
        /// </summary>
        OK = 0,

        /// <summary>
        /// データが見つからなかった場合
        /// </summary>
        DATA_NOT_FOUND = 101,

        /// <summary>
        /// 削除件数が不正
        /// </summary>
        DELETE_COUNT_ERROR = 107,

        /// <summary>
        /// テナントが無効
        /// </summary>
        TENANT_INVALID = 115,

        /// <summary>
        /// ユーザアカウントが不正
        /// </summary>
        USER_ACCOUNT_ERROR = 118,

        /// <summary>
        /// ユーザパスワードが不正
        /// </summary>
        USER_PASSWORD_ERROR = 119,

        /// <summary>
        /// 指定のアクティベーションキーではアプリ終了できない
        /// </summary>
        ACTIVATION_KEY_NOT_MATCH = 132,

        /// <summary>
        /// 自動変更または、手動指定時に、端末のOSに合わせて構成される
        /// 資産一意IDが重複していたことを示す
        /// 重複対策は、新たにRequestBeanを送信するしかない
        /// </summary>
        ASSET_ID_DUPLICATED_OTHER_OS = 134,

        /// <summary>
        /// ASSET_ID_DUPLICATED_OTHER_OSをコードマスタ化するための定数（仮仕様）で
        /// リソースと登録できればそれでよい
        /// </summary>
        ASSET_ID_DUPLICATED = 135
    }
}
