/*
 * Carries per-machine state for UI use: identifiers, single-character flags, the PC name and its
 * authentication password, and two timestamps. A new instance and one reset through ClearInData
 * receive identical defaults. Describe writes most fields to the debug log when debug logging is
 * on.
 */
using System;
using System.Reflection;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.DataRecovery
{
    /// <summary>
    /// 画面(UI)制御用データクラス
    /// </summary>
    [Serializable]
    public class CltLCMData : BzBaseData
    {
        #region "データモデル名"
        /// <summary>
        /// データモデル名を取得する。
        /// </summary>
        /// <returns>string</returns>
        protected override string GetDataModelName()
        {
            return "CltLCMData";
        }

        /// <summary>
        /// データを初期化する
        /// </summary>
        protected override void ClearInData()
        {
            // Flags reset to the character '0', not the number 0, and both dates reset to 1
            // January 1990; keep these values in step with the constructor.
            MachineID = 0;
            OsID = 1;
            PcAuth = '0';
            PcAuthPass = string.Empty;
            PcName = string.Empty;
            // DelFlg and BackupDelFlg are Char values, so comparisons must use character literals
            // such as '0' rather than strings.
            DelFlg = '0';
            BackupDelFlg = '0';
            LastConnectDate = new DateTime(1990, 1, 1);
            LastBackupDate = new DateTime(1990, 1, 1);
        }
        #endregion

        #region "コンストラクタ"
        /// <summary>
        /// 新しいインスタンスを初期化する
        /// </summary>
        public CltLCMData()
        {
            // Defaults mirror ClearInData; the string fields start empty rather than null.
            MachineID = 0;
            OsID = 1;
            PcAuth = '0';
            PcAuthPass = string.Empty;
            PcName = string.Empty;
            DelFlg = '0';
            BackupDelFlg = '0';
            LastConnectDate = new DateTime(1990, 1, 1);
            LastBackupDate = new DateTime(1990, 1, 1);
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 機器管理ID
        /// </summary>
        public Int32 MachineID { get; set; }

        /// <summary>
        /// OS ID
        /// </summary>
        public Int32 OsID { get; set; }

        /// <summary>
        /// PC使用認証
        /// </summary>
        public Char PcAuth { get; set; }

        /// <summary>
        /// PC使用認証パスワード
        /// </summary>
        public string PcAuthPass { get; set; }

        /// <summary>
        /// PC名
        /// </summary>
        public string PcName { get; set; }

        /// <summary>
        /// 削除フラグ
        /// </summary>
        public Char DelFlg { get; set; }

        /// <summary>
        /// バックアップ削除フラグ
        /// </summary>
        public Char BackupDelFlg { get; set; }

        /// <summary>
        /// 最終接続日時
        /// </summary>
        public DateTime LastConnectDate { get; set; }

        /// <summary>
        /// 最終バックアップ日時
        /// </summary>
        public DateTime LastBackupDate { get; set; }
        #endregion
        #region Description
        /// <summary>
        /// データ内容を出力する。
        /// </summary>
        public void Describe()
        {
            // Does nothing unless debug logging is enabled.
            if (!Melvato.Common.NcLogger.ValidDebug())
            {
                return;
            }

            MethodBase thisMethod = MethodInfo.GetCurrentMethod();
            Melvato.Common.NcLogger.Debug(thisMethod, "---<適用テーブル>--------------------------------");
            Melvato.Common.NcLogger.Debug(thisMethod, "  機器管理ID     = {0}", MachineID);
            Melvato.Common.NcLogger.Debug(thisMethod, "  OS ID          = {0}", OsID);
            Melvato.Common.NcLogger.Debug(thisMethod, "  PcAuth         = {0}", PcAuth);
            // PcAuthPass is not among the logged fields, so the password never reaches the debug
            // output.
            Melvato.Common.NcLogger.Debug(thisMethod, "  PcName         = {0}", PcName);
            Melvato.Common.NcLogger.Debug(thisMethod, "  DelFlg         = {0}", DelFlg);
            Melvato.Common.NcLogger.Debug(thisMethod, "  BackupDelFlg   = {0}", BackupDelFlg);
            Melvato.Common.NcLogger.Debug(thisMethod, "  LastConncetDate = {0}", LastConnectDate);
            Melvato.Common.NcLogger.Debug(thisMethod, "  LastBackupDate = {0}", LastBackupDate);
            Melvato.Common.NcLogger.Debug(thisMethod, "------------------------------------------------");
        }
        #endregion
    }
}
