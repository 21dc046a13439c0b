/*
 * Groups the enable flags for the environment list and the add, change, delete, undo,
 * point-display and save controls, each held as a CEnableFlg whose enable value its own fixed flag
 * can lock. The constructor creates all seven flags in their default off, unfixed state, so
 * callers turn controls on afterward through each flag's SetEnableFlg. It also keeps a default
 * recovery point index, which is set only through a write-only property and tested by
 * IsFirstDefaultBootPoint.
 */
using Melvato.Common;
using Melvato.BzProduct;
using System;
using System.Reflection;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// DLL動作フラグクラス
    /// </summary>
    public class CEnableControl : object , ICloneable
    {
        //=====================================================================
        #region フィールド：アプリケーションコントロール
        
        /// <summary>
        /// 環境一覧
        /// </summary>
        public CEnableFlg m_ListEnv;

        /// <summary>
        /// 環境復旧の追加
        /// </summary>
        public CEnableFlg m_BtnAdd;

        /// <summary>
        /// 環境復旧の修正
        /// </summary>
        public CEnableFlg m_BtnChg;

        /// <summary>
        /// 環境復旧の削除
        /// </summary>
        public CEnableFlg m_BtnDel;

        /// <summary>
        /// 環境復旧の取消
        /// </summary>
        public CEnableFlg m_BtnUndo;

        /// <summary>
        /// 復旧ポイントの表示
        /// </summary>
        public CEnableFlg m_ChkPoint;

        /// <summary>
        /// 環境復旧の保存
        /// </summary>
        public CEnableFlg m_ChkSave;

        // 3.00b-03 デフォルト復旧ポイントのインデックス
        /// <summary>
        /// デフォルト復旧ポイントのインデックス
        /// </summary>
        private Int32 defaultBootPointIndex;
        /// <summary>
        /// デフォルト復旧ポイントのインデックスを設定
        /// </summary>
        public Int32 DefaultBootPointIndex { set { defaultBootPointIndex = value; } }

        #endregion
        //=====================================================================
        #region コンストラクタ（新規作成時に実行）2.00

        /// <summary>
        /// 新規作成時に実行されます。
        /// </summary>
        public CEnableControl()
        {
            Melvato.Common.NcLogger.Trace(MethodInfo.GetCurrentMethod(), "CEnableControl");

            //フィールド初期化
            m_BtnAdd = new CEnableFlg();
            // All seven fields are created in this constructor, so none is null after
            // construction, and each starts with EnableFlg and FixedFlg both false.
            m_BtnChg = new CEnableFlg();
            m_BtnDel = new CEnableFlg();
            m_BtnUndo = new CEnableFlg();
            m_ChkPoint = new CEnableFlg();
            m_ChkSave = new CEnableFlg();
            m_ListEnv = new CEnableFlg();
    
        }

        #endregion
        //=========================================================================
        #region デストラクタ（2.10）

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~CEnableControl()
        {
        }
        #endregion
        //=========================================================================
        #region プロシージャ：IsFirstDefaultBootPoint（3.00）

        /// <summary>
        /// 指定したインデックス位置がデフォルト復旧ポイントの位置かを判定する
        /// </summary>
        public bool IsFirstDefaultBootPoint(Int32 pointIndex)
        {
            Melvato.Common.NcLogger.Trace(MethodBase.GetCurrentMethod(), "IsFirstDefaultBootPoint");

            // The index is written only through the DefaultBootPointIndex setter, and until then
            // it holds the Int32 default of 0, so pointIndex 0 answers true. Example: after
            // DefaultBootPointIndex = 2, pointIndex 2 gives true and 1 gives false. No range check
            // is made, so a negative index is simply compared.
            if (pointIndex == defaultBootPointIndex)
            {
                return true;
            }
            return false;
        }

        #endregion
        //=========================================================================

        // 3.50 クローンメソッド
        /// <summary>
        /// クローンを作成する
        /// </summary>
        public virtual Object Clone()
        {
            Melvato.Common.NcLogger.Trace(MethodInfo.GetCurrentMethod(), "Clone");

            // MemberwiseClone copies the field references, so the copy shares the same seven
            // CEnableFlg objects with this instance. Calling SetEnableFlg on a flag through the
            // copy therefore changes the original too. The index is copied by value.
            return this.MemberwiseClone();
        }

    }
}
