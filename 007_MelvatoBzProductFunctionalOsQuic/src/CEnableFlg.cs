/*
 * Holds one control's enable value together with a fixed flag that locks it. EnableFlg is
 * read-only from outside and changes only through SetEnableFlg, which ignores its argument while
 * FixedFlg is true. A caller that wants to pin a value must therefore set it first and then set
 * FixedFlg.
 */
using Melvato.Common;
using Melvato.BzProduct;
using System;
using System.Reflection;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// DLL動作フラグクラス（各項目）
    /// </summary>
    public class CEnableFlg : object , ICloneable
    {
        //=====================================================================
        #region フィールド：アプリケーションコントロール
        
        // 動作可能フラグ
        private bool enableFlg;

        // 固定フラグ
        private bool fixedFlg;

        // 動作可能フラグの公開
        /// <summary>
        /// 現在の動作可能フラグの取得
        /// </summary>
        public bool EnableFlg { get { return this.enableFlg; } }

        // 固定フラグの公開
        /// <summary>
        /// 動作可能フラグの固定フラグの取得/設定
        /// </summary>
        public bool FixedFlg { get { return this.fixedFlg; } set { this.fixedFlg = value; } }
    
        #endregion
        //=====================================================================
        #region コンストラクタ（新規作成時に実行）2.00

        /// <summary>
        /// 新規作成時に実行されます。
        /// </summary>
        public CEnableFlg()
        {
            Melvato.Common.NcLogger.Trace(MethodInfo.GetCurrentMethod(), "CEnableFlg");

            //フィールド初期化                                

            // 動作可能フラグ
            enableFlg = false;

            //固定フラグ
            fixedFlg = false;
        }

        #endregion
        //=========================================================================
        #region デストラクタ（2.10）

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~CEnableFlg()
        {
        }
        #endregion
        //=========================================================================
        #region プロシージャ：SetEnableFlg(2.00)

        /// <summary>
        /// 動作可能フラグを設定する
        /// </summary>
        public void SetEnableFlg(Boolean fromEnableFlg)
        {
            Melvato.Common.NcLogger.Trace(MethodInfo.GetCurrentMethod(), "SetEnableFlg");

            // 固定フラグがfalseであれば値を設定する。
            if (!this.fixedFlg)
            {
                // Example: a new flag starts false/false, and SetEnableFlg(true) makes EnableFlg
                // true. After FixedFlg = true, SetEnableFlg(false) leaves it true until FixedFlg
                // is set back to false.
                this.enableFlg = fromEnableFlg;
            }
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

            // Both fields are bool values, so the copy's flags change independently of this
            // instance.
            return this.MemberwiseClone();
        }

    }
}
