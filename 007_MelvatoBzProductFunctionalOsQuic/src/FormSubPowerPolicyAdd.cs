/*
 * Edits one power policy entry in a list held inside a client data object, either adding a new
 * entry or replacing an existing one. The caller passes its data to SetBzClientData, which clones
 * it and pulls out the policy list, and may set SelectIndex to pick an entry to edit. Both must
 * happen before the form loads, because Load runs InitDialog, which reads policyList at
 * selectIndex. On OK, GetSettingData checks the controls and converts them into a policy record,
 * which then goes into the list and is written back into the clone that GetBzClientData returns.
 * Peak-shift end time and battery use are kept in fields, edited through a sub dialog, and only
 * reach the record on a successful OK.
 */
namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;

    using Melvato.BzProduct.Process.Agent.BzConfig;
    using Melvato.Common;
    using Melvato.Gui.Dialog;
    using Melvato.Gui.Part;

    /// <summary>
    /// 電力ポリシー追加／更新ダイアログを定義します。
    /// </summary>
    internal class FormSubPowerPolicyAdd : NgForm {
        #region プロパティ

        /// <summary>
        /// 選択を設定します。
        /// </summary>
        public Int32 SelectIndex { set { this.selectIndex = value; } }

        #endregion

        #region メンバー変数

        /// <summary>
        /// The working copy returned by GetBzClientData. It is replaced by SetBzClientData and gets
        /// the updated policy list when OK succeeds.
        /// </summary>
        private BzClientData clientData;
        /// <summary>
        /// A value of -1 means add mode. Any other value is the index into policyList of the entry
        /// being edited, and that entry is skipped in the duplicate-name and duplicate-time checks.
        /// </summary>
        private Int32 selectIndex;
        /// <summary>
        /// Filled from clientData.Power by SetBzClientData. InitDialog and btnOK_Click both index
        /// into it with selectIndex.
        /// </summary>
        private List<BzClientData_PowerPolicy> policyList;

        #endregion

        #region 参照

        /// <summary>
        /// FormSubPowerPolicyAddクラスのインスタンスを初期化します。
        /// </summary>
        public FormSubPowerPolicyAdd() {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "FormSubPowerPolicyAdd");

            // InitializeComponent must run first, because InitializeData sets SelectedIndex on
            // combo boxes that only exist after it.
            this.InitializeComponent();
            this.InitializeData();
        }

        /// <summary>
        /// FormSubPowerPolicyAddクラスのデストラクタです。
        /// </summary>
        ~FormSubPowerPolicyAdd() {
        }

        #endregion

        #region パブリック メソッド

        /// <summary>
        /// 内部メンバー変数初期化処理
        /// </summary>
        public void InitializeData() {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "InitializeData");

            //画面データ初期化
            this.clientData = new BzClientData();
            this.policyList = new List<BzClientData_PowerPolicy>();
            // These defaults pick the last item of each list, which is "なし": index 15 of the 16
            // monitor and suspend items, and index 13 of the 14 HDD items. Suspend mode starts on
            // its first item.
            this.comboMonitorAC.SelectedIndex = 15;
            this.comboMonitorDC.SelectedIndex = 15;
            this.comboHDDAC.SelectedIndex = 13;
            this.comboHDDDC.SelectedIndex = 13;
            this.comboSuspendMode.SelectedIndex = 0;
            this.comboSuspendAC.SelectedIndex = 15;
            this.comboSuspendDC.SelectedIndex = 15;
            // Add mode is the default, so a caller that never sets SelectIndex gets a new entry
            // appended.
            this.selectIndex = -1;
        }

        /// <summary>
        /// クライアントデータを戻します。
        /// </summary>
        /// <returns>クライアントデータ</returns>
        public BzClientData GetBzClientData() {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetBzClientData");

            // After a successful OK this object holds the written-back list. If SetBzClientData
            // was never called, it is the empty BzClientData made in InitializeData.
            return this.clientData;
        }

        /// <summary>
        /// クラス間データ授受用クラスより画面データへ設定します。
        /// </summary>
        public void SetBzClientData(BzClientData fromData) {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "SetBzClientData");

            //ピークシフトのインストール状態を取得
            this._isInstalledPkSft = (fromData.Power.IsInstalledPS == 1);

            //クラス間データ授受用クラスより画面データへ設定
            this.clientData = (BzClientData) fromData.Clone();

            //設定ポリシー情報を取得
            this.clientData.Power.Get_PW_PPolicy(ref this.policyList);
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// Form Loadイベント
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント引数</param>
        private void FormPowerPolicyDlg_Load(object sender, EventArgs e) {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "FormPowerPolicyDlg_Load");

            // Controls are filled at Load rather than in the constructor, so that data and
            // SelectIndex set after construction are used.
            this.InitDialog();
        }

        /// <summary>
        /// ダイアログ情報を初期化します。
        /// </summary>
        private void InitDialog() {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "InitDialog");

            //設定値をダイアログに表示
            if (this.selectIndex != -1) {
                // In edit mode, selectIndex must be a valid index into policyList. In add mode the
                // defaults from InitializeData stay.
                this.textPolicyName.Text = this.policyList[this.selectIndex].Name;
                // A stored seconds value is turned back into item text. If no item matches, the
                // combo keeps its current selection.
                this.SetSelectComboTime(this.policyList[this.selectIndex].MonitorAC, ref this.comboMonitorAC);
                this.SetSelectComboTime(this.policyList[this.selectIndex].MonitorDC, ref this.comboMonitorDC);
                this.SetSelectComboTime(this.policyList[this.selectIndex].HDDPowAC, ref this.comboHDDAC);
                this.SetSelectComboTime(this.policyList[this.selectIndex].HDDPowDC, ref this.comboHDDDC);
                // Stored mode 1 maps to the first item and 2 to the second, the reverse of the
                // mapping in GetSettingData. Any other value leaves the current selection.
                switch (this.policyList[this.selectIndex].SuspendMode) {
                    case 1:
                        this.comboSuspendMode.SelectedIndex = 0;
                        break;
                    case 2:
                        this.comboSuspendMode.SelectedIndex = 1;
                        break;
                }
                this.SetSelectComboTime(this.policyList[this.selectIndex].SuspendAC, ref this.comboSuspendAC);
                this.SetSelectComboTime(this.policyList[this.selectIndex].SuspendDC, ref this.comboSuspendDC);
                // ApplyTime is stored as an HHMM integer. For example, 930 is padded to "0930",
                // which gives hour 9 and minute 30.
                String pwApplyTime = String.Format("{0:0000}", this.policyList[this.selectIndex].ApplyTime);
                Int32 hour = Int32.Parse(pwApplyTime.Substring(0, 2));
                Int32 min = Int32.Parse(pwApplyTime.Substring(2));
                // The date part is fixed. Only hour and minute are shown by the picker and read
                // back in GetSettingData.
                DateTime setTimeData = new DateTime(2010, 8, 3, hour, min, 0);
                this.dateTimeStart.Value = setTimeData;

                //ピークシフト設定
                if (this.policyList[this.selectIndex].EnablePeakShift == 1) {
                    this.checkBoxPeakShift.Checked = true;
                }
                if (this.policyList[this.selectIndex].EnableBatteryDriven == 1) {
                    this._enableBatteryDriven = true;
                }
                // The details button follows the checkbox state that results, including a clear
                // done by the handler.
                this.btnPeakShift.Enabled = this.checkBoxPeakShift.Checked;
                // The stored end time is kept in a field, so the sub dialog and GetSettingData can
                // use it.
                this._peakShiftEndTime = this.policyList[this.selectIndex].PeakShiftEndTime;
            }
        }

        /// <summary>
        /// ダイアログで設定された値を取得します。
        /// </summary>
        /// <param name="clientData_Power">電力クライアントデータ</param>
        private Int32 GetSettingData(ref BzClientData_PowerPolicy clientData_Power) {
            // Returns 0 on success. On failure it returns -999 after showing a warning or after
            // the user cancels a confirmation. It fills the ref record field by field, so a failed
            // call leaves it partly filled, and btnOK_Click discards it.
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetSettingData");

            //設定ポリシー情報を保存用クラスに取得
            BzDlgFunc Func = new BzDlgFunc();

            //電力ポリシー名・最大電力ポリシー数のチェック
            String wSetPolicyName = this.textPolicyName.Text;
            String errorTitle = NcMessage.GetMessage("BZD-0269");
            // An empty name is rejected before the duplicate check.
            if (String.IsNullOrEmpty(wSetPolicyName)) {
                //電力ポリシー名が入力されていません。
                NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0100"), errorTitle, MessageBoxIcon.Warning);
                this.textPolicyName.Focus();
                return -999;
            }

            //電力ポリシー最大数
            Boolean bole = false;
            // Names are compared with case-sensitive String.Equals. The entry being edited is
            // skipped, so saving an entry with its own unchanged name passes.
            Int32 maxCnt = this.policyList.Count;
            for (Int32 i = 0; i < maxCnt; i++) {
                BzClientData_PowerPolicy policyData = new BzClientData_PowerPolicy();
                String name = this.policyList[i].Name;
                if ((this.selectIndex != i) && wSetPolicyName.Equals(name)) {
                    bole = true;
                    break;
                }
            }
            if (bole) {
                //入力された電力ポリシー名は登録済みです。
                NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0101"), errorTitle, MessageBoxIcon.Warning);
                this.textPolicyName.Focus();
                return -999;
            }
            // The record is only filled after the name has passed both checks.
            clientData_Power.Name = wSetPolicyName;

            UInt32 setTime = 0;

            //モニタの電源を切る
            setTime = this.GetSelectComboTime(this.comboMonitorAC.Text);
            clientData_Power.MonitorAC = setTime;
            setTime = this.GetSelectComboTime(this.comboMonitorDC.Text);
            clientData_Power.MonitorDC = setTime;

            //ハードディスクの電源を切る
            setTime = this.GetSelectComboTime(this.comboHDDAC.Text);
            clientData_Power.HDDPowAC = setTime;
            setTime = this.GetSelectComboTime(this.comboHDDDC.Text);
            clientData_Power.HDDPowDC = setTime;

            //無操作時の省電力モード
            clientData_Power.SuspendMode = (UInt32) this.comboSuspendMode.SelectedIndex;
            Int32 comboSuspendMode = this.comboSuspendMode.SelectedIndex;
            switch (comboSuspendMode) {
                case 0:
                    clientData_Power.SuspendMode = 1;
                    break;
                case 1:
                    clientData_Power.SuspendMode = 2;
                    break;
                default:
                    clientData_Power.SuspendMode = 0;
                    break;
            }

            //省電力モードへの移行
            setTime = this.GetSelectComboTime(this.comboSuspendAC.Text);

            // 移行時間が規定値未満の場合はチェックを行う
            if (setTime < 600 && comboSuspendMode == 1 && setTime != 0) {
                NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0103"), errorTitle, MessageBoxIcon.Warning);
                return -999;
            }
            clientData_Power.SuspendAC = setTime;

            // The battery-side timeout gets the same check as the AC side.
            setTime = this.GetSelectComboTime(this.comboSuspendDC.Text);
            // 移行時間が規定値未満の場合はチェックを行う
            if (setTime < 600 && comboSuspendMode == 1 && setTime != 0) {
                NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0103"), errorTitle, MessageBoxIcon.Warning);
                return -999;
            }
            clientData_Power.SuspendDC = setTime;

            // Shutdown with any timeout set needs confirmation. Cancel, or a None result, aborts
            // without saving.
            if (comboSuspendMode == 1) {
                if (clientData_Power.SuspendAC != 0 || clientData_Power.SuspendDC != 0) {
                    // 【シャットダウン】が選択され、移行時間が設定されている場合、確認メッセージを表示する
                    DialogResult rc;

                    rc = NgMessageBox.Show(NcMessage.GetMessage("BZD-0104"), errorTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    if (rc == DialogResult.Cancel || rc == DialogResult.None) {
                        return -999;
                    }
                }
            }

            //適用時刻
            UInt32 hhmm;
            // The picker time is encoded as hour*100+min, so 09:30 becomes 930. This matches the
            // parsing in InitDialog.
            Int32 hour = this.dateTimeStart.Value.Hour;
            UInt32 min = (UInt32) this.dateTimeStart.Value.Minute;
            hhmm = (UInt32) ((hour * 100) + min);

            // bole is still false at this point, because a true value returned earlier. As with
            // names, the entry being edited is excluded from the start-time duplicate check.
            for (Int32 i = 0; i < maxCnt; i++) {
                BzClientData_PowerPolicy policyData = new BzClientData_PowerPolicy();
                UInt32 applyTime = this.policyList[i].ApplyTime;
                if ((this.selectIndex != i) && hhmm == applyTime) {
                    bole = true;
                    break;
                }
            }
            if (bole) {
                //入力された適用開始時刻は登録済みです。
                NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0102"), errorTitle, MessageBoxIcon.Warning);
                this.dateTimeStart.Focus();
                return -999;
            }
            clientData_Power.ApplyTime = hhmm;

            //ピークシフト
            clientData_Power.EnablePeakShift = (UInt32) (this.checkBoxPeakShift.Checked ? 1 : 0);
            clientData_Power.EnableBatteryDriven = (UInt32) (this._enableBatteryDriven ? 1 : 0);
            clientData_Power.PeakShiftEndTime = this._peakShiftEndTime;

            return 0;
        }

        /// <summary>
        /// モニタの電源を切る・ハードディスクの電源を切る・バッテリ使用→接続移行設定・省電力への移行の選択時間の設定値を取得します。
        /// </summary>
        /// <param name="timeData">現在設定時間</param>
        /// <returns>時間（秒単位）</returns>
        private UInt32 GetSelectComboTime(String timeData) {
            // Converts item text to seconds. Text containing the "なし" message gives 0, text with
            // the minute suffix gives N*60, and any other text has the hour suffix stripped and
            // gives N*3600. For example, "45分" gives 2700 and "2時間" gives 7200. Whatever is left
            // after stripping must parse as a number, or UInt32.Parse throws.
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetSelectComboTime");

            UInt32 setTime = 0;
            if (timeData.IndexOf(NcMessage.GetMessage("BZD-0096")) == -1) {
                //表示データ中に「なし」がない場合
                if (timeData.IndexOf(NcMessage.GetMessage("BZD-0092")) != -1) {
                    //表示データ中に「分」がある場合
                    timeData = timeData.Replace(NcMessage.GetMessage("BZD-0092"), "");
                    setTime = UInt32.Parse(timeData) * 60;
                } else {
                    //表示データ中に「分」がない場合
                    //表示データ中に「時間」がある場合
                    timeData = timeData.Replace(NcMessage.GetMessage("BZD-0093"), "");
                    setTime = (UInt32) (UInt32.Parse(timeData) * 60 * 60);
                }
            }
            return setTime;
        }

        /// <summary>
        /// 設定値を戻します。
        /// </summary>
        /// <param name="setTime">設定値</param>
        /// <param name="comboTime">選択時間コンボボックス</param>
        private void SetSelectComboTime(UInt32 setTime, ref NgComboBox comboTime) {
            // Does the reverse of GetSelectComboTime. 0 becomes the "なし" text, under 3600 seconds
            // becomes minutes (300 gives "5分"), and the rest becomes whole hours by integer
            // division (5400 gives 90 minutes, then "1時間").
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "SelectComboTime");

            StringBuilder softwareName = new StringBuilder();
            if (setTime == 0) {
                softwareName.Append(NcMessage.GetMessage("BZD-0096"));
            } else {
                UInt32 wTime = 0;
                wTime = setTime / 60;
                if (wTime < 60) {
                    //Min
                    softwareName.Append(wTime);
                    softwareName.Append(NcMessage.GetMessage("BZD-0092"));
                } else {
                    //Hour
                    softwareName.Append(wTime / 60);
                    softwareName.Append(NcMessage.GetMessage("BZD-0093"));
                }
            }
            // An exact text match is needed. A value with no item, such as 240 giving "4分", leaves
            // the combo unchanged.
            Int32 searchIndex = comboTime.Items.IndexOf(softwareName.ToString());
            if (searchIndex != -1) {
                comboTime.SelectedIndex = searchIndex;
            }
        }

        /// <summary>
        /// btnCancel_Clickイベント
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント引数</param>
        private void btnCancel_Click(object sender, EventArgs e) {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "btnCancel_Click");

            // btnCancel also has DialogResult.Cancel set, and the form uses it as its
            // CancelButton.
            this.Close();
        }

        /// <summary>
        /// btnOK_Clickイベント
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント引数</param>
        private void btnOK_Click(object sender, EventArgs e) {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "btnOK_Click");

            this.btnOK.Focus();

            //情報取得処理
            BzClientData_PowerPolicy wPolicyData = new BzClientData_PowerPolicy();
            // On failure the dialog stays open, and neither the list nor clientData changes.
            Int32 pRtn = this.GetSettingData(ref wPolicyData);
            if (pRtn != 0) {
                return;
            }

            // Add mode appends the new record to the end of the list. Either branch then writes
            // the whole list back into clientData.Power, and setting DialogResult to OK lets the
            // caller read GetBzClientData.
            if (this.selectIndex == -1) {
                this.policyList.Add(wPolicyData);

                // 書き戻し
                this.clientData.Power.Set_PW_PPolicy(this.policyList);
            } else {
                // 登録された値を更新する.
                // 更新された値が選択位置に入り、更新される前の値を削除する.
                this.policyList.Insert(this.selectIndex, wPolicyData);
                // Replaces the entry in place. For example, with [A,B,C] and selectIndex 1, the
                // insert gives [A,X,B,C] and removing index 2 gives [A,X,C].
                this.policyList.RemoveAt(this.selectIndex + 1);

                // 書き戻し
                this.clientData.Power.Set_PW_PPolicy(this.policyList);
            }

            // ダイアログを閉じる
            this.DialogResult = DialogResult.OK;
        }
        #endregion

        #region IDispose

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(Boolean disposing) {
            // The container is only disposed on an explicit Dispose, not from the finalizer path.
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region コンポーネント

        /// <summary>
        /// フォーム上のコンポーネントを初期化します。
        /// </summary>
        private void InitializeComponent() {
            this.labelPolicyName = new NgLabel();
            this.textPolicyName = new NgTextBox();
            this.grpPower = new NgGroupBox();
            this.btnPeakShift = new NgButton();
            this.checkBoxPeakShift = new NgCheckBox();
            this.comboSuspendDC = new NgComboBox();
            this.comboSuspendAC = new NgComboBox();
            this.labelSuspend = new NgLabel();
            this.comboSuspendMode = new NgComboBox();
            this.labelSuspendMode = new NgLabel();
            this.comboHDDDC = new NgComboBox();
            this.comboHDDAC = new NgComboBox();
            this.labelHDD = new NgLabel();
            this.comboMonitorDC = new NgComboBox();
            this.comboMonitorAC = new NgComboBox();
            this.labelMonitor = new NgLabel();
            this.labelDC = new NgLabel();
            this.labelAC = new NgLabel();
            this.dateTimeStart = new NgDateTimePicker();
            this.labelStartTime = new NgLabel();
            this.btnOK = new NgButton();
            this.btnCancel = new NgButton();
            this.grpPower.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPolicyName
            // 
            this.labelPolicyName.AutoSize = true;
            this.labelPolicyName.Location = new System.Drawing.Point(8, 11);
            this.labelPolicyName.Name = "labelPolicyName";
            this.labelPolicyName.Size = new System.Drawing.Size(93, 12);
            this.labelPolicyName.TabIndex = 0;
            this.labelPolicyName.Text = "電力ポリシー名(&P)";
            // 
            // textPolicyName
            // 
            this.textPolicyName.Location = new System.Drawing.Point(120, 8);
            this.textPolicyName.MaxLength = 64;
            this.textPolicyName.Name = "textPolicyName";
            this.textPolicyName.Size = new System.Drawing.Size(312, 19);
            this.textPolicyName.TabIndex = 1;
            // 
            // grpPower
            // 
            this.grpPower.Controls.Add(this.btnPeakShift);
            this.grpPower.Controls.Add(this.checkBoxPeakShift);
            this.grpPower.Controls.Add(this.comboSuspendDC);
            this.grpPower.Controls.Add(this.comboSuspendAC);
            this.grpPower.Controls.Add(this.labelSuspend);
            this.grpPower.Controls.Add(this.comboSuspendMode);
            this.grpPower.Controls.Add(this.labelSuspendMode);
            this.grpPower.Controls.Add(this.comboHDDDC);
            this.grpPower.Controls.Add(this.comboHDDAC);
            this.grpPower.Controls.Add(this.labelHDD);
            this.grpPower.Controls.Add(this.comboMonitorDC);
            this.grpPower.Controls.Add(this.comboMonitorAC);
            this.grpPower.Controls.Add(this.labelMonitor);
            this.grpPower.Controls.Add(this.labelDC);
            this.grpPower.Controls.Add(this.labelAC);
            this.grpPower.Controls.Add(this.dateTimeStart);
            this.grpPower.Controls.Add(this.labelStartTime);
            this.grpPower.Location = new System.Drawing.Point(8, 40);
            this.grpPower.Name = "grpPower";
            this.grpPower.Size = new System.Drawing.Size(424, 228);
            this.grpPower.TabIndex = 2;
            this.grpPower.TabStop = false;
            this.grpPower.Text = "電力設定";
            // 
            // btnPeakShift
            // 
            this.btnPeakShift.Enabled = false;
            this.btnPeakShift.Location = new System.Drawing.Point(322, 199);
            this.btnPeakShift.Name = "btnPeakShift";
            this.btnPeakShift.Size = new System.Drawing.Size(92, 23);
            this.btnPeakShift.TabIndex = 16;
            this.btnPeakShift.Text = "詳細設定(&S)...";
            this.btnPeakShift.UseVisualStyleBackColor = true;
            this.btnPeakShift.Click += new System.EventHandler(this.btnPeakShift_Click);
            // 
            // checkBoxPeakShift
            // 
            this.checkBoxPeakShift.AutoSize = true;
            this.checkBoxPeakShift.Location = new System.Drawing.Point(18, 206);
            this.checkBoxPeakShift.Name = "checkBoxPeakShift";
            this.checkBoxPeakShift.Size = new System.Drawing.Size(177, 16);
            this.checkBoxPeakShift.TabIndex = 15;
            this.checkBoxPeakShift.Text = "ピークシフト機能を有効にする(&E)";
            this.checkBoxPeakShift.UseVisualStyleBackColor = true;
            this.checkBoxPeakShift.CheckedChanged += new System.EventHandler(this.checkBoxPeakShift_CheckedChanged);
            // 
            // comboSuspendDC
            // 
            this.comboSuspendDC.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboSuspendDC.FormattingEnabled = true;
            this.comboSuspendDC.Items.AddRange(new object[] {
            "1分",
            "2分",
            "3分",
            "5分",
            "10分",
            "15分",
            "20分",
            "25分",
            "30分",
            "45分",
            "1時間",
            "2時間",
            "3時間",
            "4時間",
            "5時間",
            "なし"});
            this.comboSuspendDC.Location = new System.Drawing.Point(304, 168);
            this.comboSuspendDC.Name = "comboSuspendDC";
            this.comboSuspendDC.Size = new System.Drawing.Size(110, 20);
            this.comboSuspendDC.TabIndex = 14;
            // 
            // comboSuspendAC
            // 
            this.comboSuspendAC.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboSuspendAC.FormattingEnabled = true;
            this.comboSuspendAC.Items.AddRange(new object[] {
            "1分",
            "2分",
            "3分",
            "5分",
            "10分",
            "15分",
            "20分",
            "25分",
            "30分",
            "45分",
            "1時間",
            "2時間",
            "3時間",
            "4時間",
            "5時間",
            "なし"});
            this.comboSuspendAC.Location = new System.Drawing.Point(184, 168);
            this.comboSuspendAC.Name = "comboSuspendAC";
            this.comboSuspendAC.Size = new System.Drawing.Size(110, 20);
            this.comboSuspendAC.TabIndex = 13;
            // 
            // labelSuspend
            // 
            this.labelSuspend.AutoSize = true;
            this.labelSuspend.Location = new System.Drawing.Point(16, 172);
            this.labelSuspend.Name = "labelSuspend";
            this.labelSuspend.Size = new System.Drawing.Size(129, 12);
            this.labelSuspend.TabIndex = 12;
            this.labelSuspend.Text = "省電力モードへの移行(&N)";
            // 
            // comboSuspendMode
            // 
            this.comboSuspendMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboSuspendMode.FormattingEnabled = true;
            this.comboSuspendMode.Items.AddRange(new object[] {
            "スタンバイ",
            "シャットダウン"});
            this.comboSuspendMode.Location = new System.Drawing.Point(184, 136);
            this.comboSuspendMode.Name = "comboSuspendMode";
            this.comboSuspendMode.Size = new System.Drawing.Size(230, 20);
            this.comboSuspendMode.TabIndex = 11;
            // 
            // labelSuspendMode
            // 
            this.labelSuspendMode.AutoSize = true;
            this.labelSuspendMode.Location = new System.Drawing.Point(16, 140);
            this.labelSuspendMode.Name = "labelSuspendMode";
            this.labelSuspendMode.Size = new System.Drawing.Size(142, 12);
            this.labelSuspendMode.TabIndex = 10;
            this.labelSuspendMode.Text = "無操作時の省電力モード(&T)";
            // 
            // comboHDDDC
            // 
            this.comboHDDDC.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboHDDDC.FormattingEnabled = true;
            this.comboHDDDC.Items.AddRange(new object[] {
            "3分",
            "5分",
            "10分",
            "15分",
            "20分",
            "25分",
            "30分",
            "45分",
            "1時間",
            "2時間",
            "3時間",
            "4時間",
            "5時間",
            "なし"});
            this.comboHDDDC.Location = new System.Drawing.Point(304, 104);
            this.comboHDDDC.Name = "comboHDDDC";
            this.comboHDDDC.Size = new System.Drawing.Size(110, 20);
            this.comboHDDDC.TabIndex = 9;
            // 
            // comboHDDAC
            // 
            this.comboHDDAC.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboHDDAC.FormattingEnabled = true;
            this.comboHDDAC.Items.AddRange(new object[] {
            "3分",
            "5分",
            "10分",
            "15分",
            "20分",
            "25分",
            "30分",
            "45分",
            "1時間",
            "2時間",
            "3時間",
            "4時間",
            "5時間",
            "なし"});
            this.comboHDDAC.Location = new System.Drawing.Point(184, 104);
            this.comboHDDAC.Name = "comboHDDAC";
            this.comboHDDAC.Size = new System.Drawing.Size(110, 20);
            this.comboHDDAC.TabIndex = 8;
            // 
            // labelHDD
            // 
            this.labelHDD.AutoSize = true;
            this.labelHDD.Location = new System.Drawing.Point(16, 108);
            this.labelHDD.Name = "labelHDD";
            this.labelHDD.Size = new System.Drawing.Size(143, 12);
            this.labelHDD.TabIndex = 7;
            this.labelHDD.Text = "ハードディスクの電源を切る(&I)";
            // 
            // comboMonitorDC
            // 
            this.comboMonitorDC.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboMonitorDC.FormattingEnabled = true;
            this.comboMonitorDC.Items.AddRange(new object[] {
            "1分",
            "2分",
            "3分",
            "5分",
            "10分",
            "15分",
            "20分",
            "25分",
            "30分",
            "45分",
            "1時間",
            "2時間",
            "3時間",
            "4時間",
            "5時間",
            "なし"});
            this.comboMonitorDC.Location = new System.Drawing.Point(304, 72);
            this.comboMonitorDC.Name = "comboMonitorDC";
            this.comboMonitorDC.Size = new System.Drawing.Size(110, 20);
            this.comboMonitorDC.TabIndex = 6;
            // 
            // comboMonitorAC
            // 
            this.comboMonitorAC.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboMonitorAC.FormattingEnabled = true;
            this.comboMonitorAC.Items.AddRange(new object[] {
            "1分",
            "2分",
            "3分",
            "5分",
            "10分",
            "15分",
            "20分",
            "25分",
            "30分",
            "45分",
            "1時間",
            "2時間",
            "3時間",
            "4時間",
            "5時間",
            "なし"});
            this.comboMonitorAC.Location = new System.Drawing.Point(184, 72);
            this.comboMonitorAC.Name = "comboMonitorAC";
            this.comboMonitorAC.Size = new System.Drawing.Size(110, 20);
            this.comboMonitorAC.TabIndex = 5;
            // 
            // labelMonitor
            // 
            this.labelMonitor.AutoSize = true;
            this.labelMonitor.Location = new System.Drawing.Point(16, 76);
            this.labelMonitor.Name = "labelMonitor";
            this.labelMonitor.Size = new System.Drawing.Size(112, 12);
            this.labelMonitor.TabIndex = 4;
            this.labelMonitor.Text = "モニタの電源を切る(&M)";
            // 
            // labelDC
            // 
            this.labelDC.AutoSize = true;
            this.labelDC.Location = new System.Drawing.Point(304, 48);
            this.labelDC.Name = "labelDC";
            this.labelDC.Size = new System.Drawing.Size(81, 12);
            this.labelDC.TabIndex = 3;
            this.labelDC.Text = "バッテリーを使用";
            // 
            // labelAC
            // 
            this.labelAC.AutoSize = true;
            this.labelAC.Location = new System.Drawing.Point(184, 48);
            this.labelAC.Name = "labelAC";
            this.labelAC.Size = new System.Drawing.Size(62, 12);
            this.labelAC.TabIndex = 2;
            this.labelAC.Text = "電源に接続";
            // 
            // dateTimeStart
            // 
            this.dateTimeStart.CustomFormat = "HH:mm";
            this.dateTimeStart.Format = DateTimePickerFormat.Custom;
            this.dateTimeStart.Location = new System.Drawing.Point(184, 21);
            this.dateTimeStart.MinDate = new DateTime(2010, 5, 27, 0, 0, 0, 0);
            this.dateTimeStart.Name = "dateTimeStart";
            this.dateTimeStart.ShowUpDown = true;
            this.dateTimeStart.Size = new System.Drawing.Size(112, 19);
            this.dateTimeStart.TabIndex = 1;
            this.dateTimeStart.Value = new DateTime(2010, 8, 3, 0, 0, 0, 0);
            // 
            // labelStartTime
            // 
            this.labelStartTime.AutoSize = true;
            this.labelStartTime.Location = new System.Drawing.Point(16, 24);
            this.labelStartTime.Name = "labelStartTime";
            this.labelStartTime.Size = new System.Drawing.Size(92, 12);
            this.labelStartTime.TabIndex = 0;
            this.labelStartTime.Text = "適用開始時刻(&Y)";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(282, 274);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(72, 24);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(360, 274);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 24);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FormSubPowerPolicyAdd
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(442, 305);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpPower);
            this.Controls.Add(this.textPolicyName);
            this.Controls.Add(this.labelPolicyName);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSubPowerPolicyAdd";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "電力設定";
            this.Load += this.FormPowerPolicyDlg_Load;
            this.grpPower.ResumeLayout(false);
            this.grpPower.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private IContainer components;
        private NgLabel labelPolicyName;
        private NgTextBox textPolicyName;
        private NgGroupBox grpPower;
        private NgLabel labelStartTime;
        private NgComboBox comboSuspendDC;
        private NgComboBox comboSuspendAC;
        private NgLabel labelSuspend;
        private NgComboBox comboSuspendMode;
        private NgLabel labelSuspendMode;
        private NgComboBox comboHDDDC;
        private NgComboBox comboHDDAC;
        private NgLabel labelHDD;
        private NgComboBox comboMonitorDC;
        private NgComboBox comboMonitorAC;
        private NgLabel labelMonitor;
        private NgLabel labelDC;
        private NgLabel labelAC;
        private NgDateTimePicker dateTimeStart;
        private NgButton btnOK;
        private NgButton btnCancel;
        private NgButton btnPeakShift;
        private NgCheckBox checkBoxPeakShift;

        /// <summary>
        /// Set in SetBzClientData from IsInstalledPS == 1. It stays false in add-only use where
        /// SetBzClientData is not called, so the checkbox cannot be turned on.
        /// </summary>
        private Boolean _isInstalledPkSft;
        /// <summary>
        /// Loaded from the selected entry in InitDialog, replaced by the sub dialog on a non-cancel
        /// result, and written out by GetSettingData.
        /// </summary>
        private Boolean _enableBatteryDriven;
        /// <summary>
        /// Stays 0 in add mode until the sub dialog returns a value.
        /// </summary>
        private UInt32 _peakShiftEndTime;

        #region ピークシフト

        /// <summary>
        /// 「詳細設定」ボタン押下時処理です。
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント引数</param>
        private void btnPeakShift_Click(object sender, EventArgs e) {
            this.btnPeakShift.Focus();
            // The sub dialog starts from the current start time, end time and battery flag.
            FormPeakShiftSetting wForm = new FormPeakShiftSetting(this.dateTimeStart.Value, this._peakShiftEndTime, this._enableBatteryDriven);
            // Cancel keeps the previous values.
            if (wForm.ShowDialog() == DialogResult.Cancel) {
                return;
            }

            // 終了時刻、バッテリー利用有無を退避
            this._enableBatteryDriven = wForm._enableBatteryDriven;
            this._peakShiftEndTime = wForm._endTime;
        }

        /// <summary>
        /// チェックボックスのチェック状態に応じて、詳細設定ボタンを活性化します。
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント引数</param>
        private void checkBoxPeakShift_CheckedChanged(Object sender, EventArgs e) {
            // The error is only shown when the box becomes checked. Unchecking is always allowed.
            if (this._isInstalledPkSft == false && this.checkBoxPeakShift.Checked == true) {
                //ピークシフトが未インストールの場合、チェック操作時にエラーを表示しチェックを外す
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("RUA-0252")
                    , NcMessage.GetMessage("BZD-0269"));
                // Clearing the box here keeps the saved EnablePeakShift at 0 when peak shift is
                // not installed.
                this.checkBoxPeakShift.Checked = false;
                this.btnPeakShift.Enabled = false;
                return;
            }
            // In every other case, the details button is enabled exactly while the box is checked.
            this.btnPeakShift.Enabled = this.checkBoxPeakShift.Checked;
        }
        #endregion
        #endregion
    }
}
