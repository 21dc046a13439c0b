namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// プログラム終了コードの定義
    /// </summary>
    public static class ProgramExitCodeDef
    {
        public enum ExitCode
        {
            /// <summary>正常終了</summary>
            NORMAL = 0,
            /// <summary>異常終了</summary>
            ERROR = 1,
        }
    }
}
