/*
 * Dialog for the peak-shift schedule and mode: the caller passes a start time, an end time encoded
 * as an HHmm number, and the battery-driven flag. The start picker is disabled in the designer, so
 * only the end time and the mode can change. On OK, the end time must come after the start; the
 * result is then written back to `_endTime` and `_enableBatteryDriven` for the caller to read.
 */
using System;
using System.Windows.Forms;

using Melvato.Common;
using Melvato.Gui.Dialog;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg {
	/// <summary>
	/// ピークシフト設定ダイアログ
	/// </summary>
	internal partial class FormPeakShiftSetting : Form {

		/// <summary> 終了時刻 </summary>
		public uint _endTime;
		/// <summary> バッテリー駆動有効フラグ </summary>
		public bool _enableBatteryDriven;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="startTime">ピークシフト機能の開始時刻</param>
		/// <param name="endTime">ピークシフト機能の終了時刻</param>
		/// <param name="enableBatteryDriven">充電停止／バッテリー駆動のどちらが有効か</param>
		public FormPeakShiftSetting(DateTime startTime, uint endTime, bool enableBatteryDriven) {
			InitializeComponent();
			InitializeData(startTime, endTime, enableBatteryDriven);
		}

		/// <summary>
		/// デストラクタ
		/// </summary>
		~FormPeakShiftSetting() {
		}

		/// <summary>
		/// データ初期化
		/// </summary>
		/// <param name="startTime">開始時刻</param>
		/// <param name="endTime">終了時刻</param>
		/// <param name="enableBatteryDriven">バッテリー駆動有無</param>
		public void InitializeData(DateTime startTime, uint endTime, bool enableBatteryDriven) {

			// These defaults remain if OK never stores a value, for example after Cancel.
			_endTime                   = uint.MaxValue;
			_enableBatteryDriven       = true;

			//開始時刻.
			dateTimeStartTime.Value    = startTime;
			//終了時刻.
			string endTimeString       = string.Format("{0:0000}", endTime);
			// The end time is read as HHmm: 930 pads to "0930", giving hour 9 and minute 30.
			int hour                   = int.Parse(endTimeString.Substring(0, 2));
			int min                    = int.Parse(endTimeString.Substring(2));
			// The fixed date matches the designer's default picker value.
			DateTime endTimeDateTime   = new DateTime(2010, 8, 3, hour, min, 0);
			dateTimeEndTime.Value      = endTimeDateTime;

			//有効動作.
			if (enableBatteryDriven) {
				radioBatteryDriven.Checked = true;
			}
			else {
				radioStopCharge.Checked = true;
			}
			// These replace the designer texts with messages while keeping the S and B access
			// keys.
			radioStopCharge.Text   = string.Format("{0}(&S)", NcMessage.GetMessage("RUA-0250"));
			radioBatteryDriven.Text = string.Format("{0}(&B)", NcMessage.GetMessage("RUA-0251"));
		}

		#region イベントハンドラ

		/// <summary>
		/// OKボタン押下時処理
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void btnOK_Click(object sender, EventArgs e) {

			btnOK.Focus();

			// 終了時刻が開始時より後でない場合は
			if (0 <= dateTimeStartTime.Value.CompareTo(dateTimeEndTime.Value)) {

				//エラーダイアログを表示する。
				NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("RUA-0253"),
					                            NcMessage.GetMessage("RUA-0254"));
				//終了時刻にフォーカスを設定する。
				dateTimeEndTime.Focus();
			}
			else {
				uint tmpEndTime = 0;

				_enableBatteryDriven = radioBatteryDriven.Checked;

				// Repacks the picker time as HHmm, so 17:05 becomes 1705.
				if (uint.TryParse(string.Format("{0:00}{1:00}", dateTimeEndTime.Value.Hour, dateTimeEndTime.Value.Minute), out tmpEndTime)) {
					_endTime = tmpEndTime;
				}

				base.DialogResult = DialogResult.OK;
				base.Close();
			}
		}

		/// <summary>
		/// キャンセルボタン押下時処理
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void btnCancel_Click(object sender, EventArgs e) {
			// Leaves `_endTime` and `_enableBatteryDriven` at the defaults set by InitializeData.
			base.Close();
		}
		#endregion
	}
}
