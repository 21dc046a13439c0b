/*
 * Holds one data-recovery apply record with integer fields: an ID type, a target ID, an apply flag
 * and an apply level. CltApplyTableData reads it. It copies TargetID as a machine ID only for PC
 * targets and turns flag and level values 0 to 2 into strings.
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
    public class DTRApplyData : BzBaseData
    {
        /// <summary>
        /// IDの識別
        /// </summary>
        public enum IDTYPE
        {
            /// <summary>
            /// グループ
            /// </summary>
            Group = 1,
            /// <summary>
            /// PC
            /// </summary>
            PC = 0
        }

        #region "データモデル名"
        /// <summary>
        /// 新しいインスタンスを初期化する
        /// </summary>
        public DTRApplyData()
        {
			// IdType starts at 1, the Group value of IDTYPE, so a default record is not treated as
			// a PC target; the property is a plain Int32, not the enum.
			IdType = 1;
			TargetID = 0;
			ApplyFlg = 0;
			ApplyLevel = 0;
        }

        /// <summary>
        /// データモデル名
        /// </summary>
        /// <returns></returns>
        protected override string GetDataModelName()
        {
            return "DTRApplyData";
        }

        /// <summary>
        /// データを初期化する
        /// </summary>
        protected override void ClearInData()
        {
            // Same defaults as the constructor; keep the two in step.
            IdType = 1;
            TargetID = 0;
            ApplyFlg = 0;
            ApplyLevel = 0;
        }
        #endregion
        #region Public Method
        /// <summary>
        /// ID部の種類
        /// </summary>
        public Int32 IdType { get; set; }

        /// <summary>
        /// ターゲットのID
        /// </summary>
        public Int32 TargetID { get; set; }

        /// <summary>
        /// 適用フラグ
        /// </summary>
        public Int32 ApplyFlg { get; set; }

        /// <summary>
        /// 適用レベル
        /// </summary>
        public Int32 ApplyLevel { get; set; }
        #endregion
        #region Description
        /// <summary>
        /// データ内容を出力する。
        /// </summary>
        public void Describe()
        {
            // Skips all formatting unless debug logging is enabled.
            if (!Melvato.Common.NcLogger.ValidDebug())
            {
                return;
            }

            MethodBase thisMethod = MethodInfo.GetCurrentMethod();
            Melvato.Common.NcLogger.Debug(thisMethod, "---<適用テーブル>--------------------------------");
            // IdType is logged as its raw integer, 0 for PC and 1 for Group.
            Melvato.Common.NcLogger.Debug(thisMethod, "  IDType         = {0}", IdType);
            Melvato.Common.NcLogger.Debug(thisMethod, "  TargetID       = {0}", TargetID);
            Melvato.Common.NcLogger.Debug(thisMethod, "  適用フラグ     = {0}", ApplyFlg);
            Melvato.Common.NcLogger.Debug(thisMethod, "  適用レベル     = {0}", ApplyLevel);
            Melvato.Common.NcLogger.Debug(thisMethod, "-------------------------------------------------");
        }
        #endregion
    }
}
