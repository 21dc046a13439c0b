/*
 * Drives a settings panel that lists a fixed original row followed by one row per entry of
 * clientData.MultiEnv, beside two overlapping right-hand panels (partition and tab) that are kept
 * in rightList. Row icons behave as radio buttons: the highlighted row marks MultiEnv.DefaultEnv,
 * where -1 means the original row, and a blue icon marks the checkpoint state, in which icon
 * clicks are ignored. Selecting a row goes through SelectArea, which shows the partition panel for
 * row 0 and the tab panel for an environment row. Add, Edit and Delete change MultiEnv through
 * FormExtMEAdd or a confirmation box and then rebuild the list. The child panels call back into
 * UpdateChkPoint and UpdateBootPoint, and each button refresh goes through EnableOperation, which
 * reads the shared meEnable flags and invokes the undo delegate.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

using Melvato.Gui.Dialog;
using Melvato.Gui.Part;
using Melvato.Common;
using Melvato.BzProduct.Process.Agent.BzConfig;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    // サーバエクスプレスセット
    // 拡張マルチ環境
    internal class UControlExtME : UControlBaseReference
    {
        #region メンバ変数

        /// <summary>
        /// SetRightList fills this with the partition panel at index 0 and the tab panel at index
        /// 1. btnAdd_Click and btnDel_Click cast rightList[0] to UControlExtMEPartition, so they
        /// rely on that order.
        /// </summary>
        protected List<UControlBaseReference> rightList; // 右側のUserControls(Tab以下のUserControls)

        /// <summary>
        /// Copied into the partition panel only in SetRightList, so it must be set before the
        /// control's Load event fires.
        /// </summary>
        private bool isSkSilentEditor;

        // チェックポイントを作成するか。
        private bool changeChkPointFlg;

        // ブートディスク「青ラジオボタン」か。
        private bool isBlueRadio;

        // ブートディスク項目用のアイコンID要素
        private const Int32 ORIGINAL_OFF = 0;      // 「デフォルト(None)」「不使用」状態のアイコン:通常時
        /// <summary>
        /// These six values, counting ORIGINAL_OFF, are indices into imageListBootDrive in the
        /// order its keys are set in InitializeComponent. Values 0–2 are used only on row 0 and 3–5
        /// only on environment rows; isGetRadioBlueImage treats 2 and 5 as the checkpoint state.
        /// </summary>
        private const Int32 ORIGINAL_RED = 1;      // 「デフォルト(None)」「使用」状態のアイコン:通常時
        private const Int32 ORIGINAL_BLUE = 2;     // 「デフォルト(None)」「使用」状態のアイコン:チェックポイント作成時
        private const Int32 CHILD_OFF = 3;         // 親環境情報項目の「不使用」状態のアイコン:通常時
        private const Int32 CHILD_RED = 4;         // 親環境情報項目の「使用」状態のアイコン:通常時
        private const Int32 CHILD_BLUE = 5;        // 親環境情報項目の「使用」状態のアイコン:チェックポイント作成時

        // ディスクの修復消去項目が“初期状態”のみの場合に使用するフラグ
        // trueの時のみ「追加/変更ボタン」を有効とする
        private bool onlyOriginalFlg;

        /// <summary>
        /// DefaultEnv as captured at Load. ChangeRadioCheck restores DefaultEnv to it, and
        /// ChangeListImage(false) looks up its row.
        /// </summary>
        private int startEnvID;

        // CtlPartitionSelect用デリゲート
        private DelegateChkPoint delegatePoint;

        // FormBootDriveSub用デリゲート
        private DelegateBtnUndo delegateUndo;

        /// <summary>
        /// Designer container that owns imageListBootDrive; it is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ImageList imageListBootDrive;

        private NgGroupBox grpMulti;
        private NgListView listEnv;
        private NgButton btnDel;
        private NgButton btnEdit;
        private NgButton btnAdd;
        /// <summary>
        /// Both panels are created at the same location and size in InitializeComponent, and this
        /// code reaches them mostly through rightList, looked up by UserControlType.
        /// </summary>
        private UControlExtMETab ucEnvTab;
        private UControlExtMEPartition ucExtMEPartition;

        #endregion

        // CtlPartitionSelect用デリゲートプロパティ
        internal DelegateChkPoint DelegatePoint
        {
            // UpdateChkPoint invokes this directly whenever the partition panel reports isPoint
            // true, so the owner has to assign it before a checkpoint can be requested.
            get { return delegatePoint; }
            set { delegatePoint = value; }
        }

        // Silent画面かどうかプロパティ
        public Boolean IsSkSilentEditor
        {
            set { isSkSilentEditor = value; }
        }

        /// <summary>
        /// Write-only here. UpdateDisplay and UpdateCheckedChkPoint read the stored value, so set
        /// it before calling either of them.
        /// </summary>
        public Boolean ChangeChkPointFlg
        {
            set { changeChkPointFlg = value; }
        }

        // FormBootDriveSub用デリゲートプロパティ
        public DelegateBtnUndo DeligateUndo
        {
            // EnableOperation calls this delegate with false on every refresh, starting with the
            // first InitView during Load, so it must be assigned before the control loads.
            set { delegateUndo = value; }
        }

        // 取消処理のデリゲート
        public delegate void DelegateBtnUndo(Boolean isUndo);

        // チェックポイント作成時のデリゲート
        public delegate void DelegateChkPoint(Boolean isPoint);

        #region コンストラクタ・デストラクタ

        /// <summary>
        /// InitializeComponent must run first because InitializeData hooks delegates on
        /// ucExtMEPartition and ucEnvTab, which exist only after the designer code has created
        /// them.
        /// </summary>
        public UControlExtME()
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "UControlExtME");

            #endregion
            InitializeComponent();
            InitializeData();
        }

        ~UControlExtME()
        {
        }

        #endregion

        #region メソッド

        protected override void InitializeData()
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "InitializeData");

            #endregion
            base.InitializeData();

            rightList = new List<UControlBaseReference>();
            isSkSilentEditor = false;

            // Wires the child callbacks: a checkpoint change in the partition panel reaches
            // UpdateChkPoint, and an undo in the tab panel reaches UpdateBootPoint.
            ucExtMEPartition.DelegatePoint = UpdateChkPoint;

            ucEnvTab.DelegateUndo = UpdateBootPoint;
            ChangeChkPointFlg = false;
            isBlueRadio = false;
            onlyOriginalFlg = false;

            // Stays -1 until Load copies MultiEnv.DefaultEnv into it.
            startEnvID = -1;
        }

        /// <summary>
        /// ロードイベント
        /// </summary>
        private void UControlExtME_Load(Object sender, EventArgs e)
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "UControlExtME_Load");

            #endregion

            // 開始時DefaultEnvID == -1:UNIX形式 IDが有効:ME形式(使用する場合)
            startEnvID = clientData.MultiEnv.DefaultEnv;
            // A default environment already chosen at start disables Add directly. The later
            // EnableOperation call made by InitView reassigns btnAdd.Enabled from
            // meEnable.m_BtnAdd, so the final state follows that flag.
            if (clientData.MultiEnv.DefaultEnv != -1)
            {
                btnAdd.Enabled = false;
            }

            // モード設定
            SetMode();

            // 右側のUserControlデータ順序初期化(Tab以下のUserControls)
            SetRightList();

            // 画面初期化
            InitView();

            // ディスク修復消去項目が「初期状態」のみ場合のみフラグを立てる
            if (clientData.MultiEnv.Get_ME_EnvListSize() == 0)
            {
                // Set after InitView has run, so the partition panel receives it the next time
                // SelectArea handles row 0.
                onlyOriginalFlg = true;
            }
        }

        /// <summary>
        /// 右側のUserControlsの順序を設定
        /// </summary>
        private void SetRightList()
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "SetRightList");

            #endregion

            // Runs during Load after SetMode, so SetMode's first pass sees an empty rightList.
            // InitView then calls SetMode again through EnableControl, after both panels have been
            // registered here.
            ucExtMEPartition.IsSkSilentEditor = isSkSilentEditor;

            // The UserControlType tags are how SelectArea, SetDisplay and BzDlgFunc find each
            // panel in rightList. meEnable is passed by reference so that both panels work with
            // the same enable-flag object as this control.
            ucExtMEPartition.UserControlType = (Int32)BzDlgFunc.BzControlUserControlType.UCE_EN;
            ucExtMEPartition.SetCEnableControl(ref meEnable);

            ucEnvTab.UserControlType = (Int32)BzDlgFunc.BzControlUserControlType.UCE_TAB;
            ucEnvTab.SetCEnableControl(ref meEnable);

            // Order matters: the partition panel goes in first so that it sits at index 0.
            rightList.Clear();
            rightList.Add(ucExtMEPartition);
            rightList.Add(ucEnvTab);
        }

        /// <summary>
        /// 取得処理
        /// </summary>
        /// 
        /// <returns> エラーの有無 </returns>
        ///    true:異常終了、 false:正常終了
        public override bool IsCheckSettingData()
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "IsCheckSettingData");

            #endregion

            // Pushes every panel's edits into clientData before the result is returned.
            GetSettingData();

            // Returns false, the no-error value, in every case.
            return false;
        }

        private void GetSettingData()
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "GetSettingData");

            #endregion
            bool isBootPoint = false;

            // 取得処理
            foreach (UControlBaseReference r in rightList)
            {
                // CheckPoint作成時
                if (r.UserControlType == (Int32)BzDlgFunc.BzControlUserControlType.UCE_EN)
                {
                    // Read before that panel's own IsCheckSettingData call runs in the next step.
                    isBootPoint = ((UControlExtMEPartition)r).isGetChkPoint();
                }

                // Each panel stores its own settings; its boolean result is not used here.
                r.IsCheckSettingData();
            }

            // チェックポイント作成時に確認メッセージを表示
            if (isBootPoint)
            {
                // Recorded only when the partition panel reported a checkpoint, so that a
                // confirmation is shown later.
                clientData.Information.OneTimeAction = BzServerCommonInfo.OneTimeActionFlg.CheckPoint;
            }
        }

        /// <summary>
        /// 画面の初期化
        /// </summary>
        private void InitView()
        {
            // Skips the body in the designer, where clientData and the child panels are not set
            // up.
            if (DesignMode)
            {
                return;
            }

            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "InitView");

            #endregion

            // リスト設定
            SetEnvList(true);

            // 画 面初期化
            EnableControl(true);

            // ボタン有効化
            EnableOperation();

            // リストビューのカラム1を自動調整
            listEnv.AutoResizeColumn(0);

        }

        /// <summary>
        /// リスト設定
        /// </summary>
        ///
        /// EnableFocus
        /// false:Select、Focus有効
        /// true:Select,Focus無効
        ///
        private void SetEnvList(Boolean EnableFocus)
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "SetEnvList");

            #endregion

            // Clearing also removes the designer's placeholder item, so rows are rebuilt from
            // scratch: row 0 is the original entry and row i+1 is MultiEnv entry i.
            listEnv.Items.Clear();
            int maxEnvironment = clientData.MultiEnv.Get_ME_EnvListSize();
            string bootControllerName = NcMessage.GetMessage("BZD-0036");

            // 青ラジオボタン
            if ((clientData.MultiEnv.DefaultEnv == -1) || (maxEnvironment == 0))
            {
                // The original row gets the active icon when no environment is the default or the
                // list is empty. For example, DefaultEnv 3 with no entries still shows red, or
                // blue during a checkpoint.
                if (isBlueRadio)
                {
                    listEnv.Items.Add(bootControllerName, ORIGINAL_BLUE);
                }
                else
                {
                    listEnv.Items.Add(bootControllerName, ORIGINAL_RED);
                }
            }
            else
            {
                listEnv.Items.Add(bootControllerName, ORIGINAL_OFF);
            }

            // 数量分作成
            listEnv.Items[0].Selected = true;
            // MultiSelect is false, so selecting the default environment's row further down
            // replaces this selection.
            listEnv.Items[0].Focused = true;

            for (Int32 i = 0; i < maxEnvironment; i++)
            {
                BzClientData_MultiEnvGeneration g = clientData.MultiEnv.Get_ME_GenerationData(i);
                // The row text is the name from generation 0 of each entry.
                BzClientData_MultiEnvInfo gd = g.GetGenerationData(0);

                if (clientData.MultiEnv.DefaultEnv == g.ID)
                {
                    if (isBlueRadio)
                    {
                        listEnv.Items.Add(gd.Name, CHILD_BLUE);
                    }
                    else
                    {
                        listEnv.Items.Add(gd.Name, CHILD_RED);
                    }
                    // True makes the default environment's row the selected and focused one; with
                    // false the selection stays on row 0.
                    if (EnableFocus == true)
                    {
                        var ItemNum = i + 1;
                        listEnv.Items[ItemNum].Selected = true;
                        listEnv.Items[ItemNum].Focused = true;
                    }
                }
                else
                {
                    listEnv.Items.Add(gd.Name, CHILD_OFF);
                }
            }

            Trace.WriteLine("SelectArea" + meEnable.m_BtnUndo.EnableFlg.ToString());
            // Re-runs SelectArea so the right-hand panel matches whichever row ended up focused.
            SelectArea();
        }

        private void GetFreeEnvID( ref List<int> freeIDList)
        {
            #region デバッグ用
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "GetFreeEnvID");
            #endregion

            // IDs from 0 to 7 are the candidates offered to the add dialog.
            int maxMultiRestoreParentsNum = 8;
            bool isFreeEnv = false;

            for ( var i = 0; i < maxMultiRestoreParentsNum; i++ )
            {
                isFreeEnv = false;
                int maxEnvironment = clientData.MultiEnv.Get_ME_EnvListSize();
                for ( var j = 0; j < maxEnvironment; j++)
                {
                    BzClientData_MultiEnvGeneration tempGeneration = new BzClientData_MultiEnvGeneration();
                    tempGeneration = clientData.MultiEnv.Get_ME_GenerationData(j);
                    // isFreeEnv turns true when an existing entry already uses ID i, so only
                    // unused IDs are appended.
                    if ( tempGeneration.ID == i )
                    {
                        isFreeEnv = true;
                        break;
                    }
                }
                if ( !isFreeEnv)
                {
                    // Example: with entries using IDs 0 and 2, the list becomes 1, 3, 4, 5, 6, 7.
                    freeIDList.Add(i);
                }
            }
        }
        /// <summary>
        /// リスト設定
        /// <summary>
        private void listEnv_MouseUp(object sender, MouseEventArgs e)
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "listEnv_MouseUp");

            #endregion

            // Read from the current icons, so any blue row blocks both radio branches below.
            bool isBlue = isGetRadioBlueImage();
            int tempCount = -1;
            if (listEnv.FocusedItem != null)
            {
                // Converts the row index to a MultiEnv index. The original row gives -1, and so
                // does having no focused row.
                tempCount = listEnv.FocusedItem.Index - 1;
            }
            

            if (tempCount == -1)
            {
                // On the original row only a click with X below 16 counts as a radio click; it
                // resets the default to -1.
                if (e.X < 16 && (!isBlue))
                {
                    clientData.MultiEnv.DefaultEnv = -1;
                    ChangeListImage(true);
                }
            }
            else
            {
                // On environment rows the radio hit area is X from 17 to 31. A click there makes
                // that entry's ID the default and moves the red icon to the focused row.
                if (e.X < 32 && e.X > 16 && !isBlue)
                {
                    BzClientData_MultiEnvGeneration g = new BzClientData_MultiEnvGeneration();

                    g = clientData.MultiEnv.Get_ME_GenerationData(tempCount);
                    clientData.MultiEnv.DefaultEnv = g.ID;

                    ChangeListImage(true);
                }
            }

            //  設定面の変更
            SelectArea();
        }

        /// <summary>
        /// キーアップ時のイベント
        /// </summary>
        private void listEnv_KeyUp(object sender, KeyEventArgs e)
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "listEnv_KeyUp");

            #endregion

            // Keyboard navigation changes the focused row without a click, so the right-hand panel
            // is re-chosen here as well.
            SelectArea();
        }

        /// <summary>
        /// 設定面の変更
        /// </summary>
        private void SelectArea()
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "SelectArea");

            #endregion

            // Nothing to show when no row has focus.
            if (listEnv.FocusedItem == null)
            {
                return;
            }
            // This is the list row index, not the MultiEnv index; row 0 is the original entry.
            Int32 envNo = listEnv.FocusedItem.Index;
            BzDlgFunc b = new BzDlgFunc();

            // OriginalDisk項目がFocusされている場合
            if (envNo == 0)
            {
                Int32 cnt = rightList.Count;

                // Insert followed by RemoveAt(i + 1) puts the same reference back at index i, so
                // the count and order of rightList stay unchanged while the loop runs over the
                // fixed cnt.
                for (Int32 i = 0; i < cnt; i++)
                {
                    Int32 type = rightList[i].UserControlType;
                    if (type == (Int32)BzDlgFunc.BzControlUserControlType.UCE_EN)
                    {
                        UControlExtMEPartition en;
                        en = (UControlExtMEPartition)rightList[i];
                        en.OnlyOriginalFlg = onlyOriginalFlg;
                        rightList.Insert(i, en);
                        rightList.RemoveAt(i + 1);
                    }
                }

                // Hands the UCE_ORIGINAL case to BzDlgFunc, which decides from rightList which
                // panel is active for the original row.
                b.EnableUserControlReference((Int32)BzDlgFunc.BzControlUserControlType.UCE_ORIGINAL, ref clientData, ref rightList);

                // コントロールの有効無効を変えて表示
                EnableControl(true);
            }
            else
            {
                Int32 cnt = rightList.Count;

                for (Int32 i = 0; i < cnt; i++)
                {
                    Int32 type = rightList[i].UserControlType;
                    if (type == (Int32)BzDlgFunc.BzControlUserControlType.UCE_TAB)
                    {
                        UControlExtMETab tab;
                        tab = (UControlExtMETab)rightList[i];

                        // 画面参照情報設定
                        tab.SetReference(ref clientData);

                        // Receives the row index, so it is one more than the MultiEnv index of the
                        // chosen environment.
                        tab.FocusItem = envNo;
                        tab.UpdateTab();

                        rightList.Insert(i, tab);
                        rightList.RemoveAt(i + 1);
                    }
                }

                // The tab panel is prepared above before BzDlgFunc activates UCE_TAB for an
                // environment row.
                b.EnableUserControlReference((Int32)BzDlgFunc.BzControlUserControlType.UCE_TAB, ref clientData, ref rightList);

                EnableControl(false);
            }

            // Focus goes back to the list so that KeyUp navigation keeps reaching SelectArea.
            listEnv.Focus();
            listEnv.Select();
        }

        /// <summary>
        /// モード設定
        /// </summary>
        private void SetMode()
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "SetMode");

            #endregion

            // In BD repair mode the list is locked on the original row and the partition panel is
            // set to disabled.
            if (clientData.Information.RepairTypeDefault == BzServerCommonInfo.RepairType.BD)
            {
                listEnv.Items[0].Selected = true;
                listEnv.Items[0].Focused = true;
                listEnv.Enabled = false;
                SetDisplay((Int32)BzDlgFunc.BzControlUserControlType.UCE_EN, false);
            }
            else
            {
                listEnv.Enabled = true;
                // Otherwise the partition panel follows the m_ChkSave flag.
                SetDisplay((Int32)BzDlgFunc.BzControlUserControlType.UCE_EN, meEnable.m_ChkSave.EnableFlg);
            }
        }

        //-------------------------------------------------------
        // イベントハンドラ
        //-------------------------------------------------------

        private void btnDel_Click(Object sender, EventArgs e)
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "btnDel_Click");

            #endregion

            // BZD-0269 is the caption of every message box in the edit and delete flows.
            string conf = NcMessage.GetMessage("BZD-0269");

            // 指定活環境がない場合
            if (listEnv.FocusedItem == null)
            {
                NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0032"), conf, MessageBoxIcon.Warning);
            }
            else
            {
                // オリジナル表示させている場合
                if (listEnv.FocusedItem.Index == 0)
                {
                    // The original row is not an entry in MultiEnv and cannot be deleted.
                    NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0033"), conf, MessageBoxIcon.Warning);
                    return;
                }

                StringBuilder sb = new StringBuilder(listEnv.FocusedItem.Text);
                sb.Append(NcMessage.GetMessage("BZD-0034"));

                if (NgMessageBox.Show(sb.ToString(), conf, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // The entry is fetched before it is deleted so that its ID can still be
                    // compared with DefaultEnv afterwards.
                    Int32 envNo = listEnv.FocusedItem.Index - 1;

                    // データ参照
                    BzClientData_MultiEnvGeneration g = clientData.MultiEnv.Get_ME_GenerationData(envNo);

                    // データ削 除
                    clientData.MultiEnv.Del_ME_GenerationData(envNo);

                    // デフォルトブートドライブの環境であるか
                    if (clientData.MultiEnv.DefaultEnv == g.ID)
                    {
                        // Deleting the default environment moves the default back to the original
                        // row.
                        clientData.MultiEnv.DefaultEnv = -1;

                        if (isBlueRadio)
                        {
                            // Leaves the checkpoint state and re-enables the partition panel and
                            // Add, undoing what btnAdd_Click switched off.
                            isBlueRadio = false;

                            // 編集コントロールを有効化
                            UControlExtMEPartition ucControlExtMEPartition = (UControlExtMEPartition)rightList[0];
                            ucControlExtMEPartition.EnableFlg = true;
                            rightList.Insert(0, ucControlExtMEPartition);
                            rightList.RemoveAt(1);

                            btnAdd.Enabled = true;
                        }

                        // Sets the list, Add, checkpoint and save flags back to enabled before
                        // EnableOperation applies them to the buttons.
                        meEnable.m_ListEnv.SetEnableFlg(true);
                        meEnable.m_BtnAdd.SetEnableFlg(true);

                        // チェックポイントと環境の保存は無効にしない
                        meEnable.m_ChkPoint.SetEnableFlg(true);
                        meEnable.m_ChkSave.SetEnableFlg(true);
                        EnableOperation();
                    }

                    // 再表示
                    InitView();
                    // Rebuilds the rows because the indices after the deleted entry have each
                    // shifted down by one.
                    listEnv.Select();
                    listEnv.Focus();
                }
            }
        }

        private void btnAdd_Click(Object sender, EventArgs e)
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "btnAdd_Click");

            #endregion

            // 親環境設定（2世代分）のデフォルト値
            BzClientData_MultiEnvInfo info = new BzClientData_MultiEnvInfo();
            // The new entry is built from scratch and receives one generation from the dialog's
            // values.
            BzClientData_MultiEnvGeneration generation = new BzClientData_MultiEnvGeneration();
            List<int> freeIDList = new List<int>();
            // The dialog may offer only IDs that no entry uses.
            GetFreeEnvID( ref freeIDList);

            List<string> nameList = new List<string>();
            // Names indexed by ID, passed to the dialog as the existing names.
            nameList = GetSelectedEnv();


            // 追加画面の表示
            FormExtMEAdd dlgExtMEAdd = new FormExtMEAdd();

            // タイトルの変更
            dlgExtMEAdd.Text = NcMessage.GetMessage("BZD-0042");

            // 使用可能ID番号、使用済み環境名を画面に送る
            dlgExtMEAdd.FreeIDList = freeIDList;
            dlgExtMEAdd.EnvNameList = nameList;

            if (dlgExtMEAdd.ShowDialog() == DialogResult.OK)
            {
                // 有効をnoに、無効にする。
                // 編集コントロールを無効化
                UControlExtMEPartition ucControlExtMEPartition = (UControlExtMEPartition)rightList[0];
                // Disables the partition panel once a new environment has been accepted;
                // rightList[0] must be that panel.
                ucControlExtMEPartition.EnableFlg = false;
                rightList.Insert(0, ucControlExtMEPartition);
                rightList.RemoveAt(1);

                info.Name = dlgExtMEAdd.EnvName;
                info.Comment = dlgExtMEAdd.EnvComment;
                // This message text is stored as the date; IsExistNewEnv compares against the same
                // text to detect an environment that has not been saved yet.
                info.Date = NcMessage.GetMessage("BZD-0041");

                generation.ID = dlgExtMEAdd.EnvID;
                generation.AddGenerationData(info);
                // Added and then sorted, so the new entry's position in the list depends on its
                // ID.
                clientData.MultiEnv.Add_ME_GenerationData(generation);

                // 世代のソート
                clientData.MultiEnv.Sort_ME_EnvList();

                int cnt = clientData.MultiEnv.Get_ME_EnvListSize();

                // The new environment becomes the default and is shown in the blue checkpoint
                // state.
                clientData.MultiEnv.DefaultEnv = dlgExtMEAdd.EnvID;

                isBlueRadio = true;

                // lsitにセットする
                SetEnvList(true);

                // 追加ボタンを無効にする
                btnAdd.Enabled = false;

                // Shows the right-hand panel for the row that SetEnvList(true) focused, which is
                // the new default.
                SelectArea();
                // リスト、追加ボタン、チェックポイントと環境の保存を無効にする
                meEnable.m_ListEnv.SetEnableFlg(false);
                // Locks Add, the list, checkpoint and save until the new entry is deleted;
                // btnDel_Click sets these flags back.
                meEnable.m_BtnAdd.SetEnableFlg(false);
                meEnable.m_ChkPoint.SetEnableFlg(false);
                meEnable.m_ChkSave.SetEnableFlg(false);
                EnableOperation();
            }
        }

        private void btnEdit_Click(Object sender, EventArgs e)
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "btnEdit_Click");

            #endregion

            string conf = NcMessage.GetMessage("BZD-0269");
            string messageStr = NcMessage.GetMessage("BZD-0030");
            string messageStr2 = NcMessage.GetMessage("BZD-0031");

            if (listEnv.FocusedItem == null)
            {
                NgMessageBox.ShowMessage(messageStr, conf, MessageBoxIcon.Warning);
            }
            else
            {
                if (listEnv.FocusedItem.Index == 0)
                {
                    NgMessageBox.ShowMessage(messageStr2, conf, MessageBoxIcon.Warning);
                }
                else
                {
                    Int32 envNo = listEnv.FocusedItem.Index - 1;
                    FormExtMEAdd dlgExtMEAdd = new FormExtMEAdd();

                    // タイトルの変更
                    dlgExtMEAdd.Text = NcMessage.GetMessage("BZD-0043");
                    BzDlgFunc b = new BzDlgFunc();
                    // The code treats a return equal to rightList.Count as the tab panel not being
                    // found.
                    Int32 refer = b.GetUserControlTypeReference((Int32)BzDlgFunc.BzControlUserControlType.UCE_TAB, rightList);

                    if (refer == rightList.Count)
                    {
                        return;
                    }

                    // データ参照
                    BzClientData_MultiEnvGeneration g = clientData.MultiEnv.Get_ME_GenerationData(envNo);

                    // Index of the generation shown by the tab panel's current tab; that
                    // generation is the one edited.
                    int cIndex = 0;
                    UControlExtMETab ucControlExtMETab = (UControlExtMETab)rightList[refer];

                    // ユーザタブで表示されているタブ情報
                    cIndex = this.ucEnvTab.GetSelectTab();

                    // データ参照
                    BzClientData_MultiEnvInfo info = g.GetGenerationData(cIndex);

                    // 環境名リストを取得
                    List<string> nameList = new List<string>();
                    nameList = GetSelectedEnv();

                    dlgExtMEAdd.EnvID = g.ID;
                    dlgExtMEAdd.EnvName = info.Name;
                    dlgExtMEAdd.EnvComment = info.Comment;
                    dlgExtMEAdd.EnvNameList = nameList;

                    if (dlgExtMEAdd.ShowDialog() == DialogResult.OK)
                    {
                        info.Name = dlgExtMEAdd.EnvName;
                        info.Comment = dlgExtMEAdd.EnvComment;
                        // Replacing the date also replaces the new-environment marker text set by
                        // btnAdd_Click for this generation.
                        info.Date = System.DateTime.Now.ToString();
                        // The ID can change here, but the list is not re-sorted, so the row stays
                        // at envNo + 1.
                        g.ID = dlgExtMEAdd.EnvID;

                        g.SetGenerationData(cIndex, info);
                        clientData.MultiEnv.Set_ME_GenerationData(envNo, g);

                        // 再表示
                        InitView();
                        // InitView selects the default row; these lines move focus back to the
                        // edited row.
                        listEnv.Items[envNo + 1].Focused = true;
                        listEnv.Items[envNo + 1].Selected = true;
                        listEnv.Select();
                        listEnv.Focus();

                        EnableOperation();
                        SelectArea();

                        // Only when the edited generation index equals the Mounting tab value is
                        // SetSelectTab called on the tab panel after the refresh.
                        if (cIndex == (int)BzServerCommonInfo.BzClientData_MultiEnvTabIndex.Mounting)
                        {
                            ucControlExtMETab = (UControlExtMETab)rightList[refer];
                            ucControlExtMETab.SetSelectTab();
                            rightList.Insert(refer, ucControlExtMETab);
                            rightList.RemoveAt(refer + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 青のラジオボタンアイコンがリストにあるか判定
        /// <summary>
        private bool isGetRadioBlueImage()
        {
            #region デバッグ用
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "isGetRadioBlueImage");
            #endregion

            // Scans every row, so a blue icon on any row, whether original or environment, returns
            // true.
            Int32 tempCount = this.listEnv.Items.Count;
            for (Int32 i = 0; i < tempCount; i++)
            {
                int imageIndex = this.listEnv.Items[i].ImageIndex;

                // デフォルトブートが青
                if(imageIndex == ORIGINAL_BLUE || imageIndex == CHILD_BLUE)
                {
                    return true;
                }
            }
            return false;
        }



        /// <param name="isPoint"> チェックポイント作成:true</param>
        /// チェックポイントから戻る
        private void UpdateChkPoint(Boolean isPoint)
        {
            #region デバッグ用

            // Callback from the partition panel. With isPoint true it first pulls DefaultEnv back
            // to the start-up environment, notifies the owner, enters the blue state and passes
            // false to the tab panel. With false it leaves the blue state and passes true to the
            // tab panel. Both paths then switch the add, change and delete flags and redraw the
            // icons from DefaultEnv.
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "UpdateChkPoint");

            #endregion

            // チェックポイント作成時
            if (isPoint)
            {
                // ラジオボタンの始点を修正
                ChangeRadioCheck();

                // デリゲートを呼びだす
                delegatePoint(isPoint);

                // ブートディスクの青にセット
                isBlueRadio = true;

                // Tabとブート編集項目の表示を無効にする
                SetDisplay((Int32)BzDlgFunc.BzControlUserControlType.UCE_TAB, false);
            }
            else
            {
                // オリジナルのアイコンを変更
                isBlueRadio = false;

                // Tab項目の表示を有効化
                SetDisplay((Int32)BzDlgFunc.BzControlUserControlType.UCE_TAB, true);
            }

            // チェックポイントおよび環境の保存を有効/無効にする
            EnableEnvSave(isPoint);

            // ブートディスク項目のImageIDを変更する
            ChangeListImage(false);
        }

        /// <summary>
        /// 初期表示を更新する
        /// <summary>
        public void UpdateDisplay()
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "UpdateDisplay");

            #endregion

            // チェックポイントを作成するか
            if (changeChkPointFlg)
            {
                // With a checkpoint requested, both panels are set to disabled and DefaultEnv is
                // pulled back to the start-up environment; otherwise both are enabled.
                EnableControl(false);

                // ブート編集IDのラジオボタンが表示されるよう修正
                SetDisplay((Int32)BzDlgFunc.BzControlUserControlType.UCE_EN, false);

                // tabの中身修正
                SetDisplay((Int32)BzDlgFunc.BzControlUserControlType.UCE_TAB, false);

                // ラジオボタンの情報を変更
                ChangeRadioCheck();
            }
            else
            {
                // 画面表示初期化
                EnableControl(true);

                // ブート編集項目の有効
                SetDisplay((Int32)BzDlgFunc.BzControlUserControlType.UCE_EN, true);

                // Tabの有効
                SetDisplay((Int32)BzDlgFunc.BzControlUserControlType.UCE_TAB, true);
            }
            // Example: false always becomes true; true stays true while changeChkPointFlg is set
            // and becomes false when it is not.
            if (isBlueRadio == false)
            {
                isBlueRadio = true;
            }
            else if (changeChkPointFlg == false)
            {
                isBlueRadio = false;
            }
            // ボタン初期化
            EnableOperation();
            // Icons are drawn after the flag change so the highlighted row shows the new colour.
            ChangeListImage(false);

        }

        /// <summary>
        /// チェックされているチェックポイント修正
        /// <summary>
        public void UpdateCheckedChkPoint()
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "UpdateCheckedChkPoint");

            #endregion

            // Tab用参照情報取得
            BzDlgFunc b = new BzDlgFunc();
            // Looks up the partition panel; a result equal to Count means it is not registered
            // yet.
            Int32 refer = b.GetUserControlTypeReference((Int32)BzDlgFunc.BzControlUserControlType.UCE_EN, rightList);

            if (refer == rightList.Count)
            {
                return;
            }

            UControlExtMEPartition ucControlExtMEPartition = (UControlExtMEPartition)rightList[refer];

            // チェックポイント作成(true=チェックポイント作成チェックする)部分の更新
            ucControlExtMEPartition.IsChkBootFlg = this.changeChkPointFlg;
            // The stored checkpoint flag is copied into the panel before the panel refreshes its
            // own check state.
            ucControlExtMEPartition.UpdateCheckedChkPoint();
            rightList.Insert(refer, ucControlExtMEPartition);
            rightList.RemoveAt(refer + 1);
        }

        // boot表示部分をUpdateをDisplayし、Listを変更します。
        private void SetDisplay(Int32 uControlType, Boolean isEnable)
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "SetDisplay");

            #endregion

            // Tab用参照情報取得
            BzDlgFunc b = new BzDlgFunc();
            // Shown callers pass UCE_EN or UCE_TAB; a result equal to Count means no panel of that
            // type is in rightList.
            Int32 refer = b.GetUserControlTypeReference(uControlType, rightList);

            if (refer == rightList.Count)
            {
                return;
            }

            if (uControlType == (Int32)BzDlgFunc.BzControlUserControlType.UCE_EN)
            {
                UControlExtMEPartition ucControlExtMEPartition = (UControlExtMEPartition)rightList[refer];
                ucControlExtMEPartition.EnableFlg = isEnable;
                // For the partition panel, the enable flag and the boot check flag are always
                // given the same value.
                ucControlExtMEPartition.IsChkBootFlg = isEnable;
                ucControlExtMEPartition.UpdateDisplay();
                // Together with the RemoveAt below, this writes the same reference back at index
                // refer, so rightList keeps its length.
                rightList.Insert(refer, ucControlExtMEPartition);
            }

            else if (uControlType == (Int32)BzDlgFunc.BzControlUserControlType.UCE_TAB)
            {
                UControlExtMETab ucControlExtMETab = (UControlExtMETab)rightList[refer];
                ucControlExtMETab.IsChkBootFlg = isEnable;
                ucControlExtMETab.UpdateDisplay();
                rightList.Insert(refer, ucControlExtMETab);
            }

            rightList.RemoveAt(refer + 1);
        }

        // ディスク設定部分の有効/無効を設定
        private void EnableControl(Boolean enablePT)
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "EnableControl");

            #endregion

            // SetMode runs last and makes its own SetDisplay call, so its result decides the
            // partition panel's final state: disabled in BD mode, otherwise following m_ChkSave.
            if (enablePT)
            {
                SetDisplay((Int32)BzDlgFunc.BzControlUserControlType.UCE_EN, meEnable.m_ChkSave.EnableFlg);
            }
            else
            {
                SetDisplay((Int32)BzDlgFunc.BzControlUserControlType.UCE_EN, false);
            }

            // モード再設定
            SetMode();
        }

        /// <summary>
        /// ブートの取消し処理
        /// <summary>
        /// <param name="isUndo"> 取消処理:true</param>
        public void UpdateBootPoint(Boolean isUndo)
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "UpdateBootPoint");

            #endregion

            // 画 面初期化
            EnableControl(false);

            // 取消処理が押下された
            if (isUndo)
            {
                // Undo puts the view back into the blue state, recolours the focused row, and then
                // rebuilds the list and buttons.
                EnableControl(false);
                isBlueRadio = true;
                ChangeListImage(true);

                // リスト設定
                SetEnvList(true);

                // ボタン設定
                EnableOperation();
            }
        }

        // OnActiveChanged中にVisibleChanged
        private void UControlExtME_VisibleChanged(object sender, EventArgs e)
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "UControlExtME_VisibleChanged");

            #endregion

            // Each time the control becomes visible the list is rebuilt from clientData, which may
            // have changed while it was hidden.
            if (this.Visible)
            {
                // ブート情報取得
                if (isBlueRadio == false)
                {
                    // Recovers the checkpoint state from the icons still in the list; once true,
                    // the flag is left as is.
                    isBlueRadio = isGetRadioBlueImage();
                }
                // ディスク設定
                InitView();
            }
        }

        /// <summary>
        /// Builds a list whose index is the environment ID. Example: with IDs 0 and 3 named A and
        /// D, the result is A, "", "", D. Entries must come in ascending ID order; a lower ID that
        /// follows a higher one is not added.
        /// </summary>
        private List<string> GetSelectedEnv()
        {
            #region デバッグ用
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "SetNameList");
            #endregion

            List<string> nameList = new List<string>();
            Int32 cEnv = clientData.MultiEnv.Get_ME_EnvListSize();
            Int32 id = 0;
            for (Int32 i = 0; i < cEnv; i++)
            {
                BzClientData_MultiEnvGeneration epd = new BzClientData_MultiEnvGeneration();
                epd = clientData.MultiEnv.Get_ME_GenerationData(i);
                id = epd.ID;
                for (Int32 j = 0; j <= id; j++)
                {
                    // Pads with empty strings until the count reaches the ID, so that the name is
                    // written at index id.
                    if ( nameList.Count < id)
                    {
                        nameList.Add(string.Empty);
                    }
                    else if (nameList.Count == id)
                    {
                        BzClientData_MultiEnvInfo epi = epd.GetGenerationData(0);
                        nameList.Add(epi.Name);
                    }
                }
            }
            return nameList;
        }

        // チェックポイント作成時に色を変更するラジオボタンの回避
        // 開始時に使用した環境が存在しない・使用しなくなった場合の回避処理
        private void ChangeRadioCheck()
        {
            #region デバッグ用
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "ChangeRadioCheck");
            #endregion

            // チェックポイント作成時の使用環境と起動当初の使用環境が同じであればそのまま
            if (this.clientData.MultiEnv.DefaultEnv != this.startEnvID)
            {
                // isFind stays true when the start-up environment no longer exists.
                bool isFind = true;
                var cEnv = clientData.MultiEnv.Get_ME_EnvListSize();
                for (Int32 i = 0; i < cEnv; i++)
                {
                    BzClientData_MultiEnvGeneration epd = new BzClientData_MultiEnvGeneration();
                    epd = clientData.MultiEnv.Get_ME_GenerationData(i);
                    if ( this.startEnvID == epd.ID)
                    {
                        // Example: started with ID 2 and the user picked 5; if entry 2 still
                        // exists, the default goes back to 2, otherwise it becomes -1.
                        clientData.MultiEnv.DefaultEnv = epd.ID;
                        isFind = false;
                        break;
                    }
                }
                if ( isFind)
                {
                    clientData.MultiEnv.DefaultEnv = -1;
                }
            }


        }

        // ListのラジオボタンImageIndexを変更する。
        private void ChangeListImage(bool focusFlg)
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "ChangeListImage");

            #endregion

            // size個ずつEnvironment項目追加
            var maxEnvironment = listEnv.Items.Count;
            // Num is the row that gets the red or blue icon; row 0 means the original entry.
            var Num = 0;

            if (focusFlg)
            {
                if (this.listEnv.FocusedItem == null)
                    return;

                // With focusFlg the focused row is highlighted, as after a radio click.
                Num = this.listEnv.FocusedItem.Index;
            }
            else
            {
                // Without focusFlg the row comes from DefaultEnv, with -1 mapping to row 0.
                if (clientData.MultiEnv.DefaultEnv == -1)
                {
                    Num = 0;
                }
                else
                {
                    var cEnv = clientData.MultiEnv.Get_ME_EnvListSize();
                    for (Int32 i = 0; i < cEnv; i++)
                    {
                        BzClientData_MultiEnvGeneration epd = new BzClientData_MultiEnvGeneration();
                        epd = clientData.MultiEnv.Get_ME_GenerationData(i);
                        // Looks up startEnvID rather than DefaultEnv. After ChangeRadioCheck the
                        // two are equal or DefaultEnv is -1. If no entry matches, Num stays 0 and
                        // the original row is highlighted.
                        if (this.startEnvID == epd.ID)
                        {
                            Num = i + 1;
                            break;
                        }
                    }
                }
            }

            if (Num == 0)
            {
                if (isBlueRadio)
                {
                    listEnv.Items[Num].ImageIndex = ORIGINAL_BLUE;
                }
                else
                {
                    listEnv.Items[Num].ImageIndex = ORIGINAL_RED;
                }

                for (var i = 1; i < maxEnvironment; i++)
                {
                    // Exactly one row gets the active icon; every environment row is set to off
                    // here.
                    listEnv.Items[i].ImageIndex = CHILD_OFF;
                }
            }
            else
            {
                // An environment row is active, so the original row is switched off.
                listEnv.Items[0].ImageIndex = ORIGINAL_OFF;

                for (var i = 1; i < maxEnvironment; i++)
                {
                    if (i == Num)
                    {
                        if (isBlueRadio)
                        {
                            listEnv.Items[i].ImageIndex = CHILD_BLUE;
                        }
                        else
                        {
                            listEnv.Items[i].ImageIndex = CHILD_RED;
                        }
                    }
                    else
                    {
                        listEnv.Items[i].ImageIndex = CHILD_OFF;
                    }
                }
            }
        }

        // ボタンの有効可
        private void EnableOperation()
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "EnableOperation");

            #endregion
 
            // The buttons follow the shared meEnable flags that the child panels and the handlers
            // here set.
            btnAdd.Enabled = meEnable.m_BtnAdd.EnableFlg;
            btnDel.Enabled = meEnable.m_BtnDel.EnableFlg;
            btnEdit.Enabled = meEnable.m_BtnChg.EnableFlg;

            // Calls the owner's undo delegate with false on every refresh.
            delegateUndo(false);

            // 新規環境が存在する場合は追加ボタンとリストを無効にする
            if ( IsExistNewEnv())
            {
                // These flags are cleared after the buttons were already assigned, so they take
                // effect on the next EnableOperation call and for other readers of meEnable.
                meEnable.m_BtnAdd.SetEnableFlg(false);
                meEnable.m_ListEnv.SetEnableFlg(false);
            }
        }
        /// <summary>
        /// An entry counts as new while its checked generation still holds the BZD-0041 text that
        /// btnAdd_Click stored in Date.
        /// </summary>
        private bool IsExistNewEnv()
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "IsExistNewEnv");

            #endregion
            var cEnv = clientData.MultiEnv.Get_ME_EnvListSize();

            for (Int32 i = 0; i < cEnv; i++)
            {
                BzClientData_MultiEnvGeneration epd;
                Int32 numGen;
                epd = clientData.MultiEnv.Get_ME_GenerationData(i);
                numGen = epd.GetGenerationSize();

                // Reads the generation at the index GetGenerationSize returns and compares its
                // Date with the marker text.
                if (epd.GetGenerationData(numGen).Date == NcMessage.GetMessage("BZD-0041"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Called from UpdateChkPoint: add, change and delete are switched off while a checkpoint
        /// is being created and back on when it ends.
        /// </summary>
        private void EnableEnvSave(Boolean isFlg)
        {
            #region デバッグ用

            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "EnableEnvSave");

            #endregion

            // チェックポイント作成時
            if (isFlg == true)
            {
                meEnable.m_BtnAdd.SetEnableFlg(false);
                meEnable.m_BtnChg.SetEnableFlg(false);
                meEnable.m_BtnDel.SetEnableFlg(false);
            }
            else
            {
                meEnable.m_BtnAdd.SetEnableFlg(true);
                meEnable.m_BtnChg.SetEnableFlg(true);
                meEnable.m_BtnDel.SetEnableFlg(true);
            }
            // Applies the new flags to the buttons at once.
            EnableOperation();
        }
        #endregion


        #region Windows Form Designer generated code



        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns the image list, before the base cleanup.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The placeholder list item is cleared by SetEnvList, and the
        /// UserControlType values set here are overwritten by SetRightList.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("test", "Radio_Drive_Red _BackBlank.bmp");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UControlExtME));
            this.grpMulti = new Melvato.Gui.Part.NgGroupBox();
            this.listEnv = new Melvato.Gui.Part.NgListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.imageListBootDrive = new System.Windows.Forms.ImageList(this.components);
            this.btnDel = new Melvato.Gui.Part.NgButton();
            this.btnEdit = new Melvato.Gui.Part.NgButton();
            this.btnAdd = new Melvato.Gui.Part.NgButton();
            this.ucExtMEPartition = new Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg.UControlExtMEPartition();
            this.ucEnvTab = new UControlExtMETab();
            this.grpMulti.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpMulti
            // 
            this.grpMulti.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.grpMulti.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.grpMulti.Controls.Add(this.listEnv);
            this.grpMulti.Controls.Add(this.btnDel);
            this.grpMulti.Controls.Add(this.btnEdit);
            this.grpMulti.Controls.Add(this.btnAdd);
            this.grpMulti.Controls.Add(this.ucExtMEPartition);
            this.grpMulti.Controls.Add(this.ucEnvTab);
            this.grpMulti.Location = new System.Drawing.Point(0, 0);
            this.grpMulti.Name = "grpMulti";
            this.grpMulti.Size = new System.Drawing.Size(588, 264);
            this.grpMulti.TabIndex = 0;
            this.grpMulti.TabStop = false;
            this.grpMulti.Text = "修復対象・対象外設定";
            // 
            // listEnv
            // 
            this.listEnv.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.listEnv.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listEnv.FullRowSelect = true;
            this.listEnv.HideSelection = false;
            listViewItem1.StateImageIndex = 0;
            this.listEnv.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.listEnv.Location = new System.Drawing.Point(8, 16);
            this.listEnv.MultiSelect = false;
            this.listEnv.Name = "listEnv";
            this.listEnv.Size = new System.Drawing.Size(232, 208);
            this.listEnv.SmallImageList = this.imageListBootDrive;
            this.listEnv.TabIndex = 16;
            this.listEnv.UseCompatibleStateImageBehavior = false;
            this.listEnv.View = System.Windows.Forms.View.Details;
            this.listEnv.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listEnv_MouseUp);
            this.listEnv.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listEnv_KeyUp);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "環境一覧";
            this.columnHeader1.Width = 180;
            // 
            // imageListBootDrive
            // 
            this.imageListBootDrive.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBootDrive.ImageStream")));
            this.imageListBootDrive.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListBootDrive.Images.SetKeyName(0, "Radio_Drive_Off _BackBlank.bmp");
            this.imageListBootDrive.Images.SetKeyName(1, "Radio_Drive_Red _BackBlank.bmp");
            this.imageListBootDrive.Images.SetKeyName(2, "Radio_Drive_Blue _BackBlank.bmp");
            this.imageListBootDrive.Images.SetKeyName(3, "Radio_Drive_Off_FrontBlank.bmp");
            this.imageListBootDrive.Images.SetKeyName(4, "Radio_Drive_Red_FrontBlank.bmp");
            this.imageListBootDrive.Images.SetKeyName(5, "Radio_Drive_Blue_FrontBlank.bmp");
            // 
            // btnDel
            // 
            this.btnDel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDel.BackColor = System.Drawing.SystemColors.Control;
            this.btnDel.Location = new System.Drawing.Point(168, 232);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(72, 24);
            this.btnDel.TabIndex = 19;
            this.btnDel.Text = "削除(&D)";
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnEdit.BackColor = System.Drawing.SystemColors.Control;
            this.btnEdit.Location = new System.Drawing.Point(88, 232);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(72, 24);
            this.btnEdit.TabIndex = 18;
            this.btnEdit.Text = "変更(&C)...";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAdd.BackColor = System.Drawing.SystemColors.Control;
            this.btnAdd.Location = new System.Drawing.Point(8, 232);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(72, 24);
            this.btnAdd.TabIndex = 17;
            this.btnAdd.Text = "追加(&A)...";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // ucExtMEPartition
            // 
            this.ucExtMEPartition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.ucExtMEPartition.Location = new System.Drawing.Point(256, 16);
            this.ucExtMEPartition.Name = "ucExtMEPartition";
            this.ucExtMEPartition.Size = new System.Drawing.Size(320, 240);
            this.ucExtMEPartition.TabIndex = 21;
            this.ucExtMEPartition.UserControlType = 0;
            // 
            // ucEnvTab
            // 
            this.ucEnvTab.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.ucEnvTab.Location = new System.Drawing.Point(256, 16);
            this.ucEnvTab.Name = "ucEnvTab";
            this.ucEnvTab.Size = new System.Drawing.Size(320, 240);
            this.ucEnvTab.TabIndex = 20;
            this.ucEnvTab.UserControlType = 1;
            // 
            // UControlExtME
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpMulti);
            this.Name = "UControlExtME";
            this.Size = new System.Drawing.Size(588, 264);
            this.Load += new System.EventHandler(this.UControlExtME_Load);
            this.VisibleChanged += new System.EventHandler(this.UControlExtME_VisibleChanged);
            this.grpMulti.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
