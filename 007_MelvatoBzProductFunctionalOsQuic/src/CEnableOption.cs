/*
 * Holds the enable flags for the optional remote logon, prefetch and environment save check
 * functions as three CEnableFlg objects. Unlike CEnableControl, its constructor turns every flag
 * on, so these options start enabled and unfixed.
 */
using Melvato.Common;
using Melvato.BzProduct;
using System;
using System.Reflection;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// DLLオプション動作フラグクラス
    /// </summary>
    public class CEnableOption : object , ICloneable
    {
        //=====================================================================
        #region フィールド：アプリケーションコントロール
        
        /// <summary>
        /// リモートログオン
        /// </summary>
        public CEnableFlg m_RemoteLogon;

        /// <summary>
        /// 事前取得
        /// </summary>
        public CEnableFlg m_Prefetch;

        /// <summary>
        /// 環境保存確認機能
        /// </summary>
        public CEnableFlg m_EnvSaveTest;

        #endregion
        //=====================================================================
        #region コンストラクタ（新規作成時に実行）2.00

        /// <summary>
        /// 新規作成時に実行されます。
        /// </summary>
        public CEnableOption()
        {
            Melvato.Common.NcLogger.Trace(MethodInfo.GetCurrentMethod(), "CEnableOption");

            //フィールド初期化
            m_RemoteLogon = new CEnableFlg();
            // This call takes effect because a new flag's FixedFlg is still false. The same holds
            // for the two calls below.
            m_RemoteLogon.SetEnableFlg(true);
            m_Prefetch = new CEnableFlg();
            m_Prefetch.SetEnableFlg(true);
            m_EnvSaveTest = new CEnableFlg();
            m_EnvSaveTest.SetEnableFlg(true);

        }

        #endregion
        //=========================================================================
        #region デストラクタ（2.10）

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~CEnableOption()
        {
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

            // The copy shares the three CEnableFlg objects with this instance, so enabling,
            // disabling or fixing an option through either one affects both.
            return this.MemberwiseClone();
        }

    }
}
