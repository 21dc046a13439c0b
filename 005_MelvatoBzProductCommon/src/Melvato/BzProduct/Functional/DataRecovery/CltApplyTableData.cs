/*
 * Holds one apply-table row for UI use: machine ID, OS ID, and the apply flag and level kept as
 * strings. It can be filled from a DTRApplyData, which turns that record's integer flag and level
 * into matching digit strings. Describe writes the values to the debug log.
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
    public class CltApplyTableData : BzBaseData
    {
        #region "データモデル名"
        /// <summary>
        /// データモデル名を取得する。
        /// </summary>
        /// <returns>string</returns>
        protected override string GetDataModelName()
        {
            return "CltApplyTableData";
        }

        /// <summary>
        /// データを初期化する
        /// </summary>
        protected override void ClearInData()
        {
            // Reset values match the parameterless constructor, so a cleared instance and a new
            // one look the same; change both together.
            MachineID = 0;
            OsID = 1;
            ApplyFlg = "0";
            ApplyLevel = "0";
        }
        #endregion

        #region "コンストラクタ"
        /// <summary>
        /// 新しいインスタンスを初期化する
        /// </summary>
        public CltApplyTableData()
        {
            MachineID = 0;
            OsID = 1;
            ApplyFlg = "0";
            ApplyLevel = "0";
        }

        /// <summary>
        /// 適用テーブルDTリカバリ情報から、新しいインスタンスを初期化する
        /// </summary>
        /// <param name="data">適用テーブルDTリカバリ情報</param>
        public CltApplyTableData(DTRApplyData data)
        {
            // MachineID is copied only when IdType is 0, the PC value of DTRApplyData.IDTYPE; for
            // a group target the ID is not taken from TargetID.
            if (data.IdType == 0)
            {
                MachineID = data.TargetID;
            }
            // OsID is fixed at 1 whatever the source record holds.
            OsID = 1;
            // Only 0, 1 and 2 are mapped; for example ApplyFlg 2 becomes "2", and any other value
            // assigns nothing in this switch.
            switch (data.ApplyFlg)
            {
                case 0:
                    ApplyFlg = "0";
                    break;
                case 1:
                    ApplyFlg = "1";
                    break;
                case 2:
                    ApplyFlg = "2";
                    break;
            }
            // ApplyLevel uses the same 0 to 2 mapping as ApplyFlg, so a level of 3 sets nothing
            // here.
            switch (data.ApplyLevel)
            {
                case 0:
                    ApplyLevel = "0";
                    break;
                case 1:
                    ApplyLevel = "1";
                    break;
                case 2:
                    ApplyLevel = "2";
                    break;
            }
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
        /// 適用フラグ
        /// </summary>
        public string ApplyFlg { get; set; }

        /// <summary>
        /// 適用レベル
        /// </summary>
        public string ApplyLevel { get; set; }
        #endregion
        #region Description
        /// <summary>
        /// データ内容を出力する。
        /// </summary>
        public void Describe()
        {
            // Returns before any formatting unless debug logging is enabled, so calling Describe
            // costs little otherwise.
            if (!Melvato.Common.NcLogger.ValidDebug())
            {
                return;
            }

            MethodBase thisMethod = MethodInfo.GetCurrentMethod();
            Melvato.Common.NcLogger.Debug(thisMethod, "---<適用テーブル>--------------------------------");
            Melvato.Common.NcLogger.Debug(thisMethod, "  機器管理ID     = {0}", MachineID);
            Melvato.Common.NcLogger.Debug(thisMethod, "  OS ID          = {0}", OsID);
            Melvato.Common.NcLogger.Debug(thisMethod, "  適用フラグ     = {0}", ApplyFlg);
            Melvato.Common.NcLogger.Debug(thisMethod, "  適用レベル     = {0}", ApplyLevel);
            Melvato.Common.NcLogger.Debug(thisMethod, "------------------------------------------------");
        }
        #endregion
    }
}
