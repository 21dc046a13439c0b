using System.Windows.Forms;
using System.ComponentModel;
using Melvato.Gui.Properties;

namespace Melvato.Gui.Part
{
    /// <summary>
    ///  グラフィックス ファイルの表示に使用するピクチャ ボックス コントロールです。
    /// </summary>
    public class NgPictureBox : PictureBox
    {
        #region private宣言
        /// <summary>
        /// デザイナ用の変数。
        /// </summary>
        private System.ComponentModel.IContainer components;
        #endregion


        #region コンストラクタ / デストラクタ
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public NgPictureBox()
        {
            // Creates the components container that Dispose releases.
            InitializeComponent();
        }
        #endregion


        #region オーバーライド
        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、それ以外の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Guards the case where Dispose runs before InitializeComponent has assigned the
                // container.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Always called so the base PictureBox releases its own resources.
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
