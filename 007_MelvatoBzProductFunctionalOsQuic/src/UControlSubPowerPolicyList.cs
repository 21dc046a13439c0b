/*
 * Shows the power policies held in the inherited clientData as rows of a list view, and lets the
 * user add, edit and delete them and switch the whole feature on or off. InitView rebuilds every
 * row from a fresh Get_PW_PPolicy copy. It runs when the control loads, each time it becomes
 * visible, and after each add, edit or delete. Add and edit hand clientData to
 * FormSubPowerPolicyAdd and take back the dialog's object on OK, while delete writes the shortened
 * list straight back with Set_PW_PPolicy. GetSettingData checks the checkbox against the stored
 * list and writes the use flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    internal class UControlSubPowerPolicyList : UControlBase
    {
        /// <summary>省電力の動作モードを文字列で返すための列挙型</summary>
        private enum GETPS_MODE
        {
            enable,     //機能の有効
            mode,       //動作モード
            endTime,    //ピークシフトの終了時刻
        }

        #region フィールド

        /// <summary>
        /// Attached to listPowerPolicy in InitializeData; the add, edit and column-click handlers
        /// reconfigure it before each Sort call.
        /// </summary>
        private ListViewItemSorter listSorter;

        /// <summary>電力ポリシー作成権</summary>
        private bool powerPolicyEnableFlg;
        #endregion

        #region プロパティ

        /// <summary>
        /// プロパティ処理
        /// </summary>
        public bool PowerPolicyEnableFlg
        {
            set
            {
                // Read only inside InitView, so a change shows the next time the list is rebuilt.
                // The constructor's InitializeData resets it to true, so a caller must set it
                // after construction.
                powerPolicyEnableFlg = value;
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// InitializeComponent must come first, because InitializeData attaches the sorter to
        /// listPowerPolicy, which InitializeComponent creates.
        /// </summary>
        public UControlSubPowerPolicyList()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "UControlSubPowerPolicyList");
            InitializeComponent();
            InitializeData();
        }

        #endregion

        #region 各種データ初期処理

        /// <summary>
        /// 各種データの初期化を行います。
        /// </summary>
        protected override void InitializeData()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "InitializeData");
            //基底クラスのデータ初期化メソッドを呼出す
            base.InitializeData();

            listSorter = new ListViewItemSorter();
            listPowerPolicy.ListViewItemSorter = listSorter;

            // By default the add, edit and delete buttons are kept; InitView removes them only
            // when this is false.
            powerPolicyEnableFlg = true;
        }

        #endregion

        #region デストラクタ

        ~UControlSubPowerPolicyList()
        {
        }
        #endregion

        #region 制御部

        /// <summary>
        /// ユーザーコントロールのロードが完了した際の処理を行います。
        /// </summary>
        ///
        ///<param name="sender"></param>
        ///<param name="e"></param>
        private void UControlPowerPolicyList_Load(object sender, EventArgs e)
        {
            // The list is filled here rather than in the constructor, so clientData set after
            // construction is what gets shown.
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "UControlPowerPolicyList_Load");
            //画面を初期化する
            InitView();
        }

        /// <summary>
        /// BzClientData情報を元に画面初期化を行います
        /// </summary>
        private void InitView()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "InitView");
            List<BzClientData_PowerPolicy> allData = new List<BzClientData_PowerPolicy>();
            // Get_PW_PPolicy fills the local list through ref; rows are built from this copy, not
            // read back from the list view.
            clientData.Power.Get_PW_PPolicy(ref allData);

            // Cleared first so repeated calls rebuild the rows instead of appending duplicates.
            this.listPowerPolicy.Items.Clear();
            // Any non-zero flag checks the box. CheckedChanged, and so EnableControl, fires only
            // when this actually changes the checked state.
            if (clientData.Power.UsePowerPolicy == 0)
            {
                chkPowerPolicy.Checked = false;
            }
            else
            {
                chkPowerPolicy.Checked = true;
            }
            BzClientData_PowerPolicy policy;
            string str = string.Empty;
            int count = allData.Count;
            for (int i = 0; i < count; i++)
            {
                policy = new BzClientData_PowerPolicy();
                policy = allData[i];               
                //コントロールを追加
                ListViewItem tempItem = new ListViewItem();
                tempItem.Text = policy.Name;
                // Pads to four digits and puts a colon after the first two, e.g. 930 becomes
                // "0930" and then "09:30".
                string tempStr = string.Format("{0:0000}", policy.ApplyTime);
                tempStr = tempStr.Insert(2, ":");
                tempItem.SubItems.Add(tempStr);
                // The cells after the name follow the designer's column order, so adding or moving
                // a column means changing both places.
                str = TransTimeString(policy.MonitorAC);
                //モニタ(AC)用
                tempItem.SubItems.Add(str);
                str = TransTimeString(policy.MonitorDC);
                //モニタ(DC)用
                tempItem.SubItems.Add(str);
                str = TransTimeString(policy.HDDPowAC);
                //HDD(AC)用
                tempItem.SubItems.Add(str);
                str = TransTimeString(policy.HDDPowDC);
                //HDD(DC)用
                tempItem.SubItems.Add(str);
                str = TransSuspendModeString(policy.SuspendMode);
                tempItem.SubItems.Add(str);
                str = TransTimeString(policy.SuspendAC);
                //省電力(電源)
                tempItem.SubItems.Add(str);
                str = TransTimeString(policy.SuspendDC);
                //省電力(バッテリー)
                tempItem.SubItems.Add(str);
                //ピークシフト機能
                tempItem.SubItems.Add(this.GetEnablePSString(policy, GETPS_MODE.enable));
                //ピークシフト動作モード
                tempItem.SubItems.Add(this.GetEnablePSString(policy, GETPS_MODE.mode));
                //ピークシフト終了時刻
                tempItem.SubItems.Add(this.GetEnablePSString(policy, GETPS_MODE.endTime));

                // Rows are added in stored-list order; any sort applied later reorders them on
                // screen only.
                listPowerPolicy.Items.Add(tempItem);
            }

            // Without the right to create policies, the checkbox is locked and the three buttons
            // are disposed, not just disabled. The list stays enabled only when it has rows to
            // look at.
            if (!powerPolicyEnableFlg)
            {
                chkPowerPolicy.Enabled = false;
                this.btnAdd.Dispose();
                this.btnDel.Dispose();
                this.btnEdit.Dispose();
                if (count > 0)
                {
                    listPowerPolicy.Enabled = true;
                }
                else
                {
                    listPowerPolicy.Enabled = false;
                }
            }
        }

        /// <summary>
        /// btnAdd_Clickのイベント処理を行います。
        /// </summary>
        ///
        ///<param name="sender"></param>
        ///<param name="e"></param>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "btnAdd_Click");
            string strSysPolicyOver = NcMessage.GetMessage("BZD-0269");

            //[実行結果]
            string strExecResult = NcMessage.GetMessage("BZD-0090");

            List<BzClientData_PowerPolicy> allData = new List<BzClientData_PowerPolicy>();
            clientData.Power.Get_PW_PPolicy(ref allData);

            // The dialog opens only while the list shows fewer than 9 rows; at 9 or more a warning
            // appears instead.
            if (this.listPowerPolicy.Items.Count < 9)
            {
                FormSubPowerPolicyAdd addForm = new FormSubPowerPolicyAdd();
                
                // The dialog works on the passed data; on OK the returned object replaces
                // clientData, and on cancel clientData is left as it was.
                addForm.SetBzClientData(clientData);
                if (addForm.ShowDialog() == DialogResult.OK)
                {
                    clientData = addForm.GetBzClientData();
                    clientData.Power.Get_PW_PPolicy(ref allData);
                    // Adding a policy switches the feature on, so the following InitView checks
                    // the box.
                    if(clientData.Power.UsePowerPolicy == 0)
                    {
                        clientData.Power.UsePowerPolicy = 1;
                    }
                    // After the rebuild the last row, in stored-list order, is selected and
                    // focused before the sort is applied.
                    InitView();
                    int index = listPowerPolicy.Items.Count - 1;
                    listPowerPolicy.Items[index].Selected = true;
                    listPowerPolicy.Items[index].Focused = true;
                }
                // Focus and dialog disposal run whether the dialog returned OK or not.
                listPowerPolicy.Focus();
                addForm.Dispose();
                // Listビューソート(カラム変更FLG作成)
                listSorter.SetColums03(1, listPowerPolicy);
                listPowerPolicy.Sort();
            }
            else
            {
                NgMessageBox.ShowMessage(strExecResult, strSysPolicyOver, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// btnEdit_Clickのイベント処理を行います。
        /// </summary>
        ///
        ///<param name="sender"></param>
        ///<param name="e"></param>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "btnEdit_Click");
            // With no focused row there is nothing to edit, so no dialog opens.
            if (this.listPowerPolicy.FocusedItem == null)
            {
                return;
            }

            List<BzClientData_PowerPolicy> allData = new List<BzClientData_PowerPolicy>();
            clientData.Power.Get_PW_PPolicy(ref allData);
            FormSubPowerPolicyAdd editForm = new FormSubPowerPolicyAdd();
            int itemIndex = this.listPowerPolicy.FocusedItem.Index;
            // The row's name text is the only link back to the stored policy.
            string str = listPowerPolicy.Items[itemIndex].Text;

            List<BzClientData_PowerPolicy> policyList = new List<BzClientData_PowerPolicy>();
            clientData.Power.Get_PW_PPolicy(ref policyList);
            int policyCount = policyList.Count;
            int i = 0;
            // Takes the first stored policy whose name matches; if none matches, i ends equal to
            // policyCount.
            for (; i < policyCount; i++)
            {
                if (policyList[i].Name.Equals(str))
                {
                    break;
                }
            }

            // SelectIndex tells the dialog which stored entry to edit.
            editForm.SelectIndex = i;
            editForm.SetBzClientData(clientData);
            if (editForm.ShowDialog() == DialogResult.OK)
            {
                clientData = editForm.GetBzClientData();
                clientData.Power.Get_PW_PPolicy(ref allData);

                // As with add, a confirmed edit switches the feature on if it was off.
                if(clientData.Power.UsePowerPolicy == 0)
                {
                    clientData.Power.UsePowerPolicy = 1;
                }
                InitView();
            }
            editForm.Dispose();

            // Reselects by the index focused before the dialog opened, whether or not OK was
            // pressed; InitView has rebuilt the rows in stored order in between.
            listPowerPolicy.Focus();
            listPowerPolicy.Items[itemIndex].Selected = true;
            listPowerPolicy.Items[itemIndex].Focused = true;
            // Listビューソート(カラム変更FLG作成)
            listSorter.SetColums03(1, listPowerPolicy);
            listPowerPolicy.Sort();
        }

        /// <summary>
        /// 時間情報を所定の文字列に変換し、画面に表示できる状態にする
        /// </summary>
        ///
        ///<param name="setTime">変換したい時間</param>
        ///<returns>変換した文字列</returns>
        private string TransTimeString(uint setTime)
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "TransTimeString");
            StringBuilder tempStrB = new StringBuilder();
            // Zero shows the same BZD-0096 text that TransSuspendModeString uses for an unset
            // mode.
            if (setTime == 0)
            {
                tempStrB.Append(NcMessage.GetMessage("BZD-0096"));
            }
            else
            {
                uint time = 0;
                // Divides by 60 once, and under 60 shows that value with BZD-0092. Otherwise it
                // divides by 60 again with BZD-0093, dropping remainders. For example, 300 gives
                // "5" plus BZD-0092, 5400 gives 90 and then "1" plus BZD-0093, and 59 gives "0"
                // plus BZD-0092.
                time = setTime / 60;
                if (time < 60)
                {
                    tempStrB.Append(time);
                    tempStrB.Append(NcMessage.GetMessage("BZD-0092"));
                }
                else
                {
                    tempStrB.Append(time / 60);
                    tempStrB.Append(NcMessage.GetMessage("BZD-0093"));
                }
            }
            return tempStrB.ToString();
        }

        /// <summary>
        /// 省電力モードを表す数値を文字列にして返す
        /// </summary>
        ///
        ///<param name="mode">動作モード</param>
        ///<returns>変換した文字列</returns>
        private string TransSuspendModeString(uint mode)
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "TransSuspendModeString");
            string modeStr = string.Empty;
            // Only 1 and 2 have their own texts; 0 and every other value fall to the default.
            switch (mode)
            {
                case 1:
                    modeStr = NcMessage.GetMessage("BZD-0094");
                    break;
                case 2:
                    modeStr = NcMessage.GetMessage("BZD-0095");
                    break;
                default:
                    //指定なし
                    modeStr = NcMessage.GetMessage("BZD-0096");
                    break;
            }
            return modeStr;
        }

        /// <summary>
        /// ピークシフトモードに係る情報を取得、文字列に直す
        /// </summary>
        ///
        ///<param name="powerPolicy">モード間のデータ受け渡しコンテナ</param>
        private string GetEnablePSString(BzClientData_PowerPolicy powerPolicy,GETPS_MODE mode)
        {
            // "-" stays the result for the mode and end-time cells whenever peak shift is off.
            string retVal = "-";
            // Only the exact value 1 counts as enabled; any other number is treated as off.
            bool enablePS = (powerPolicy.EnablePeakShift == 1 ? true : false);
            switch (mode)
            {
                case GETPS_MODE.enable:
                    if (enablePS)
                    {
                        retVal = NcMessage.GetMessage("RUA-0255");  //有効
                    }
                    else
                    {
                        retVal = NcMessage.GetMessage("RUA-0256");  //無効
                    }
                    break;
                case GETPS_MODE.mode:
                    if (enablePS)
                    {
                        // Battery-driven value 1 gives RUA-0257, and anything else gives RUA-0258.
                        if (powerPolicy.EnableBatteryDriven == 1)
                        {
                            retVal = NcMessage.GetMessage("RUA-0257");//動作を継続する
                        }
                        else
                        {
                            retVal = NcMessage.GetMessage("RUA-0258");//動作を停止する
                        }
                    }
                    break;
                case GETPS_MODE.endTime:
                    if (enablePS)
                    {
                        //時刻列方式を戻して画面表示
                        string tempStr = string.Format("{0:0000}", powerPolicy.PeakShiftEndTime);
                        retVal  = tempStr.Insert(2, ":");
                    }
                    break;

            }
            return retVal;
        }

        #region 画面項目設定の取得
        /// <summary>
        /// 画面項目設定を取得します。
        /// </summary>
        ///
        /// <returns>画面項目設定</returns>
        public override bool GetSettingData()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "GetSettingData");
            string strNoneOnePolicy = NcMessage.GetMessage("BZD-0269");
            //[入力エラー]
            string strInputError = NcMessage.GetMessage("BZD-0091");

            List<BzClientData_PowerPolicy> allData = new List<BzClientData_PowerPolicy>();
            // Reads the stored list, which add, edit and delete have already updated; the rows in
            // the list view are not consulted.
            clientData.Power.Get_PW_PPolicy(ref allData);
            
            if (this.chkPowerPolicy.Checked)
            {
                // A checked box with no stored policy is rejected. The checkbox gets focus and
                // false is returned before anything is written.
                if (allData.Count == 0)

                {
                    NgMessageBox.ShowMessage(strInputError, strNoneOnePolicy, MessageBoxIcon.Warning);
                    this.chkPowerPolicy.Focus();
                    return false;
                }
                else
                {
                    //電力ポリシーを使用
                    clientData.Power.UsePowerPolicy = 1;
                }
            }
            else
            {
                //電力ポリシーを不使用
                clientData.Power.UsePowerPolicy = 0;
            }
            // The list is written back as read, unchanged; only the use flag above differs between
            // the branches.
            clientData.Power.Set_PW_PPolicy(allData);
            
            return true;
        }
        #endregion

        #region コントロール関連の処理

        /// <summary>
        /// chkPowerPolicy_CheckedChangedのイベント処理を行います。
        /// </summary>
        /// 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkPowerPolicy_CheckedChanged(object sender, EventArgs e)
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "chkPowerPolicy_CheckedChanged");
            //各コントロールの制御
            EnableControl();
        }

        /// <summary>
        /// コントロール制御メソッドです。
        /// </summary>
        private void EnableControl()
        {
            // Called only from CheckedChanged, so the designer's disabled state holds until the
            // checkbox first changes.
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "EnableControl");
            //リストはチェックボックスに合わせて状態変更
            if ( this.chkPowerPolicy.Checked)
            {
                this.listPowerPolicy.Enabled = true;
                this.listPowerPolicy.HideSelection = false;
                this.btnAdd.Enabled = true;
                this.btnEdit.Enabled = true;
                this.btnDel.Enabled = true;
            }
            else
            {
                this.listPowerPolicy.Enabled = false;
                // HideSelection hides the selected row's highlight while the list is disabled, and
                // shows it again when enabled.
                this.listPowerPolicy.HideSelection = true;
                this.btnAdd.Enabled = false;
                this.btnEdit.Enabled = false;
                this.btnDel.Enabled = false;
            }
            
        }
        #endregion

        private void btnDel_Click(object sender, EventArgs e)
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "btnDel_Click");
            // Unlike add and edit, delete changes the stored list directly, without a dialog or a
            // replaced clientData.
            List<BzClientData_PowerPolicy> allData = new List<BzClientData_PowerPolicy>();
            clientData.Power.Get_PW_PPolicy(ref allData);
            if (this.listPowerPolicy.FocusedItem != null)
            {
                int itemIndex = this.listPowerPolicy.FocusedItem.Index;
                string str = listPowerPolicy.Items[itemIndex].Text;
                int count = allData.Count;
                int i = 0;
                // Matches by name like edit does, removing the first stored policy with the
                // focused row's name.
                for (; i < count; i++)
                {
                    if (allData[i].Name.Equals(str))
                    {
                        break;
                    }
                }

                allData.RemoveAt(i);
                clientData.Power.Set_PW_PPolicy(allData);

                // The flag is switched on even when the last policy was just removed.
                // GetSettingData then rejects that checked, empty state.
                if (clientData.Power.UsePowerPolicy == 0)
                {
                    clientData.Power.UsePowerPolicy = 1;
                }
                InitView();

                //削除後のフォーカスは行っていない。
                //詳細設定画面なので、[OK]押下後に問題点が表示されるので、
                //途中でフォーカスする件数が無い場合に1行目へ.

                if (this.listPowerPolicy.Items.Count == 0)
                {
                    this.listPowerPolicy.Focus();
                }
            }
 
        }

        /// <summary>
        /// Clicking a header sorts on that column, using SetColumn02 with the clicked column as
        /// both arguments.
        /// </summary>
        private void listPowerPolicy_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "listPowerPolicy_ColumnClick");

            // Listビューソート(カラム変更FLG作成)
            listSorter.SetColumn02(e.Column, e.Column, listPowerPolicy);

            //Item数値を見てるのでSTRING型
            listSorter.Mode = ListViewItemSorter.CompareMode.String;
            // Sorting compares text, so zero-padded times like "09:30" order correctly, but "10"
            // sorts before "5" in the duration columns.
            listPowerPolicy.Sort();

        }

        /// <summary>
        /// 表示状態の変更時に呼び出される。
        /// </summary>
        ///
        /// <param name="sender">イベントが通知されたオブジェクト</param>
        /// <param name="e">イベントのデータを保持する EventArgs</param>
        private void UControlSubPowerPolicyList_VisibleChanged(object sender, EventArgs e)
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "UControlPowerPolicyList_VisibleChanged");

            // Rebuilds only when the control becomes visible, not when it is hidden, so clientData
            // changed elsewhere in the meantime shows up.
            if (this.Visible)
            {
                InitView();
            }

        }

        #region サブルーチン
        /// <summary>
        /// Componentで使用する資源を解放する
        /// </summary>
        ///
        /// <param name="disposing">マネージ リソースが破棄される場合 true、
        ///                         破棄されない場合は false</param>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components only on explicit disposal, then lets the base class
            // finish.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #endregion

        #region コンポーネント デザイナで生成されたコード

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ColumnHeader columnTitle;
        private System.Windows.Forms.ColumnHeader columnApplyTime;
        private System.Windows.Forms.ColumnHeader columnMonitorAC;
        private System.Windows.Forms.ColumnHeader columnMonitorDC;
        private System.Windows.Forms.ColumnHeader columnHDDAC;
        private System.Windows.Forms.ColumnHeader columnHDDDC;
        private System.Windows.Forms.ColumnHeader columnMode;
        private System.Windows.Forms.ColumnHeader columnSuspendAC;
        private System.Windows.Forms.ColumnHeader columnSuspendDC;
        private Melvato.Gui.Part.NgCheckBox chkPowerPolicy;
        private Melvato.Gui.Part.NgListView listPowerPolicy;
        private Melvato.Gui.Part.NgButton btnAdd;
        private Melvato.Gui.Part.NgButton btnEdit;
        private Melvato.Gui.Part.NgButton btnDel;
        private System.Windows.Forms.ColumnHeader columnEnablePeakShift;
        private System.Windows.Forms.ColumnHeader columnPeakShiftMode;
        private System.Windows.Forms.ColumnHeader columnEndTime;

        /// <summary>
        /// Designer layout. The list and all three buttons start disabled, and only EnableControl
        /// turns them on. The 12 columns here must match the order of cells InitView adds to each
        /// row.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkPowerPolicy = new Melvato.Gui.Part.NgCheckBox();
            this.listPowerPolicy = new Melvato.Gui.Part.NgListView();
            this.columnTitle = new System.Windows.Forms.ColumnHeader();
            this.columnApplyTime = new System.Windows.Forms.ColumnHeader();
            this.columnMonitorAC = new System.Windows.Forms.ColumnHeader();
            this.columnMonitorDC = new System.Windows.Forms.ColumnHeader();
            this.columnHDDAC = new System.Windows.Forms.ColumnHeader();
            this.columnHDDDC = new System.Windows.Forms.ColumnHeader();
            this.columnMode = new System.Windows.Forms.ColumnHeader();
            this.columnSuspendAC = new System.Windows.Forms.ColumnHeader();
            this.columnSuspendDC = new System.Windows.Forms.ColumnHeader();
            this.btnAdd = new Melvato.Gui.Part.NgButton();
            this.btnEdit = new Melvato.Gui.Part.NgButton();
            this.btnDel = new Melvato.Gui.Part.NgButton();
            this.columnEnablePeakShift = new System.Windows.Forms.ColumnHeader();
            this.columnPeakShiftMode = new System.Windows.Forms.ColumnHeader();
            this.columnEndTime = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // chkPowerPolicy
            // 
            this.chkPowerPolicy.AutoSize = true;
            this.chkPowerPolicy.Location = new System.Drawing.Point(0, 0);
            this.chkPowerPolicy.Name = "chkPowerPolicy";
            this.chkPowerPolicy.Size = new System.Drawing.Size(151, 16);
            this.chkPowerPolicy.TabIndex = 0;
            this.chkPowerPolicy.Text = "省電力設定を適用する(&P)";
            this.chkPowerPolicy.UseVisualStyleBackColor = true;
            this.chkPowerPolicy.CheckedChanged += new System.EventHandler(this.chkPowerPolicy_CheckedChanged);
            // 
            // listPowerPolicy
            // 
            this.listPowerPolicy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listPowerPolicy.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnTitle,
            this.columnApplyTime,
            this.columnMonitorAC,
            this.columnMonitorDC,
            this.columnHDDAC,
            this.columnHDDDC,
            this.columnMode,
            this.columnSuspendAC,
            this.columnSuspendDC,
            this.columnEnablePeakShift,
            this.columnPeakShiftMode,
            this.columnEndTime});
            this.listPowerPolicy.Enabled = false;
            this.listPowerPolicy.FullRowSelect = true;
            this.listPowerPolicy.HideSelection = false;
            this.listPowerPolicy.Location = new System.Drawing.Point(0, 24);
            this.listPowerPolicy.MultiSelect = false;
            this.listPowerPolicy.Name = "listPowerPolicy";
            this.listPowerPolicy.Size = new System.Drawing.Size(592, 224);
            this.listPowerPolicy.TabIndex = 1;
            this.listPowerPolicy.UseCompatibleStateImageBehavior = false;
            this.listPowerPolicy.View = System.Windows.Forms.View.Details;
            this.listPowerPolicy.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listPowerPolicy_ColumnClick);
            // 
            // columnTitle
            // 
            this.columnTitle.Text = "電力ポリシー名";
            this.columnTitle.Width = 120;
            // 
            // columnApplyTime
            // 
            this.columnApplyTime.Text = "適用時刻";
            this.columnApplyTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnApplyTime.Width = 91;
            // 
            // columnMonitorAC
            // 
            this.columnMonitorAC.Text = "モニタ（電源に接続）";
            this.columnMonitorAC.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // columnMonitorDC
            // 
            this.columnMonitorDC.Text = "モニタ（バッテリー）";
            this.columnMonitorDC.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // columnHDDAC
            // 
            this.columnHDDAC.Text = "HDD（電源に接続）";
            this.columnHDDAC.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // columnHDDDC
            // 
            this.columnHDDDC.Text = "HDD（バッテリー）";
            this.columnHDDDC.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // columnMode
            // 
            this.columnMode.Text = "省電力モード";
            this.columnMode.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnMode.Width = 100;
            // 
            // columnSuspendAC
            // 
            this.columnSuspendAC.Text = "省電力（電源に接続）";
            this.columnSuspendAC.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // columnSuspendDC
            // 
            this.columnSuspendDC.Text = "省電力（バッテリー）";
            this.columnSuspendDC.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnAdd
            // 
            this.btnAdd.Enabled = false;
            this.btnAdd.Location = new System.Drawing.Point(0, 256);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(72, 24);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "追加(&A)...";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Enabled = false;
            this.btnEdit.Location = new System.Drawing.Point(80, 256);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(72, 24);
            this.btnEdit.TabIndex = 3;
            this.btnEdit.Text = "変更(&E)...";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDel
            // 
            this.btnDel.Enabled = false;
            this.btnDel.Location = new System.Drawing.Point(160, 256);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(72, 24);
            this.btnDel.TabIndex = 4;
            this.btnDel.Text = "削除(&D)";
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // columnEnablePeakShift
            // 
            this.columnEnablePeakShift.Text = "ピークシフト機能";
            this.columnEnablePeakShift.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // columnPeakShiftMode
            // 
            this.columnPeakShiftMode.Text = "ピークシフト動作モード";
            this.columnPeakShiftMode.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // columnEndTime
            // 
            this.columnEndTime.Text = "ピークシフト終了時刻";
            this.columnEndTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // UControlSubPowerPolicyList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.listPowerPolicy);
            this.Controls.Add(this.chkPowerPolicy);
            this.Name = "UControlSubPowerPolicyList";
            this.Size = new System.Drawing.Size(592, 448);
            this.Load += new System.EventHandler(this.UControlPowerPolicyList_Load);
            this.VisibleChanged += new System.EventHandler(this.UControlSubPowerPolicyList_VisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
