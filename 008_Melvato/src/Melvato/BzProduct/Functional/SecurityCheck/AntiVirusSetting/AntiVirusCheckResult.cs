namespace Melvato.BzProduct.Functional.SecurityCheck.AntiVirusSetting
{
    /// <summary>
    /// ウイルス対策チェック結果(CheckResult)の数値の定義。
    /// SpSecAntiVirus.dll が返す値、および判定(SecAntiVirusLogic)が読む値と同じ番号です。
    /// </summary>
    public static class AntiVirusCheckResult
    {
        /// <summary>
        /// スキャン結果コード(判定では "SEC-" + 値 の結果コードになる)
        /// </summary>
        public enum SCAN_OBJECT_CODE
        {
            /// <summary>パターンファイル側(セキュリティセンター)の定義による</summary>
            DEFINE_PATTERN_FILE = 2019,
        }

        /// <summary>
        /// ウイルス対策ソフトの製造元(ポリシー辞書の Publisher)
        /// </summary>
        public enum ANTIVIRUS_PUBLISHER
        {
            /// <summary>マイクロソフト</summary>
            ANTIVIRUS_PUBLISHER_MICROSOFT = 4,
        }

        /// <summary>
        /// セキュリティセンターの状態(0以外は判定で "SEC-" + 値 になる)
        /// </summary>
        public enum ANTIVIRUS_SECURITYCENTER
        {
            /// <summary>セキュリティセンターでウイルス対策を監視していない</summary>
            SECURITYCENTER_NOT_VIRUSMONITOR = 0,
        }

        /// <summary>
        /// リアルタイムスキャン状態(判定の RealTimeScanResult と同じ番号)
        /// </summary>
        public enum ANTIVIRUS_REALTIMESCAN
        {
            /// <summary>有効</summary>
            REALTIMESCAN_RUNNING = 1,
            /// <summary>無効</summary>
            REALTIMESCAN_DISABLE = 3,
        }

        /// <summary>
        /// レジストリ DisableRealtimeMonitoring の値
        /// </summary>
        public enum SGUIDRV_REG_DISABLE_REALTIME
        {
            /// <summary>リアルタイム保護 無効</summary>
            DISABLE = 1,
        }
    }
}
