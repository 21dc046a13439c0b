/*
 * Dialog for entering an asset number, checking it with the server, then saving it. The caller
 * sets AssetNo, TenantNo, InitializeToken and TrayMode before showing the form. Load copies
 * AssetNo into the text box. On Execute, the text goes through InputDataCheck, then the logic
 * object's registrability check, then UpdateRegAssetNo. DialogResult is set to OK only after the
 * save succeeds.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using Melvato.BzProduct.Common;
using Melvato.Common;
using Melvato.Gui;
using Melvato.Gui.Dialog;
using Melvato.Gui.Part;
using Melvato.Gui.Util;

namespace Melvato.BzProduct.Process.Agent.AgentInitConfig
{
	/// <summary> 
	/// 設定画面で使用するWindowsフォームディレクティブです。
	/// </summary>
	public partial class BzAgSetAssetNoForm : NgForm
	{
		/// <summary>
		/// The same logic instance is prepared in the constructor and used for both the server
		/// check and the save.
		/// </summary>
		private BzAgIniConfigLogic logic = new BzAgIniConfigLogic();

		/// <summary>
		/// トレイから起動されているか
		/// 
		/// </summary>
		private bool trayMode = false;

		/// <summary>
		/// トレイから起動されているか 設定
		/// 
		/// </summary>
		public bool TrayMode
		{
			// Write-only; its value is only passed to UpdateRegAssetNo when saving.
			set
			{
				this.trayMode = value;
			}
		}

		/// <summary>
		/// 資産管理番号
		/// 
		/// </summary>
		private string assetNo;

		/// <summary>
		/// 資産管理番号
		/// 
		/// </summary>
		public string AssetNo
		{
			// Read once on load to prefill the text box; the entered number is not copied back
			// here.
			get { return this.assetNo; }
			set { this.assetNo = value; }
		}

		/// <summary>
		/// 初期化トークン
		/// 
		/// </summary>
		private string initializeToken;

		/// <summary>
		/// 初期化トークン
		/// 
		/// </summary>
		public string InitializeToken
		{
			// Sent with TenantNo to CheckCanRegistAssetNo.
			get { return this.initializeToken; }
			set { this.initializeToken = value; }
		}

		/// <summary>
		/// テナント番号
		/// 
		/// </summary>
		private int tenantNo;

		/// <summary>
		/// テナント番号
		/// 
		/// </summary>
		public int TenantNo
		{
			get { return this.tenantNo; }
			set { this.tenantNo = value; }
		}

		/// <summary>
		/// SetupAgentLocalControl runs after InitializeComponent, so the logic object is ready
		/// before any button can be clicked.
		/// </summary>
		public BzAgSetAssetNoForm() {
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// エージェントローカル操作コントロール初期化
			this.logic.SetupAgentLocalControl();
		}

		/// <summary>
		/// フォームロード時のイベント
		/// 
		/// </summary>
		private void BzAgSetAssetNoForm_Load(object sender, System.EventArgs e)
		{
			this.textAssetNumber.Text = assetNo;
		}

		/// <summary>
		/// 実行ボタンのクリックイベント
		/// 
		/// 入力値と重複を確認し、資産管理番号を更新して終了する。
		/// </summary>
		private void btnExecute_Click(object sender, System.EventArgs e)
		{
			System.Reflection.MethodBase method = System.Reflection.MethodInfo.GetCurrentMethod();
			//--砂時計表示
			CursorControl.WaitCursor();

			// The trimmed text is what gets checked and saved, while InputDataCheck inspects the
			// untrimmed text.
			string asset_no = this.textAssetNumber.Text.Trim();

			// 入力値チェック
			if (InputDataCheck())
			{
				// 資産管理番号重複チェック
				try
				{
					bool checkResult = true;
					// The out parameter replaces the initial true; it is only consulted once the
					// response has passed the checks below.
					BzResponse resultCheckResponse = this.logic.CheckCanRegistAssetNo(this.tenantNo, this.initializeToken, asset_no, out checkResult);

					// A null response, an error response, or one without data stops the save and
					// leaves the form open.
					if (resultCheckResponse == null || resultCheckResponse.IsError() || resultCheckResponse.HasData() == false)
					{
						ServerIFUtil.ShowErrorMessage(resultCheckResponse, NcMessage.GetMessage("RUA-8206"), this.Text);
						CursorControl.DefaultCursor();
						return;
					}

					// False means the number is already registered and cannot be reused, so the
					// user must enter a different one.
					if (checkResult == false)
					{
						// 重複している場合、
						NcLogger.Trace(method, "資産管理番号重複、かつ、登録不可のため、再度入力を促す。資産管理番号：{0}", asset_no);
						NgMessageBox.ShowMessage(NcMessage.GetMessage("BZP-5034", asset_no), //資産管理番号：「{0}」 がすでに登録されています。 
													NcMessage.GetMessage("INT-8505"), // ウェブクライアント 
													MessageBoxIcon.Warning);
						CursorControl.DefaultCursor();
						return;
					}
					NcLogger.Trace(method, "資産管理番号重複だが、登録可能。資産管理番号：{0}", asset_no);
				}
				catch
				{
					// An exception during the check is only logged, and execution continues to the
					// save without a duplicate verdict.
					NcLogger.Warning(method, "資産管理番号の重複チェック処理で例外。");
				}

				// UpdateRegAssetNo関数により資産管理番号を更新
				if (!this.logic.UpdateRegAssetNo(asset_no, this.trayMode))
				{
					NgMessageBox.ShowMessage(NcMessage.GetMessage("BZP-5042"), //ファイルの更新に失敗しました 
											NcMessage.GetMessage("INT-8505"), // ウェブクライアント 
											MessageBoxIcon.Warning);
					CursorControl.DefaultCursor();
					this.Close();
					return;
				}

				// 更新完了
				NgMessageBox.ShowMessage(NcMessage.GetMessage("BZP-5043"), //更新完了 
										NcMessage.GetMessage("INT-8505"), // ウェブクライアント 
										MessageBoxIcon.Information);
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		/// <summary>
		/// 入力値をチェックし、問題があればメッセージでユーザーに知らせる。
		/// 
		/// </summary>
		/// <returns>
		/// OK:真
		/// NG:偽
		/// </returns>
		private bool InputDataCheck()
		{
			NcLogger.Trace(MethodInfo.GetCurrentMethod(), "InputDataCheck start");

			// The finally block logs the end trace on every return path, including early ones.
			try
			{
				string message = String.Empty;

				// The checks run in a fixed order: content validity, then whitespace only, then
				// empty. For example, a single full-width space passes the first check if
				// ValidAssetNo allows it. It then trims to length 0 while the raw length is 1, so
				// it is rejected with BZP-6061.
				if (!NcLogicChecker.ValidAssetNo(this.textAssetNumber.Text, out message))
				{
					NcLogger.Warning(MethodInfo.GetCurrentMethod(), string.Format("資産管理番号に不適切な文言が含まれています。詳細：{0}", message));
					BzMessageBox.ShowMessage(NcMessage.GetMessage("INT-9121",
																message),
											this.Text, //エージェント初期設定 
											MessageBoxIcon.Warning);

					this.textAssetNumber.Focus();
					// Each failing branch restores the cursor because btnExecute_Click set the
					// wait cursor before calling this method.
					CursorControl.DefaultCursor();
					return false;
				}

				// 資産管理番号全角空白チェック
				if (this.textAssetNumber.Text.Trim().Length == 0 && this.textAssetNumber.Text.Length > 0)
				{
					NcLogger.Warning(MethodInfo.GetCurrentMethod(), NcMessage.GetMessage("BZP-6061")); //資産管理番号に全角空白は入力できません。
					BzMessageBox.ShowMessage(NcMessage.GetMessage("BZP-6061"), //資産管理番号に全角空白は入力できません。
											this.Text, //エージェント初期設定
											MessageBoxIcon.Warning
											);
					this.textAssetNumber.Focus();
					CursorControl.DefaultCursor();
					return false;
				}

				//Asset管理番号が入力されているかどうかをチェック
				if (string.IsNullOrEmpty(this.textAssetNumber.Text))
				{
					NgMessageBox.ShowMessage(NcMessage.GetMessage("BZP-5008"), //資産管理Noを入力して下さい 
											this.Text, //エージェント初期設定 
											MessageBoxIcon.Warning);
					this.textAssetNumber.Focus();
					CursorControl.DefaultCursor();
					return false;
				}
			}
			finally
			{
				NcLogger.Trace(MethodInfo.GetCurrentMethod(), "InputDataCheck end");
			}

			return true;
		}

		/// <summary>
		/// キャンセルボタンクリック時の処理
		///
		/// メッセージを表示して、ユーザーが問題ないことを確認したら、設定ダイアログを閉じる。
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			//エージェント初期設定の画面入力中
			if (NgMessageBox.Show(NcMessage.GetMessage("RUA-7009", this.Text), //「{エージェント初期設定}」を中止してもよろしいですか？ 
									this.Text, //エージェント初期設定 
									MessageBoxButtons.YesNo, 
									MessageBoxIcon.Information) == DialogResult.Yes)
			{
				// Closing here leaves DialogResult unset, so a modal caller does not receive OK.
				this.Close();
			}
		}

		/// <summary>
		/// フォーム閉じる直前の処理
		/// 
		/// </summary>
		private void BzAgSetAssetNoForm_FormClosing(object sender, FormClosingEventArgs e)
		{
		}
	}
}
