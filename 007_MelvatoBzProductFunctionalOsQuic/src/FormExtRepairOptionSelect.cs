using System;
using System.Reflection;
using System.Windows.Forms;

using Melvato.Common;

using Melvato.BzProduct.Process.Agent.BzConfig;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg {
	/// <summary>
	/// 復元タイプの変更(詳細)ダイアログ
	/// </summary>
	internal partial class FormExtRepairOptionSelect : Form {

		/// <summary>クライアントデータ</summary>
		private BzClientData clientData = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FormExtRepairOptionSelect() {

			NcLogger.Trace(MethodBase.GetCurrentMethod(), "FormExtRepairOptionSelect");

			InitializeComponent();

			// データ初期化
			InitializeData();
		}

		/// <summary>
		/// デストラクタ
		/// </summary>
		~FormExtRepairOptionSelect() {
		}

		/// <summary>
		/// データ初期化
		/// </summary>
		public void InitializeData() {

			NcLogger.Trace(MethodBase.GetCurrentMethod(), "InitializeData");

			clientData = new BzClientData();
		}

		/// <summary>
		/// クライアントデータ取得
		/// </summary>
		/// <returns>クライアントデータ</returns>
		public BzClientData GetBzClientData() {

			NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetBzClientData");

			return clientData;
		}

		/// <summary>
		/// クライアントデータ設定
		/// </summary>
		/// <param name="fromData">クライアントデータ</param>
		public void SetBzClientData(BzClientData fromData) {

			NcLogger.Trace(MethodBase.GetCurrentMethod(), "SetBzClientData");

			// The dialog edits the Clone result, never fromData itself. The caller reads the
			// edited copy back through GetBzClientData after OK.
			clientData = (BzClientData)fromData.Clone();
		}

		/// <summary>
		/// ダイアログ表示のハンドラ
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void FormSubRepairOptionSelect(object sender, EventArgs e) {

			NcLogger.Trace(MethodBase.GetCurrentMethod(), "FormSubRepairOptionSelect");

			// Load reads clientData here, so SetBzClientData must be called before the dialog is
			// shown. Otherwise the radios reflect a fresh BzClientData.
			InitDialog();
		}

		/// <summary>
		/// ダイアログ初期化
		/// </summary>
		private void InitDialog() {

			NcLogger.Trace(MethodBase.GetCurrentMethod(), "InitDialog");

			// クライアントデータから、直前の復旧タイプをセットする。
			int tmpRepairType = clientData.Information.RepairType;
			// Type 2 is not shown directly. The previous type is used instead and goes through the
			// same switch, so a previous type of 2 also ends up as single.
			if (2 == clientData.Information.RepairType) {
				// クライアントデータがに復元種別が不明の場合は直前の復旧タイプをセットする
				tmpRepairType = clientData.Information.PrevRepairType;
			}

			// Only 0 and 3 have a radio button. Any other value checks single, and confirming with
			// OK then stores it as 0.
			switch (tmpRepairType) {
			case 0://単一環境
				radioSingle.Checked = true;
				break;
			case 3://拡張機能：複数環境可
				radioMulti.Checked = true;
				break;
			default://その他は単一環境扱い
				radioSingle.Checked = true;
				break;
			}
		}


		/// <summary>
		/// キャンセルボタン押下時処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCancel_Click(object sender, EventArgs e) {

			NcLogger.Trace(MethodBase.GetCurrentMethod(), "btnCancel_Click");

			// The designer gives this button DialogResult.Cancel, so ShowDialog returns Cancel and
			// RepairType is left as it was set.
			Close();
		}

		/// <summary>
		/// OKボタン押下時処理
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void btnOK_Click(object sender, EventArgs e) {

			// OK writes only 0 or 3, never 2. Setting DialogResult closes the modal dialog.
			NcLogger.Trace(MethodBase.GetCurrentMethod(), "btnOK_Click");

			// 複式環境取得
			if (radioSingle.Checked) {
				//単一環境
				clientData.Information.RepairType = 0;
			} else {
				//拡張機能：複数環境可
				clientData.Information.RepairType = 3;
			}

			// 戻り値セット
			this.DialogResult = DialogResult.OK;
		}


		/// <summary>
		/// 後始末する
		/// </summary>
		/// <param name="disposing">Disposeメソッドから呼ばれたかどうか</param>
		protected override void Dispose(bool disposing) {
			// Designerで作成されたコンポーネントがある場合には、それらに対しDisposeを実行する
			if (disposing && (components != null)) {
				components.Dispose();
			}
			// 親クラスのDisposeメソッドを呼ぶ
			base.Dispose(disposing);
		}
	}
}
