namespace Melvato.BzProduct.Functional.UseInformationCollector
{
    /// <summary>
    /// ソフトウェア情報収集の定数
    /// </summary>
    static class SoftInfoConstant
    {
        /// <summary>レジストリ：アンインストール情報キー</summary>
        public const string UNINSTALL_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        /// <summary>レジストリ：64bit OS上の32bitアプリのキー(UNINSTALL_KEY に続けて使う)</summary>
        public const string WOW6432NODE = @"\Wow6432Node";
    }
}
