namespace Melvato.BzProduct.Functional.ManagePolicy.Common
{
    /// <summary>
    /// ダイアログメッセージコード用定数
    /// </summary>
    public static class MPMsgCode
    {
        /// <summary>
        /// USBデバイス情報無し
        /// {0}:メッセージ文字列化済IMM管理ファイル名
        /// {1}:メッセージ文字列化済ユーザー定義管理ファイル名
        /// {2}:メッセージ文字列化済ハードウエアＩＤ
        /// </summary>
        public const string MSG_WARN_NON_USB = "PLC-1511";

        /// <summary>
        /// PLC-1441: USBデバイス情報取得で「ＩＭＭ管理ファイル\nユーザー定義管理ファイル\nハードウエアＩＤ」を読み込む
        /// </summary>
        public const string MSG_WARN_GETDEVICEINFO = "PLC-1441";
    }
}
