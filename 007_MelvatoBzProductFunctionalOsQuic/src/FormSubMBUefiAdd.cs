/*
 * Provides a modal dialog that adds or edits one multi-boot entry, made of an OS label name and a
 * UEFI label, working on a private clone of the caller's client data. The caller sets
 * IsSilentEditor first, then calls SetBzClientData with the data, the entry index (-1 for a new
 * entry) and the UEFI labels already in use. The Load handler then fills the controls through
 * InitDialog. On OK, GetSettingData validates the inputs, rejects a duplicate name or UEFI label
 * and writes the entry into the clone, which the caller reads back with GetBzClientData once the
 * dialog returns DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Gui.Part;
using Melvato.BzProduct.Process.Agent.BzConfig;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
	/// -------------------------------------------------------------------------
	/// <summary>
	///     マルチブート設定編集UEFI用モーダルダイアログクラスです。</summary>
	/// -------------------------------------------------------------------------
	public partial class FormSubMBUefiAdd : NgForm
	{
		// -------------------------------------------------------------------------
		/// <summary>
		///     OSラベル編集メニュー用のユーザ定義プロパティです。</summary>
		// -------------------------------------------------------------------------
		public bool IsSilentEditor { get; set; } = false;

		// -------------------------------------------------------------------------
		// フィールド
		private BzClientData _clientData     = new BzClientData();
		/// <summary>
		/// Position of the entry being edited in the multi-boot list, or -1 for a new entry; set by
		/// SetBzClientData and read by InitDialog and GetSettingData.
		/// </summary>
		private int _index                   = 0;
		/// <summary>
		/// OS index of the edited entry, copied from its data in InitDialog; stays -1 for a new
		/// entry so that GetSettingData assigns a fresh number.
		/// </summary>
		private int _osIndex                = -1;

		public FormSubMBUefiAdd()
		{
			InitializeComponent();
		}

		private void FormSubMBUefiAdd_Load(object sender, EventArgs e)
		{
			InitDialog();
		}

		// -------------------------------------------------------------------------
		/// <summary>
		///     情報格納用クラスを取得するメソッドです。</summary>
		// -------------------------------------------------------------------------
		public BzClientData GetBzClientData()
		{
			return _clientData;
		}
		// -------------------------------------------------------------------------
		/// <summary>
		///     情報格納用クラスを設定するメソッドです。</summary>
		// -------------------------------------------------------------------------
		public void SetBzClientData(BzClientData fromData , int formIndex , List<string> uefiItemList)
		{
			// The clone keeps edits made on OK out of the caller's object until it fetches the
			// result. IsSilentEditor must already be set here, since it decides whether the combo
			// box gets filled.
			_clientData     = (BzClientData)fromData.Clone();
			_index          = formIndex;

			//---------------------------------------------------
			// UEFIラベル選択用のアイテムリストのオブジェクトを生成する。
			if (!IsSilentEditor)
			{
				string uefiLabel = string.Empty;
				// For a new entry (-1) the label stays empty, so only unused items qualify.
				if (formIndex!= -1)
				{
					uefiLabel = _clientData.MultiBoot.Get_MB_DiskData(formIndex).UEFILabel;
				}
				foreach (string item in _clientData.MultiBoot.UEFIItemList)
				{
					// An item is offered if it is still unused or is the label this entry already
					// holds. For example, with items A, B and C, in-use list A and B, and the
					// edited entry holding B, the combo gets B and C.
					if ((item == uefiLabel)||!uefiItemList.Contains(item))
					{
						cmbUefiItem.Items.Add(item);
					}
				}
			}
		}

		// -------------------------------------------------------------------------
		/// <summary>
		///     初期化処理メソッドです。</summary>
		// -------------------------------------------------------------------------
		private void InitDialog()
		{
			//---------------------------------------------------
			// マスターからの起動選択画面編集時の表示切り替え
			if (IsSilentEditor)
			{
				// In silent mode the UEFI label is typed rather than picked, because
				// SetBzClientData never filled the combo box.
				cmbUefiItem.Visible  = false;
				textUefiItem.Visible = true;
			}

			//---------------------------------------------------
			// 新規追加時
			if (_index == -1)
			{
				if (!IsSilentEditor)
				{
					if (cmbUefiItem.Items.Count > 0)
					{
						// Preselects the first free UEFI label; with none free nothing is
						// selected, and GetSettingData then refuses OK.
						cmbUefiItem.SelectedIndex = 0;
					}
				}
			}
			else
			{
				BzClientData_MultiBootInfo dispData = new BzClientData_MultiBootInfo();

				//---------------------------------------------------
				// OSインデックスで引き戻す
				dispData = _clientData.MultiBoot.Get_MB_DiskData( _index );

				//---------------------------------------------------
				// 値を埋める
				textLabelName.Text = dispData.OsName;

				if (IsSilentEditor)
				{
					textUefiItem.Text  = dispData.UEFILabel;
				}
				else
				{
					// IndexOf returns -1 when the stored label is not among the offered items,
					// which clears the selection and makes the unselected check fail on OK.
					int uefiIndex = cmbUefiItem.Items.IndexOf(dispData.UEFILabel);
					cmbUefiItem.SelectedIndex = uefiIndex;
				}

				// Lets an edit keep the entry's existing OS index rather than getting a new one.
				_osIndex          = dispData.OSIndex;
			}
		}

		// -------------------------------------------------------------------------
		/// <summary>
		///     入力データのチェック・複合クラスへの格納を行う。</summary>
		// -------------------------------------------------------------------------
		private bool GetSettingData()
		{
			string errTitle = NcMessage.GetMessage( "BZD-0269" );

			BzDlgFunc comFunction = new BzDlgFunc();

			//---------------------------------------------------
			// 入力項目のチェック
			string osLabel = textLabelName.Text;

			// 未入力チェック
			if ( string.IsNullOrEmpty( osLabel ) )
			{
				// The checks run in a fixed order: empty, blank only, leading blank, full-width
				// characters, comma. The first failure shows its message, focuses the name box and
				// stops.
				NgMessageBox.ShowMessage( NcMessage.GetMessage( "BZD-0121" ) , errTitle , MessageBoxIcon.Warning );
				textLabelName.Focus();

				return false;
			}
			// 空文字入力チェック
			if (comFunction.IsStringBlankOnly( osLabel ) )
			{
				NgMessageBox.ShowMessage( NcMessage.GetMessage( "BZD-0122" ) , errTitle , MessageBoxIcon.Warning );
				textLabelName.Focus();

				return false;
			}
			// 先頭空白文字入力チェック
			if ( comFunction.IsStringBlankHead( osLabel ) )
			{
				NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0123"), errTitle, MessageBoxIcon.Warning);
				textLabelName.Focus();

				return false;
			}
			// 全角文字入力チェック
			if ( comFunction.IsKanji( osLabel ) )
			{
				NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0120"), errTitle, MessageBoxIcon.Warning);
				textLabelName.Focus();

				return false;
			}
			// カンマ入力チェック
			if ( comFunction.IsStringComma( osLabel ) )
			{
				NgMessageBox.ShowMessage( NcMessage.GetMessage( "BZD-0124" ) , errTitle , MessageBoxIcon.Warning );
				textLabelName.Focus();

				return false;
			}

			string uefiItem = string.Empty;

			//---------------------------------------------------
			// マスターからの起動選択画面編集時の表示切り替え
			if ( IsSilentEditor )
			{
				// 未入力チェック
				if ( string.IsNullOrEmpty( textUefiItem.Text ) )
				{
					// Silent mode only checks that the typed UEFI label is neither empty nor blank
					// only.
					NgMessageBox.ShowMessage( NcMessage.GetMessage( "BZD-0127" ) , errTitle , MessageBoxIcon.Warning );
					textUefiItem.Focus();

					return false;
				}
				// 空文字入力チェック
				if ( comFunction.IsStringBlankOnly( textUefiItem.Text ) )
				{
					NgMessageBox.ShowMessage( NcMessage.GetMessage( "BZD-0122" ) , errTitle , MessageBoxIcon.Warning );
					textUefiItem.Focus();

					return false;
				}

				uefiItem = textUefiItem.Text;
			}
			else
			{
				// 未選択チェック
				if ( cmbUefiItem.SelectedItem == null )
				{
					NgMessageBox.ShowMessage( NcMessage.GetMessage( "BZD-0127" ) , errTitle , MessageBoxIcon.Warning );
					cmbUefiItem.Focus();

					return false;
				}

				uefiItem = cmbUefiItem.SelectedItem.ToString();
			}

			//---------------------------------------------------
			// 情報格納用クラスに格納

			BzClientData_MultiBootInfo work = new BzClientData_MultiBootInfo();

			work.OsName   = osLabel;
			work.UEFILabel = uefiItem;

			// すでに設定済のデータまたは新規OSの登録かどうか判定する
			bool flag = false;

			// マルチブート設定件数代入
			int max = 0;
			int idx = 0;

			// A new entry gets one past the current entry count, so three entries give OS index 4.
			max = _clientData.MultiBoot.Get_MB_MBInfoSize();
			work.OSIndex = max + 1;

			// 親のOSインデックスが指定されているとき
			if (_osIndex != -1)
			{
				work.OSIndex = _osIndex;
			}

			// すでに同じラベル名が登録されていないかどうかを判別するループ
			for ( idx = 0 ; idx < max ; idx++)
			{
				// The entry being edited is skipped so it does not clash with its own old values;
				// for a new entry (-1) every entry is compared.
				if ( _index != idx )
				{
					// 切り替え用クラスを初期化
					BzClientData_MultiBootInfo work2 = new BzClientData_MultiBootInfo();

					// ハードディスクコピー情報を格納用クラス取得
					work2 = _clientData.MultiBoot.Get_MB_DiskData( idx );

					// 一致項目確認
					if ( work2.OsName == work.OsName )
					{
						// The name is compared before the UEFI label, so an entry matching both
						// reports only the name clash, and the first clashing entry ends the loop.
						flag = true;

						NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0125"), errTitle, MessageBoxIcon.Warning);
						textLabelName.Focus();
						break;
					}

					if ( work2.UEFILabel == work.UEFILabel )
					{
						flag = true;

						NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0128"), errTitle, MessageBoxIcon.Warning);

						//---------------------------------------------------
						// マスターからの起動選択画面編集時の表示切り替え
						if ( IsSilentEditor )
						{
							textUefiItem.Focus();
						}
						else
						{
							cmbUefiItem.Focus();
						}
						break;
					}
				}
			}

			// On any clash the data is left unchanged and the dialog stays open.
			if ( flag )
			{
				return false;
			}

			//---------------------------------------------------
			// 新規登録または書き換えの場合
			if ( _index == -1 )
			{
				// 情報格納用クラスに新規OSのデータを格納
				_clientData.MultiBoot.Add_MB_MultiBootData( work );
			}
			else
			{
				// 情報格納用クラスに新規OSのデータを上書き
				_clientData.MultiBoot.Set_MB_MultiBootData( _index , work );
			}

			// Reaching here means the clone now holds either a new appended entry or a replaced
			// entry at _index.
			return true;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// The designer gives btnCancel a DialogResult of Cancel, so the caller sees Cancel and
			// should not use the clone.
			Close();
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (!GetSettingData())
			{
				return;
			}

			// Setting DialogResult closes the modal dialog; a failed validation returns early and
			// leaves it open for correction.
			DialogResult = DialogResult.OK;
		}
	}
}
