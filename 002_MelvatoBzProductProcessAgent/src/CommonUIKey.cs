namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>ローカル要求(プロセス起動等)の辞書キーと外部操作状態</summary>
    public static class CommonUIKey
    {
        /// <summary>実行パス</summary>
        public const string Key_ExecPath = "execPath";
        /// <summary>引数</summary>
        public const string Key_Args = "args";
        /// <summary>終了を待つか</summary>
        public const string Key_IsWait = "isWait";
        /// <summary>システム権限で実行するか</summary>
        public const string Key_ExecSystem = "execSystem";

        /// <summary>外部操作(インストーラ・WindowsUpdate)の実行状態</summary>
        public enum eForExtOperat
        {
            rc_None = 0,
            rc_Install = 1,
            rc_ModeUpdate_UpdateAfter = 2,
            rc_Install_AutoUpdate = 3,
            rc_Install_SmpMulti = 4,
            rc_ModeUpdate_AfterUpdate_PingSuccEnd = 5,
            rc_WUClientRun = 11,
            rc_WURstClientRun = 12,
            rc_WUAsynchRun = 13,
            rc_WURstAsynchRun = 14,
        }
    }
}
