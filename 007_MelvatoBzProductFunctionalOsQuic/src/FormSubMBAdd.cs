/*
 * Shows a dialog for adding or editing one multi-boot entry, which is a label plus a partition
 * number from 0 to 3. Before the form is shown, the caller passes SetBzClientData a source object,
 * an entry index (-1 means add) and the partition numbers already in use. Loading the form then
 * fills the fields when an entry is being edited. OK checks the label and looks for a duplicate
 * partition or label among the other entries, then writes the entry into the held data and sets
 * DialogResult to OK. The caller reads the result back through GetBzClientData.
 */
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Gui.Part;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg {
    partial class FormSubMBAdd : NgForm {
        /// <summary>
        /// Working data. SetBzClientData replaces it with a clone of the caller's object,
        /// GetSettingData writes the entry into it, and GetBzClientData returns it.
        /// </summary>
        private BzClientData clientData;
        /// <summary>
        /// Position of the entry being edited, or -1 when adding. It stays at its default of 0
        /// until SetBzClientData assigns it.
        /// </summary>
        private int index;
        /// <summary>
        /// OSIndex of the entry being edited. It stays -1 until InitDialog loads an existing entry,
        /// so an edit keeps the entry's original OSIndex.
        /// </summary>
        private int osIndex;

        #region ■constructor,destructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FormSubMBAdd() {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "FormSubMBAdd");
            this.InitializeComponent();
            // Must follow InitializeComponent, because InitializeData selects an item in the combo
            // box that InitializeComponent fills.
            this.InitializeData();
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~FormSubMBAdd() { }
        #endregion

        #region ■public method
        /// <summary>
        /// 表示用データを初期化する
        /// </summary>
        public void InitializeData() {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "InitializeData");
            // An add starts with partition "0" selected.
            this.comboPartition.SelectedIndex = 0;
            this.clientData = new BzClientData();
            this.osIndex = -1;
        }

        /// <summary>
        /// ダイアログ初期化
        /// </summary>
        private void FormMultiBoot_Load(Object sender, EventArgs e) {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "FormMultiBoot_Load");
            // Load runs when the form is shown, so index and clientData already hold what
            // SetBzClientData passed in.
            this.InitDialog();
        }

        /// <summary>
        /// 画面設定内容取得
        /// </summary>
        /// <returns>
        /// binの情報
        /// </returns>
        public BzClientData GetBzClientData() {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "GetBzClientData");
            return this.clientData;
        }

        /// <summary>
        /// Removes the partition numbers used by other entries from the choices. For example, with
        /// partNoList {0,2} and an edited entry whose PartNo is 2, only "0" is removed, leaving
        /// "1","2","3". When adding, both are removed, leaving "1","3".
        /// </summary>
        public void SetBzClientData(BzClientData fromData, int formIndex, List<Int32> partNoList) {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "SetBzClientData");
            this.clientData = (BzClientData)fromData.Clone();
            this.index = formIndex;

            int currentPartNo = -1;
            // 追加の場合は全てのパーティション番号をコンボボックスに
            // 追加される・変更の場合は変更対象以外の設定済みパーティション番号をコンボボックスから削除
            if (formIndex != -1) {
                // The entry's own number is read first, so it stays selectable when editing.
                currentPartNo = this.clientData.MultiBoot.Get_MB_DiskData(formIndex).PartNo;
            }
            for (int i = 0; i < partNoList.Count; i++) {
                if (currentPartNo != partNoList[i]) {
                    // Items are the strings "0" to "3", so removal matches on the number's text. A
                    // number not in the list removes nothing.
                    this.comboPartition.Items.Remove(partNoList[i].ToString());
                }
            }
        }

        #endregion

        #region ■private method
        /// <summary>
        /// ダイアログ初期化処理
        /// </summary>
        private void InitDialog() {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "InitDialog");
            if (-1 != this.index) {
                BzClientData_MultiBootInfo targetData = new BzClientData_MultiBootInfo();
                targetData = this.clientData.MultiBoot.Get_MB_DiskData(this.index);
                this.textLabelName.Text = targetData.OsName;
                // Items may have been removed, so the stored PartNo cannot serve as a list
                // position. The search matches on the item's text instead.
                for (int i = 0; i < this.comboPartition.Items.Count; ++i) {
                    if (0 == string.Compare(this.comboPartition.Items[i].ToString(), targetData.PartNo.ToString())) {
                        this.comboPartition.SelectedIndex = i;
                        break;
                    }
                }
                this.osIndex = targetData.OSIndex;
            }
        }

        /// <summary>
        /// 入力された設定を取得する
        /// </summary>
        /// <returns>入力された設定がOKか否か</returns>
        private bool GetSettingData() {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "GetSettingData");
            string titleMessage = NcMessage.GetMessage("BZD-0269");
            BzDlgFunc fcUtility = new BzDlgFunc();
            string labelName = this.textLabelName.Text;
            // The label checks run in order, and each failure shows a warning, moves focus to the
            // label box and keeps the dialog open.
            if (string.IsNullOrEmpty(labelName)) {
                NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0121"), titleMessage, MessageBoxIcon.Warning);
                this.textLabelName.Focus();
                return false;
            }

            // 入力文字チェック
            if (fcUtility.IsStringBlankOnly(labelName)) {
                // 空白のみ入力
                NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0122"), titleMessage, MessageBoxIcon.Warning);
                this.textLabelName.Focus();
                return false;
            } else if(fcUtility.IsStringBlankHead(labelName)) {
                // 先頭空白
                NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0123"), titleMessage, MessageBoxIcon.Warning);
                this.textLabelName.Focus();
                return false;
            } else if (fcUtility.IsKanji(labelName)) {
                NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0120"), titleMessage, MessageBoxIcon.Warning);
                this.textLabelName.Focus();
                return false;
            } else if (fcUtility.IsStringComma(labelName)) {
                NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0124"), titleMessage, MessageBoxIcon.Warning);
                this.textLabelName.Focus();
                return false;
            }

            int targetPartNo;
            // Every item is a digit string, so the parsed value equals the partition shown.
            Int32.TryParse(this.comboPartition.Items[this.comboPartition.SelectedIndex].ToString(), out targetPartNo);
            BzClientData_MultiBootInfo targetData = new BzClientData_MultiBootInfo();
            targetData.DiskNo = 0;
            targetData.PartNo = targetPartNo;
            targetData.OsName = labelName;

            // 重複チェック
            bool duplicate = false;
            int i;
            int imax = this.clientData.MultiBoot.Get_MB_MBInfoSize();
            // A new entry gets an OSIndex one past the current count. For example, 3 entries give
            // 4. An edit keeps the stored osIndex instead.
            targetData.OSIndex = imax + 1;
            if (-1 != this.osIndex) {
                targetData.OSIndex = this.osIndex;
            }
            for (i = 0; i < imax; ++i) {
                // Skips the entry being edited so it is not compared with itself. In add mode
                // index is -1, which matches no entry, so every entry is checked.
                if (this.index != i) {
                    BzClientData_MultiBootInfo BzClientDataMB = new BzClientData_MultiBootInfo();
                    BzClientDataMB = clientData.MultiBoot.Get_MB_DiskData(i);
                    // The partition check comes before the label check. The first clash ends the
                    // loop, so only one warning appears.
                    if (BzClientDataMB.PartNo == targetPartNo && i != this.index) {
                        duplicate = true;
                        NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0126"), titleMessage, MessageBoxIcon.Warning);
                        this.comboPartition.Focus();
                        break;
                    }
                    // Equals compares exactly, so labels that differ only in letter case are not
                    // treated as duplicates.
                    if (BzClientDataMB.OsName.Equals(labelName)) {
                        duplicate = true;
                        NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0125"), titleMessage, MessageBoxIcon.Warning);
                        this.textLabelName.Focus();
                        break;
                    }
                }
            }

            if (duplicate) {
                return false;
            }
            // An add appends the new entry, and an edit replaces the entry at index.
            if (-1 == this.index) {
                // 追加
                this.clientData.MultiBoot.Add_MB_MultiBootData(targetData);
            } else {
                // 編集
                this.clientData.MultiBoot.Set_MB_MultiBootData(this.index, targetData);
            }
            return true;
        }
        #endregion

        #region ■event handler
        /// <summary>
        /// キャンセルボタン押下処理
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e) {
            // The button's DialogResult is Cancel, so the dialog returns Cancel and GetSettingData
            // never writes to clientData.
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "btnCancel_Click");
            //作成作業中止
            this.Close();
        }

        /// <summary>
        /// OKボタン押下処理
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e) {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "btnOK_Click");
            if (!this.GetSettingData()) {
                return;
            }
            // Setting DialogResult closes the modal dialog. When validation fails, the dialog
            // stays open with focus on the field at fault.
            this.DialogResult = DialogResult.OK;
        }
        #endregion
    }
}
