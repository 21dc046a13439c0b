/*
 * A user control that shows and edits the multi-boot entries held in clientData.MultiBoot, along
 * with the OS-selection menu options. InitView rebuilds the list view from that data on each call.
 * Rows are sorted by OSIndex and renumbered, and the default entry is marked with image index 1.
 * The add, edit, delete, up, down and icon-click handlers change clientData, either through a
 * dialog or directly, then call InitView(1) and restore the selection. GetSettingData validates
 * the state and writes the checkbox and wait-time values back. Each row's Tag holds the entry's
 * position in storage, while its Text holds its display position.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Gui.Part;
using Melvato.Common;
using Melvato.Gui.Dialog;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg

{
    /// <summary>
    /// 事前設定[マルチブート設定（FormMbootBase左ペイン上）]のユーザーコントロールです。
    /// </summary>
    internal partial class UControlSubMBList : UControlBase
    {
        /// <summary>
        /// マルチブートで使用可能なパーティション番号のリストです。
        /// </summary>
        private List<int> partNoList;

        /// <summary>
        /// マルチブートで使用可能なUEFIラベルのリストです。
        /// </summary>
        private List<string> uefiItemList;

        /// <summary>
        /// silenteditorモードならtrue
        /// </summary>
        public bool IsSilentEditor { get; set; }

        /// <summary>
        /// 事前設定[マルチブート設定（FormMbootBase左ペイン上）]のユーザーコントロールのコンストラクタです。
        /// </summary>
        public UControlSubMBList()
        {
            // InitializeData runs after the controls exist. It creates clientData and both lists
            // before Load or VisibleChanged can call InitView, which reads them.
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "UControlSubMBList");
            InitializeComponent();
            InitializeData();
        }
        /// <summary>
        /// 事前設定[マルチブート設定（FormMbootBase左ペイン上）]のユーザーコントロールのデストラクタです。
        /// </summary>
        ~UControlSubMBList()
        {
        }
        /// <summary>
        /// データを初期化します。
        /// </summary>
        protected override void InitializeData()
        {
            NcLogger.Trace(method: MethodBase.GetCurrentMethod());

            // The add and edit handlers may later replace this reference with the object their
            // dialog returns, so other code should not keep its own copy of it.
            clientData = new BzClientData();
            userControlType = BzDlgFunc.UC_SUBMBLIST;
            // The lists start empty, so the add and edit dialogs always receive non-null lists
            // even if InitView has not run yet.
            partNoList = new List<int>();
            uefiItemList = new List<string>();
        }
        #region-- event --

        /// <summary>
        /// UControlMultiBootList_Loadイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベントハンドラデータ</param>
        private void UControlMultiBootList_Load(Object sender, EventArgs e)
        {
            NcLogger.Trace(method: MethodBase.GetCurrentMethod());
            // The label column is resized after InitView, because the UEFI branch of InitView
            // changes the column widths.
            InitView(0);
            listMultiBoot.AutoResizeColumn(listMultiBoot.DefaultFillColumn);
        }

        /// <summary>
        /// 表示を初期化します。
        /// </summary>
        /// <param name="code">0:初期設定,1:表示更新</param>
        private void InitView(int code)
        {
            // With code 0, InitView also loads chkStartMenu and numericWaitTime from the data, and
            // it unticks chkMultiBoot when there are no entries. With code 1, it only rebuilds the
            // list and leaves those user-edited controls as they are.
            NcLogger.Trace(method: MethodBase.GetCurrentMethod());

            // ブートメニュー管理部の管理データに登録されている設定情報で表示

            if (clientData.MultiBoot.IsUEFIBoot())
            {
                // The legacy branch does not restore the designer widths (388 and 80), so widths
                // set here remain after any later legacy refresh.
                labelDescription.Text          = NcMessage.GetMessage("BZD-0456");
                labelBootKind.Text             = NcMessage.GetMessage("BZD-0458");
                columnLabel.Width              = 240;
                columnPartition.Width          = 200;
                columnPartition.Text           = NcMessage.GetMessage("BZD-0659");
            }
            else
            {
                labelDescription.Text = NcMessage.GetMessage("BZD-0455");
                labelBootKind.Text             = NcMessage.GetMessage("BZD-0457");
            }

            // マルチブート設定リストのクリア
            this.listMultiBoot.Items.Clear();

            // マルチブートのデータが登録されているか
            Int32 Count = clientData.MultiBoot.Get_MB_MBInfoSize();
            // Checked is changed while the box is disabled so that chkMultiBoot_CheckedChanged
            // skips EnableControl. EnableControl then runs once at the end of InitView with the
            // final state.
            if (Count != 0)
            {
                // チェック有で表示
                this.chkMultiBoot.Enabled = false;
                this.chkMultiBoot.Checked = true;
                this.chkMultiBoot.Enabled = true;
            }
            else
            {
                // In refresh mode an empty list keeps the user's tick, so ticking the box and
                // opening Add on an empty list does not untick it again.
                if (code == 0)
                {
                    // チェック無で表示
                    this.chkMultiBoot.Enabled = false;
                    this.chkMultiBoot.Checked = false;
                    this.chkMultiBoot.Enabled = true;
                }
            }

            // ブート種別を記憶しておく
            Int32 defaultDisk = 0;
            // A default outside 0..Count-1 falls back to 0 and is written back. For example, Count
            // 3 with BootDisk 5 or -1 gives 0. With Count 0, any BootDisk becomes 0.
            if (clientData.MultiBoot.BootDisk != -1 && clientData.MultiBoot.BootDisk < Count)
            {
                // 登録範囲内の場合はそのまま使用
                defaultDisk = clientData.MultiBoot.BootDisk;
            }
            else
            {
                // 範囲外の場合は先頭に戻す
                clientData.MultiBoot.BootDisk = 0;
            }

            // UEFIラベル リスト更新
            partNoList = new List<Int32>();
            // Both lists are rebuilt from scratch, so they hold exactly the UEFI labels or
            // partition numbers in use. These lists are what the add and edit dialogs receive.
            uefiItemList = new List<string>();

            // OSインデックスの昇順で表示するように処理
            for (Int32 index = 0; index < Count; index++)
            {
                // The loop index is the entry's storage position. It becomes the row Tag, which
                // the other handlers use to fetch the entry again.
                BzClientData_MultiBootInfo multiBootData = clientData.MultiBoot.Get_MB_DiskData(index);
                ListViewItem lvi = new ListViewItem();

                lvi.SubItems.Add(multiBootData.OsName);
                lvi.Tag = index;

                // Only one of the two lists is filled, depending on the boot mode.
                if (clientData.MultiBoot.IsUEFIBoot())
                {
                    lvi.SubItems.Add(multiBootData.UEFILabel);
                    // 利用済UEFIラベルのリストにに登録
                    uefiItemList.Add(multiBootData.UEFILabel);
                }
                else
                {
                    lvi.SubItems.Add(multiBootData.PartNo.ToString());
                    // 利用済パーティション番号のリストに登録
                    partNoList.Add(multiBootData.PartNo);
                }

                // ブート種別の状態を表示
                if (defaultDisk == index)
                {
                    // Image index 1 marks the default entry. GetCheckDefaultBootDisk finds the
                    // default by reading this image index back from the rows.
                    lvi.ImageIndex = 1;
                }
                else
                {
                    lvi.ImageIndex = 0;
                }

                // This is an insertion sort. The new row goes before the first existing row with a
                // larger OSIndex, and equal values keep storage order. For example, OSIndex values
                // 2, 1, 3 at storage 0, 1, 2 give rows with Tags 1, 0, 2.
                Int32 i = 0;
                for (; i < listMultiBoot.Items.Count; i++)
                {
                    Int32 num = (Int32)listMultiBoot.Items[i].Tag;
                    BzClientData_MultiBootInfo tmpMultiBootData = clientData.MultiBoot.Get_MB_DiskData(num);
                    if (multiBootData.OSIndex < tmpMultiBootData.OSIndex)
                    {
                        break;
                    }
                }

                listMultiBoot.Items.Insert(i, lvi);
            }

            // マルチブート設定のインデックスを連番で再登録
            for (Int32 i = 0; i < this.listMultiBoot.Items.Count; i++)
            {
                // The Text is the 0-based row number, while OSIndex is set to the 1-based row
                // number. Gaps therefore close: OSIndex 1, 3, 7 become 1, 2, 3. This renumbering
                // is what lets the up and down handlers swap neighbouring values.
                this.listMultiBoot.Items[i].Text = i.ToString();
                Int32 num = (Int32)listMultiBoot.Items[i].Tag;
                BzClientData_MultiBootInfo multiBootData = clientData.MultiBoot.Get_MB_DiskData(num);
                multiBootData.OSIndex = (i + 1);
            }

            // スタートメニューのパラメータを取得
            Int32 OsChgFlg = clientData.MultiBoot.OsChgFlg;

            // The menu settings are only loaded from the data on a full initialisation, so a
            // refresh keeps unsaved edits.
            if (code == 0)
            {
                // OS選択画面の表示の有無
                if (OsChgFlg != 0)
                {
                    // チェック有で表示
                    this.chkStartMenu.Enabled = false;
                    this.chkStartMenu.Checked = true;
                    this.chkStartMenu.Enabled = true;
                }

                // OS選択画面の待ち時間
                Int32 value = clientData.MultiBoot.Wait;
                // A stored wait of 0 would be below the spinner's Minimum of 1, and the
                // NumericUpDown.Value setter rejects that with ArgumentOutOfRangeException.
                if (value == 0)
                {
                    value = (Int32)this.numericWaitTime.Minimum;
                }
                this.numericWaitTime.Value = value;
            }

            // マルチブートの削除されている状態を再現
            if (!this.Enabled)
            {
                // When this whole control is disabled, the list shows as unticked and empty
                // whatever the data holds.
                this.chkMultiBoot.Checked = false;
                this.listMultiBoot.Items.Clear();
            }

            // EnableControl applies the enabled states that depend on both checkboxes and on the
            // row count.
            EnableControl();
        }

        /// <summary>
        /// 各種設定を取得します。
        /// </summary>
        /// <returns>入力チェック後の最終結果</returns>
        public override Boolean GetSettingData()
        {
            // When multi-boot is ticked with fewer than 2 entries, a warning is shown and false is
            // returned before anything is written. For example, 1 entry with the box ticked
            // returns false. The same 1 entry with the box unticked passes this check, and all
            // entries are deleted below.
            NcLogger.Trace(method: MethodBase.GetCurrentMethod());

            // マルチブード情報が2未満はエラーにする
            if (this.clientData.MultiBoot.Get_MB_MBInfoSize() < 2)
            {
                if (this.chkMultiBoot.Checked)
                {
                    String message = NcMessage.GetMessage("BZD-0269");
                    NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0141"), message, MessageBoxIcon.Warning);
                    return false;
                }
            }

            // チェックボックスにチェックされているブート種別を取得
            Int32 defaultDisk = GetCheckDefaultBootDisk();
            // ブート種別を設定
            clientData.MultiBoot.BootDisk = defaultDisk;

            // Unticking multi-boot discards every entry, and the default is then reset to 0.
            if (!this.chkMultiBoot.Checked)
            {
                // マルチブートのデータを全て削除
                this.clientData.MultiBoot.Del_MB_MultiBootDataAll();
                this.clientData.MultiBoot.BootDisk = 0;
            }

            // The wait time is stored only when the menu is shown. Otherwise Minimum is stored and
            // the spinner is reset to match.
            if (this.chkStartMenu.Checked)
            {
                //スタートメニューの表示あり
                this.clientData.MultiBoot.OsChgFlg = 1;
                this.clientData.MultiBoot.Wait = Convert.ToInt32(this.numericWaitTime.Value);
            }
            else
            {
                //スタートメニューの表示なし
                this.clientData.MultiBoot.OsChgFlg = 0;
                this.clientData.MultiBoot.Wait = Convert.ToInt32(this.numericWaitTime.Minimum);
                this.numericWaitTime.Value = this.numericWaitTime.Minimum;
            }

            return true;
        }

        /// <summary>
        /// チェックされているブート種別を取得します。
        /// </summary>
        /// <returns>ブート種別</returns>
        private Int32 GetCheckDefaultBootDisk()
        {
            // The rows are scanned for image index 1, and that row's Tag is returned. When no row
            // is marked, including when the list is empty, the result is 0.
            NcLogger.Trace(method: MethodBase.GetCurrentMethod());

            Int32 bootDisk = 0;
            Int32 Count = this.listMultiBoot.Items.Count;
            for (Int32 i = 0; i < Count; i++)
            {
                ListViewItem lvi = new ListViewItem();
                lvi = this.listMultiBoot.Items[i];
                if (lvi.ImageIndex == 1)
                {
                    bootDisk = (Int32)lvi.Tag;
                    break;
                }
            }

            return bootDisk;
        }

        /// <summary>
        /// btnAdd_Clickイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベントハンドラデータ</param>
        private void btnAdd_Click(Object sender, EventArgs e)
        {
            // An index of -1 is passed for a new entry, together with the labels or partition
            // numbers already in use. clientData is replaced only on OK, but the view is refreshed
            // either way.
            NcLogger.Trace(method: MethodBase.GetCurrentMethod());

            if (clientData.MultiBoot.IsUEFIBoot())
            {
                using (FormSubMBUefiAdd formAdd = new FormSubMBUefiAdd())
                {
                    // IsSilentEditor is passed only to the UEFI dialog. The legacy dialog does not
                    // receive it.
                    formAdd.IsSilentEditor = this.IsSilentEditor;
                    formAdd.SetBzClientData(clientData, -1, uefiItemList);
                    if (formAdd.ShowDialog() == DialogResult.OK)
                    {
                        clientData = formAdd.GetBzClientData();
                    }
                }
            }
            else
            {
                using (FormSubMBAdd formAdd = new FormSubMBAdd())
                {
                    formAdd.SetBzClientData(clientData, -1, partNoList);
                    if (formAdd.ShowDialog() == DialogResult.OK)
                    {
                        clientData = formAdd.GetBzClientData();
                    }
                }
            }

            InitView(1);

            // The last row is selected after the refresh, whether or not the dialog returned OK.
            if (this.listMultiBoot.Items.Count > 0)
            {
                // 登録したデータのフォーカス表示
                Int32 index = this.listMultiBoot.Items.Count - 1;
                this.listMultiBoot.Items[index].Selected = true;
                this.listMultiBoot.Items[index].Focused = true;
                this.listMultiBoot.Focus();
            }
        }

        /// <summary>
        /// btnEdit_Clickイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベントハンドラデータ</param>
        private void btnEdit_Click(Object sender, EventArgs e)
        {
            // When no row has focus, nothing happens. Otherwise the focused row's Tag, its storage
            // index, is passed to the dialog as the entry to edit.
            NcLogger.Trace(method: MethodBase.GetCurrentMethod());

            if (this.listMultiBoot.FocusedItem == null)
            {
                return;
            }

            if (clientData.MultiBoot.IsUEFIBoot())
            {
                using (FormSubMBUefiAdd formMbAdd = new FormSubMBUefiAdd())
                {
                    formMbAdd.IsSilentEditor = this.IsSilentEditor;

                    Int32 index = (Int32)this.listMultiBoot.FocusedItem.Tag;
                    //partNoList UEFIラベル用に読み替え
                    formMbAdd.SetBzClientData(clientData, index, uefiItemList);
                    if (formMbAdd.ShowDialog() == DialogResult.OK)
                    {
                        clientData = formMbAdd.GetBzClientData();
                    }
                }
            }
            else
            {
                using (FormSubMBAdd formMbAdd = new FormSubMBAdd())
                {
                    //フォーカスの位置を記憶
                    Int32 index = (Int32)this.listMultiBoot.FocusedItem.Tag;
                    formMbAdd.SetBzClientData(clientData, index, partNoList );
                    if (formMbAdd.ShowDialog() == DialogResult.OK)
                    {
                        clientData = formMbAdd.GetBzClientData();
                    }
                }
            }

            // 変更時フォーカス(index)を記憶
            Int32 UnselectItemIndex = this.listMultiBoot.FocusedItem.Index;

            // 再表示
            InitView(1);

            // The same display position is reselected after the rebuild.
            if (this.listMultiBoot.Items.Count > 0)
            {
                // 変更したデータのフォーカスを再現
                this.listMultiBoot.Items[UnselectItemIndex].Selected = true;
                this.listMultiBoot.Items[UnselectItemIndex].Focused = true;
                this.listMultiBoot.Focus();
            }
        }

        /// <summary>
        /// btnDel_Clickイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベントハンドラデータ</param>
        private void btnDel_Click(Object sender, EventArgs e)
        {
            // Storage is rebuilt without the deleted entry. The other entries are collected, any
            // OSIndex above the deleted one is decremented, the store is cleared, and the entries
            // are re-added in order, so later storage indices shift down by one. For example, with
            // 4 entries, deleting storage 1 (OSIndex 2) turns OSIndex 3 and 4 into 2 and 3, and
            // storage 2 and 3 become 1 and 2.
            NcLogger.Trace(method: MethodBase.GetCurrentMethod());

            if (this.listMultiBoot.FocusedItem == null)
            {
                return;
            }

            // 削除する項目の情報を取得
            Int32 index = (Int32)this.listMultiBoot.FocusedItem.Tag;
            BzClientData_MultiBootInfo delMultiBootData = clientData.MultiBoot.Get_MB_DiskData(index);

            // マルチブート情報の登録されているデータ数を取得
            Int32 Count = clientData.MultiBoot.Get_MB_MBInfoSize();
            BzClientData_MultiBootInfo multiBootData = null;

            // 連番再登録する用に削除する項目以外のデータを取得していく
            List<BzClientData_MultiBootInfo> list = new List<BzClientData_MultiBootInfo>();
            for (Int32 i = 0; i < Count; i++)
            {
                multiBootData = new BzClientData_MultiBootInfo();
                if (index != i)
                {
                    multiBootData = clientData.MultiBoot.Get_MB_DiskData(i);
                    if (multiBootData.OSIndex > delMultiBootData.OSIndex)
                    {
                        multiBootData.OSIndex--;
                    }
                    list.Add(multiBootData);
                }
            }

            // マルチブート情報をクリア
            clientData.MultiBoot.Del_MB_MultiBootDataAll();

            // 連番でデータ登録
            Count = list.Count;
            for (Int32 i = 0; i < Count; i++)
            {
                clientData.MultiBoot.Add_MB_MultiBootData(list[i]);
            }

            // 削除後、ブート種別を再設定
            Count = clientData.MultiBoot.Get_MB_MBInfoSize();
            // When the default was deleted and entries remain, the default becomes the Tag of the
            // first row other than the deleted one. That row is read from the list before it is refreshed.
            if (index == clientData.MultiBoot.BootDisk && Count != 0)
            {
                if (this.listMultiBoot.Items.Count > 0)
                {
                    Int32 firstRow = ((Int32)this.listMultiBoot.Items[0].Tag == index && this.listMultiBoot.Items.Count > 1) ? 1 : 0;
                    clientData.MultiBoot.BootDisk = (Int32)this.listMultiBoot.Items[firstRow].Tag;
                }
                else
                {
                    clientData.MultiBoot.BootDisk = 0;
                }
            }
            // Entries stored after the deleted one moved down by one, so a default above it moves
            // down too. For example, with rows Tags 0, 2, 1, default 0, and Tag 0 deleted, the
            // step above picks Tag 2. Because 0 < 2, the default becomes 1, which is that entry's
            // new position.
            if (index < clientData.MultiBoot.BootDisk)
            {
                clientData.MultiBoot.BootDisk--;
            }

            // 削除時フォーカス(index)を記憶
            Int32 nDelFocusIndex = this.listMultiBoot.FocusedItem.Index;

            // 再表示
            InitView(1);

            // When the deleted row was the last one, focus is clamped to the new last row. For
            // example, with 3 rows and row 2 deleted, focus goes to row 1.
            if (this.listMultiBoot.Items.Count > 0)
            {
                if (nDelFocusIndex > this.listMultiBoot.Items.Count - 1)
                {
                    nDelFocusIndex = this.listMultiBoot.Items.Count - 1;
                }

                // 削除後のフォーカスを再現
                this.listMultiBoot.Items[nDelFocusIndex].Selected = true;
                this.listMultiBoot.Items[nDelFocusIndex].Focused = true;
                this.listMultiBoot.Focus();
            }
        }

        /// <summary>
        /// ディセーブルでコントロールの状態を設定します。
        /// </summary>
        private void EnableControl()
        {
            // EnableControl acts only while chkMultiBoot is enabled. Unticked, it disables the
            // list, the buttons and the option group, then returns. Ticked, it enables all of
            // them, makes the wait-time controls follow chkStartMenu, and then may disable Add
            // again.
            NcLogger.Trace(method: MethodBase.GetCurrentMethod());

            // チェックボックスのディセーブル確認
            if (this.chkMultiBoot.Enabled)
            {
                // チェックボックスのチェック確認
                if (this.chkMultiBoot.Checked)
                {
                    this.listMultiBoot.Enabled = true;
                    this.grpOption.Enabled = true;
                    this.btnAdd.Enabled = true;
                    this.btnEdit.Enabled = true;
                    this.btnDel.Enabled = true;
                    this.labelDescription.Enabled = true;
                    this.btnUp.Enabled = true;
                    this.btnDown.Enabled = true;
                }
                else
                {
                    this.listMultiBoot.Enabled = false;
                    this.grpOption.Enabled = false;
                    this.btnAdd.Enabled = false;
                    this.btnEdit.Enabled = false;
                    this.btnDel.Enabled = false;
                    this.labelDescription.Enabled = false;
                    this.btnUp.Enabled = false;
                    this.btnDown.Enabled = false;
                    return;
                }

                // スタートメニューのチェックボックスのチェック確認
                if (this.chkStartMenu.Checked)
                {
                    this.labelWaitTime.Enabled = true;
                    this.numericWaitTime.Enabled = true;
                    this.labelSecond.Enabled = true;
                }
                else
                {
                    this.labelWaitTime.Enabled = false;
                    this.numericWaitTime.Enabled = false;
                    this.labelSecond.Enabled = false;
                }

                // 最大４件の場合は追加を使用不可に設定する
                if (this.listMultiBoot.Items.Count >= 4)
                {
                    this.btnAdd.Enabled = false;
                }

                // Outside silent-editor mode, UEFI Add is also disabled once the row count reaches
                // the size of the MultiBoot.UEFIItemList.
                if (clientData.MultiBoot.IsUEFIBoot() && !IsSilentEditor)
                {
                    //ビルトアップ時でUEFIラベルリストの件数以上登録していたら追加不可
                    if (this.listMultiBoot.Items.Count >= clientData.MultiBoot.UEFIItemList.Count)
                    {
                        this.btnAdd.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// chkMultiBoot_CheckedChangedイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベントハンドラデータ</param>
        private void chkMultiBoot_CheckedChanged(Object sender, EventArgs e)
        {
            // This handler reacts only to ticks the user can make. InitView changes Checked while
            // the box is disabled, so those changes skip EnableControl here.
            NcLogger.Trace(method: MethodBase.GetCurrentMethod());

            if (this.chkMultiBoot.Enabled)
            {
                EnableControl();    // コントロールの状態を設定
            }
        }

        /// <summary>
        /// chkStartTime_CheckedChangedイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベントハンドラデータ</param>
        private void chkStartTime_CheckedChanged(Object sender, EventArgs e)
        {
            NcLogger.Trace(method: MethodBase.GetCurrentMethod());

            // As with chkMultiBoot, a change made while the box is disabled does not re-run
            // EnableControl.
            if (this.chkStartMenu.Enabled)
            {
                EnableControl();    // コントロールの状態を設定
            }
        }

        /// <summary>
        /// listMultiBoot_MouseDownイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベントハンドラデータ</param>
        private void listMultiBoot_MouseDown(Object sender, MouseEventArgs e)
        {
            NcLogger.Trace(method: MethodBase.GetCurrentMethod());

            // Only presses with X below 17 pixels, at the left edge of a row, change the default.
            // GetItemAt returns null when no row is under the point.
            if (e.X < 17)
            {
                ListViewItem lvi = this.listMultiBoot.GetItemAt(e.X, e.Y);
                if (lvi == null)
                {
                    return;
                }
                // ブート種別の変更
                clientData.MultiBoot.BootDisk = (Int32)lvi.Tag;
                // The refresh moves image index 1 to the chosen row, and GetCheckDefaultBootDisk
                // later reads it back from there.
                InitView(1);    // 再表示
            }
        }

        /// <summary>
        /// UControlMultiBootList_VisibleChangedイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベントハンドラデータ</param>
        private void UControlSubMBList_VisibleChanged(Object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "UControlMultiBootList_VisibleChanged");

            // Every time the control is shown, it reloads with code 0, so the checkboxes and wait
            // time are taken from the stored data again.
            if (this.Visible)
            {
                // 再表示
                InitView(0);
            }
        }

        /// <summary>
        /// btnUp_Clickイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベントハンドラデータ</param>
        private void btnUp_Click(Object sender, EventArgs e)
        {
            // When nothing is selected or the top row is selected, nothing happens. Otherwise the
            // selected entry's OSIndex is swapped with that of the row above, and InitView
            // re-sorts the rows by OSIndex. For example, with OSIndex 1, 2, 3 and the third row
            // selected, the second and third values swap, and the entry moves to the second row.
            NcLogger.Trace(method: MethodBase.GetCurrentMethod());

            if (this.listMultiBoot.SelectedItems.Count == 0 || this.listMultiBoot.SelectedItems[0].Index == 0)
            {
                return;
            }

            // 常に1つしか選べないので先頭を取る
            ListViewItem selected   = this.listMultiBoot.SelectedItems[0];
            ListViewItem above      = this.listMultiBoot.Items[selected.Index - 1];

            // OSIndexを入れ替え.
            var selectedData = clientData.MultiBoot.Get_MB_DiskData((int)selected.Tag);
            var aboveData = clientData.MultiBoot.Get_MB_DiskData((int)above.Tag);
            var tmp = selectedData.OSIndex;

            selectedData.OSIndex = aboveData.OSIndex;
            aboveData.OSIndex = tmp;

            // The target position is computed before InitView rebuilds Items, because the selected
            // item is detached from the list after the rebuild.
            Int32 saveIndex = selected.Index -1; // 変更時フォーカス(index)を記憶

            InitView(1);    // 再表示

            if (this.listMultiBoot.Items.Count > 0)
            {
                //変更したデータのフォーカスを再現
                this.listMultiBoot.Items[saveIndex].Selected = true;
                this.listMultiBoot.Items[saveIndex].Focused = true;
                this.listMultiBoot.Focus();
            }
        }

        /// <summary>
        /// btnDown_Clickイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベントハンドラデータ</param>
        private void btnDown_Click(Object sender, EventArgs e)
        {
            NcLogger.Trace(method: MethodBase.GetCurrentMethod());

            // This mirrors btnUp_Click. It does nothing when nothing is selected or the bottom row
            // is selected, and otherwise swaps the selected entry's OSIndex with that of the row
            // below, so the refresh moves it down one place.
            if (this.listMultiBoot.SelectedItems.Count == 0 || this.listMultiBoot.SelectedItems[0].Index == this.listMultiBoot.Items.Count - 1)
            {
                return;
            }

            // 常に1つしか選べないので先頭を取る
            ListViewItem selected = this.listMultiBoot.SelectedItems[0];
            ListViewItem below = this.listMultiBoot.Items[selected.Index + 1];

            // OSIndexを入れ替え.
            var selectedData = clientData.MultiBoot.Get_MB_DiskData((int)selected.Tag);
            var belowData = clientData.MultiBoot.Get_MB_DiskData((int)below.Tag);
            var tmp = selectedData.OSIndex;

            selectedData.OSIndex = belowData.OSIndex;
            belowData.OSIndex = tmp;

            // As in btnUp_Click, the target position is saved before the rebuild and reselected
            // afterwards.
            Int32 saveIndex = selected.Index + 1; // 変更時フォーカス(index)を記憶

            InitView(1);    // 再表示

            if (this.listMultiBoot.Items.Count > 0)
            {
                //変更したデータのフォーカスを再現
                this.listMultiBoot.Items[saveIndex].Selected = true;
                this.listMultiBoot.Items[saveIndex].Focused = true;
                this.listMultiBoot.Focus();
            }
        }
        #endregion
    }
}
