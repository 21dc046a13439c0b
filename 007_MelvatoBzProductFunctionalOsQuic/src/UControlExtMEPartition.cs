/*
 * A WinForms user control that lists the client's disk partitions, with a check image on each row,
 * and lets the user switch each partition's Partition value between 1 and 2 in the shared client
 * data. InitView rebuilds the list from clientData.Information when the control loads, when it
 * becomes visible and when UpdateList is called; it skips format 4 entries and stores each row's
 * data index in its Tag. A click on a row's image flips that row, writes the matching Partition
 * value through SetDiskData, and rebuilds the list. A separate checkbox passes its state to a
 * delegate supplied by the caller and switches meEnable.m_ListEnv on or off; the inherited
 * controlEnableIgnore flag stops the handler from re-entering while the control changes the box
 * itself. The write-only flag properties are read by InitView and EnableControl, so they take
 * effect at the next rebuild.
 */
using System;
using System.Text;
using System.Windows.Forms;

using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;
using Melvato.Gui.Part;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// クイック復元 MiddleWare側で使用するパーティション情報
    /// </summary>
    internal class UControlExtMEPartition : UControlBaseReference
    {
        #region Const

        /// <summary>
        /// チェック情報付け外し用デリゲート
        /// </summary>
        /// <param name="isPoint"></param>
        public delegate void DelegateChkPoint(bool isPoint);

        #endregion Const

        #region Private Member

        /// <summary>
        /// 添付SK双方起動用エディタフラグ
        /// </summary>
        private bool isSkSilentEditor;

        /// <summary>
        /// チェック押下フラグ
        /// </summary>
        private bool changeChkPointFlg;

        /// <summary>
        /// 現在起動している環境をオリジナル環境とするのCheckbox有効フラグ
        /// </summary>
        private bool enableFlg;

        /// <summary>
        /// オリジナル環境指定された場合の判定フラグ
        /// </summary>
        private bool onlyOriginalFlg;

        /// <summary>
        /// チェック情報付け外し用デリゲート
        /// </summary>
        private DelegateChkPoint delegatePoint;

        /// <summary>
        /// 必要なデザイナ変数
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Its columns and items are cleared and rebuilt by InitView, so the designer's columns and
        /// sample row appear only before the first rebuild.
        /// </summary>
        private NgListView listPartition;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        /// <summary>
        /// Row images 0, 1 and 2 are the gray, off and on boxes. A row's ImageIndex is the only
        /// place the UI keeps its check state.
        /// </summary>
        private ImageList imageListCheck;
        private NgCheckBox chkPoint;

        #endregion Private Member

        #region Proeprty

        /// <summary>
        /// チェック情報付け外し用デリゲート プロパティ
        /// </summary>
        internal DelegateChkPoint DelegatePoint
        {
            // Invoked by chkPoint_CheckedChanged on every user change. It must be assigned before
            // the box is toggled, because invoking an unassigned delegate throws
            // NullReferenceException.
            set { this.delegatePoint = value; }
        }

        /// <summary>
        /// 添付SK双方起動用エディタフラグ プロパティ
        /// </summary>
        public bool IsSkSilentEditor
        {
            // When true, InitView builds only the partition-name column and adds no file-system or
            // capacity sub-items. Set it before the next rebuild.
            set { this.isSkSilentEditor = value; }
        }

        /// <summary>
        /// 対象パーティションチェック押下フラグ プロパティ
        /// </summary>
        public bool IsChkBootFlg
        {
            // Read by UpdateDisplay and UpdateCheckedChkPoint. False forces the box unchecked and
            // disabled.
            set { this.changeChkPointFlg = value; }
        }

        /// <summary>
        /// 現在起動している環境をオリジナル環境とするのCheckbox有効フラグ プロパティ
        /// </summary>
        public bool EnableFlg
        {
            // EnableControl ignores this flag when RepairTypeDefault is 2.
            set { this.enableFlg = value; }
        }

        /// <summary>
        /// オリジナル環境指定された場合の判定フラグ プロパティ
        /// </summary>
        public bool OnlyOriginalFlg
        {
            // Gates listPartition.Enabled in EnableControl, and through that whether clicks on a
            // row change any data.
            set { this.onlyOriginalFlg = value; }
        }

        #endregion Proeprty

        #region Public Method

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UControlExtMEPartition()
        {
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "UControlExtMEPartition");

            // Builds the controls, including a designer sample row that InitView clears before the
            // list is first shown.
            this.InitializeComponent();

            // Runs after InitializeComponent, so the default flags are in place before Load
            // triggers the first InitView.
            this.InitializeData();
        }

        #endregion Public Method

        #region Protected Method

        /// <summary>
        /// InitializeData
        /// </summary>
        protected override void InitializeData()
        {
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "InitializeData");

            // The base class runs first, so these defaults overwrite anything it may set on shared
            // state.
            base.InitializeData();

            // changeChkPointFlg is not reset here and keeps the bool default of false until
            // IsChkBootFlg is set.
            this.isSkSilentEditor = false;
            this.enableFlg = true;
            this.onlyOriginalFlg = false;
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Protected Method

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~UControlExtMEPartition()
        {
        }

        #region IUControlBase メンバ

        /// <summary>
        /// 設定取得
        /// </summary>
        public override bool IsCheckSettingData()
        {
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "IsCheckSettingData");

            // Writes the check state of every listed row back into the client data before the
            // method reports its result.
            this.GetSettingData();

            // The result is false in every case; the value of the call is the write-back done by
            // GetSettingData.
            return false;
        }

        /// <summary>
        /// 設定取得
        /// </summary>
        private void GetSettingData()
        {
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "GetSettingData");

            // データ
            BzClientData_Disk udpateDiskData = new BzClientData_Disk();

            // The row count is read once into lpos. Rows hidden by InitView (format 4) are never
            // visited, so their data stays as it is.
            for (int lpos = listPartition.Items.Count, i = 0; i < lpos; i++)
            {
                ListViewItem targetListViewItem = new ListViewItem();
                // The row and its Tag give the image state and the client-data index. The Tag is
                // needed because skipped rows make list positions differ from data indexes.
                targetListViewItem = this.listPartition.Items[i];

                // ディスク情報 index
                int diskDataIndex = (int)this.listPartition.Items[i].Tag;

                // The record is fetched fresh, so SetDiskData compares against the stored
                // Partition value and writes only what differs.
                udpateDiskData = this.clientData.Information.Get_INF_DiskData(diskDataIndex);

                // リストビューの値
                this.SetDiskData(targetListViewItem.ImageIndex, udpateDiskData, diskDataIndex);
            }
        }

        /// <summary>
        /// 配分に合わせたデータの登録
        /// </summary>
        /// <param name="imageIndex">パーティション</param>
        /// <param name="diskData">設定対象のクライアント保持情報</param>
        /// <param name="setIndex">保持Index位置</param>
        private void SetDiskData(int imageIndex, BzClientData_Disk diskData, int setIndex)
        {
            // Image index maps back to Partition as follows: 1 (off) becomes 2, 2 (on) becomes 1.
            // Image 0 (gray) matches no case and leaves the record untouched.
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "SetDiskData");

            // パーティション設定用
            switch (imageIndex)
            {
                case 1:
                    // Set_INF_DiskData is called only when the value actually changes. For
                    // example, a row showing image 1 whose record already holds Partition 2 causes
                    // no write.
                    if (diskData.Partition != 2)
                    {
                        diskData.Partition = 2;
                        this.clientData.Information.Set_INF_DiskData(setIndex, diskData);
                    }

                    break;

                case 2:
                    if (diskData.Partition != 1)
                    {
                        diskData.Partition = 1;
                        this.clientData.Information.Set_INF_DiskData(setIndex, diskData);
                    }

                    break;
            }
        }

        /// <summary>
        /// InitView
        /// </summary>
        private void InitView()
        {
            // Rebuilds both columns and rows from scratch on every call, so list state lives in
            // clientData, never in the ListView.
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "InitView");

            // 言語取得
            string pertitionText = NcMessage.GetMessage("BZD-0044");
            string repairbootTextr = NcMessage.GetMessage("BZD-0045");
            string imageTypeText = NcMessage.GetMessage("BZD-0046");

            // 取得済みリストクリア
            this.listPartition.Items.Clear();

            // 表示用アイテムクリア
            this.listPartition.Columns.Clear();

            // ダイアログ関連
            new BzDlgFunc();

            // リストビューに表示する1列目のヘッダーを作っておく
            ColumnHeader vcColumnHeader = new ColumnHeader();
            // The first column is added in every mode; the other two depend on isSkSilentEditor.
            vcColumnHeader.Text = pertitionText;
            vcColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            vcColumnHeader.Width = 90;
            this.listPartition.Columns.Add(vcColumnHeader);

            // 添付SK双方起動用エディタ以外は列を追加する
            if (isSkSilentEditor == false)
            {
                // These two headers line up with the two sub-items added per row further down
                // under the same condition.
                ColumnHeader vcColumnHeader01 = new ColumnHeader();
                vcColumnHeader01.Text = repairbootTextr;
                vcColumnHeader01.Width = 100;
                this.listPartition.Columns.Add(vcColumnHeader01);

                ColumnHeader vcColumnHeader02 = new ColumnHeader();
                vcColumnHeader02.Text = imageTypeText;
                vcColumnHeader02.Width = 95;
                vcColumnHeader02.TextAlign = HorizontalAlignment.Right;
                this.listPartition.Columns.Add(vcColumnHeader02);
            }

            // カウント
            int onMax = this.clientData.Information.Get_INF_DiskDataSize();

            // クライアントの情報からリストを表示用に登録していく
            for (int i = 0; i < onMax; i++)
            {
                // データ
                BzClientData_Disk tempDisk = this.clientData.Information.Get_INF_DiskData(i);

                // パーティションタイプ
                int partitionType = tempDisk.Partition;

                // 表示専用フォーマット
                int vcFormat = tempDisk.Format;

                // 容量
                long capacity = tempDisk.Capacity;

                // The letter is appended only when non-empty. For example, index 3 with letter "D"
                // shows "3(D)", and index 3 with no letter shows "3".
                string drive = tempDisk.Letter;

                // フォーマット種別 4 のパーティションを省く
                if (vcFormat != 4)
                {
                    // ディスク名
                    StringBuilder sb = new StringBuilder();
                    // The visible name starts with the data index i, not the row position, so
                    // numbering has gaps where format 4 entries were skipped.
                    sb.Append(i.ToString());

                    if (!String.IsNullOrEmpty(tempDisk.Letter))
                    {
                        sb.Append("(");
                        sb.Append(drive);
                        sb.Append(")");
                    }

                    // チェック状態をリストに合わせて切替える
                    int vcImageIndex = this.ChangeListSelect(partitionType, vcFormat);

                    // 1行単位
                    ListViewItem lstItem = new ListViewItem();

                    // パーティション情報を登録
                    lstItem.ImageIndex = vcImageIndex;
                    // The Tag assigned next keeps the data index so GetSettingData and the mouse
                    // handler can find the record again.
                    lstItem.Text = sb.ToString();

                    // データのインデックス位置を登録しておき
                    // 変更時の元情報データを判別するために使用する
                    lstItem.Tag = i;

                    // 添付SK双方起動用エディタの場合は表示しない
                    if (isSkSilentEditor == false)
                    {
                        // FS TextData作成
                        string partitionText = this.SelectFormatText(vcFormat);

                        // FS TextData追加
                        lstItem.SubItems.Add(partitionText);

                        // 容量文字列
                        String capacityStr = string.Format("{0:N0}", capacity);

                        // 容量項目追加
                        lstItem.SubItems.Add(capacityStr);
                    }

                    // パーティションリストに追加
                    this.listPartition.Items.Add(lstItem);
                }
            }

            // コントロール有効
            this.EnableControl();
        }

        /// <summary>
        /// SelectItemImage
        /// </summary>
        /// <param name="partition">Partition</param>
        /// <param name="format">Image format</param>
        /// <returns>Selected image index</returns>
        public int ChangeListSelect(int partition, int format)
        {
            // Converts stored data to a row image: Partition 1 becomes image 2 (on), Partition 2
            // becomes image 1 (off), and any other value becomes 0 (gray).
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "SelectItemImage");

            const int OFF = 0;
            const int FOR_1 = 1;
            const int FOR_2 = 2;

            int listSelect = OFF;

            // フォーマット種別 3, 4 の場合は選択不可にする
            if (format == 3 ||
                format == 4)
            {
                // Formats 3 and 4 always get the gray image. Gray rows are skipped by the click
                // toggle and by SetDiskData, so they cannot be changed from the list.
                return listSelect;
            }

            switch (partition)
            {
                case 1:
                    listSelect = FOR_2;
                    break;

                case 2:
                    listSelect = FOR_1;
                    break;
            }

            // A partition value other than 1 or 2 falls through with OFF (0), the same gray image
            // as a locked row.
            return listSelect;
        }

        /// <summary>
        /// SelectFormatText
        /// </summary>
        /// <param name="format">フォーマット種別</param>
        /// <returns>フォーマット表示文字列</returns>
        public string SelectFormatText(int format)
        {
            // Only the codes 0, 1 and 2 have fixed names. Any other code, such as 3, shows the
            // localized undefined text.
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "SelectFormatText");

            string vcReturn;
            const string FAT16 = "FAT16";
            const string FAT32 = "FAT32";
            const string NTFS = "NTFS";
            // Fetched on every call, even when a fixed name is returned.
            string UNDEFINED = NcMessage.GetMessage("BZD-0267");  // 言語取得

            int vcFormat = format;

            switch (vcFormat)
            {
                case 0:
                    vcReturn = FAT16;
                    break;

                case 1:
                    vcReturn = FAT32;
                    break;

                case 2:
                    vcReturn = NTFS;
                    break;

                default:
                    vcReturn = UNDEFINED;
                    break;
            }

            return vcReturn;
        }

        /// <summary>
        /// MouseUp
        /// </summary>
        private void listPartition_MouseUp(object sender, MouseEventArgs e)
        {
            // The same handler is also wired to the control's own MouseUp in InitializeComponent.
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "listPartition_MouseUp");

            // Only clicks with X below 20, the left image area of a row, toggle it. Clicks are
            // also ignored while EnableControl has disabled the list, which happens whenever
            // onlyOriginalFlg is false.
            if (e.X < 20 && this.listPartition.Enabled)
            {
                // イベントが発生した個所にある項目を取得する
                ListViewItem listItem = this.listPartition.GetItemAt(e.X, e.Y);

                // GetItemAt returns null when the click is below the last row, so empty space does
                // nothing.
                if (listItem != null)
                {
                    // アイテムタイプ
                    int imgType = listItem.ImageIndex;

                    // インデックス位置
                    int onIdx = (int)listItem.Tag;

                    // クライアントデータ 更新用
                    BzClientData_Disk udpateDiskData = new BzClientData_Disk();
                    // The record is read by the Tag index, not the row position, so rows hidden by
                    // InitView do not shift the mapping.
                    udpateDiskData = this.clientData.Information.Get_INF_DiskData(onIdx);

                    // チェック状態の切替
                    switch (imgType)
                    {
                        // Partition=2 => Partition=1
                        case 1:
                            // Worked example: a row showing image 1 (Partition 2) becomes imgType
                            // 2, and SetDiskData then stores Partition 1. Image 0 is left as is
                            // and results in no write.
                            imgType = 2;
                            break;

                        // Partition=1 => Partition=2
                        case 2:
                            imgType = 1;
                            break;
                    }

                    // クライアントデータ変更保持
                    this.SetDiskData(imgType, udpateDiskData, onIdx);

                    // リストビュー更新
                    this.InitView();
                }
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void UpdateList()
        {
            // Rebuilds from the current client data, so edits made elsewhere to clientData appear
            // here.
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "UpdateList");

            this.InitView();
        }

        #endregion 表示静的情報生成

        /// <summary>
        /// UControlEnvPart_Load
        /// </summary>
        private void UControlExtMEPartition_Load(object sender, EventArgs e)
        {
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "UControlEnvPart_Load");

            // First population of the list. It replaces the designer sample row.
            this.InitView();
        }

        /// <summary>
        /// EnableControl
        /// </summary>
        private void EnableControl()
        {
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "EnableControl");

            // RepairTypeDefault 2 disables the checkbox no matter what enableFlg says.
            if (this.clientData.Information.RepairTypeDefault == 2)
            {
                // 修理ブート時には、現在起動状態での環境変更は無効にする
                this.chkPoint.Enabled = false;
            }
            else
            {
                if (this.enableFlg == true)
                {
                    this.chkPoint.Enabled = true;
                }
                else
                {
                    this.chkPoint.Enabled = false;
                }
            }

            // The list accepts clicks only while onlyOriginalFlg is true. Otherwise the rows stay
            // visible but read-only.
            if (onlyOriginalFlg == true)
            {
                this.listPartition.Enabled = true;
            }
            else
            {
                this.listPartition.Enabled = false;
            }
        }

        /// <summary>
        /// チェック情報取得
        /// </summary>
        public bool isGetChkPoint()
        {
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "isGetChkPoint");

            // Reads the live box state. UpdateCheckedChkPoint can have cleared it without the
            // change handler running.
            return this.chkPoint.Checked;
        }

        /// <summary>
        /// 現在起動してい環境をオリジナル環境とするのチェック変更処理
        /// </summary>
        private void chkPoint_CheckedChanged(object sender, EventArgs e)
        {
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "chkPoint_CheckedChanged");

            // The flag is set while this control or UpdateCheckedChkPoint changes the box, so
            // those changes skip the list toggle and the delegate call.
            if (this.controlEnableIgnore == true)
            {
                return;
            }

            // A checked box disables meEnable.m_ListEnv and an unchecked box enables it, so the
            // two are always opposite after a user change.
            if (this.chkPoint.Checked == true)
            {
                // オリジナル環境指定指定時はリスト選択不可
                meEnable.m_ListEnv.SetEnableFlg(false);
            }
            else
            {
                meEnable.m_ListEnv.SetEnableFlg(true);
            }

            // Guarding around the delegate means any change it makes to chkPoint during the call
            // does not re-enter this handler.
            this.controlEnableIgnore = true;

            // チェック情報付け外し
            this.delegatePoint(this.chkPoint.Checked);

            // Cleared afterwards so later user clicks are handled again. If the delegate throws,
            // the flag stays true.
            this.controlEnableIgnore = false;
        }

        #region Public Method

        /// <summary>
        /// 表示更新
        /// </summary>
        public void UpdateDisplay()
        {
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "UpdateDisplay");

            this.UpdateCheckedChkPoint();
            // Overrides what EnableControl set, but only until the next InitView calls
            // EnableControl again.
            this.chkPoint.Enabled = this.changeChkPointFlg;
        }

        /// <summary>
        /// チェック情報入力
        /// </summary>
        public void UpdateCheckedChkPoint()
        {
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "UpdateCheckedChkPoint");

            // Only a false flag touches the box: it is forced unchecked. A true flag leaves the
            // user's current choice as it is.
            if (this.changeChkPointFlg == false)
            {
                // Suppresses chkPoint_CheckedChanged, so this forced uncheck neither toggles
                // meEnable.m_ListEnv nor calls the delegate.
                this.controlEnableIgnore = true;

                this.chkPoint.Checked = this.changeChkPointFlg;

                this.controlEnableIgnore = false;
            }
        }

        #endregion Public Method

        /// <summary>
        /// UControlEnvPart_VisibleChanged
        /// </summary>
        private void UControlExtMEPartition_VisibleChanged(object sender, EventArgs e)
        {
            NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "UControlEnvPart_VisibleChanged");

            // The list is rebuilt only when the control becomes visible, which picks up data and
            // flag changes made while it was hidden; hiding does nothing.
            if (this.Visible)
            {
                this.InitView();
            }
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "test",
            "NTFS",
            "0"}, 0);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UControlExtMEPartition));
            this.listPartition = new Melvato.Gui.Part.NgListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.imageListCheck = new System.Windows.Forms.ImageList(this.components);
            this.chkPoint = new Melvato.Gui.Part.NgCheckBox();
            this.SuspendLayout();
            // 
            // listPartition
            // 
            this.listPartition.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listPartition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listPartition.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            listViewItem1.StateImageIndex = 0;
            this.listPartition.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.listPartition.Location = new System.Drawing.Point(0, 0);
            this.listPartition.Name = "listPartition";
            this.listPartition.Size = new System.Drawing.Size(312, 240);
            this.listPartition.SmallImageList = this.imageListCheck;
            this.listPartition.TabIndex = 34;
            this.listPartition.UseCompatibleStateImageBehavior = false;
            this.listPartition.View = System.Windows.Forms.View.Details;
            this.listPartition.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listPartition_MouseUp);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "パーティション";
            this.columnHeader1.Width = 130;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "ファイルシステム";
            this.columnHeader2.Width = 100;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "容量";
            this.columnHeader3.Width = 80;
            // 
            // imageListCheck
            // 
            this.imageListCheck.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCheck.ImageStream")));
            this.imageListCheck.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListCheck.Images.SetKeyName(0, "ChkBox_Gray.bmp");
            this.imageListCheck.Images.SetKeyName(1, "ChkBox_Off.bmp");
            this.imageListCheck.Images.SetKeyName(2, "ChkBox_On.bmp");
            // 
            // chkPoint
            // 
            this.chkPoint.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.chkPoint.Location = new System.Drawing.Point(0, 216);
            this.chkPoint.Name = "chkPoint";
            this.chkPoint.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.chkPoint.Size = new System.Drawing.Size(312, 24);
            this.chkPoint.TabIndex = 37;
            this.chkPoint.Text = "現在起動している環境をオリジナル環境とする(&O)";
            this.chkPoint.UseVisualStyleBackColor = true;
            this.chkPoint.CheckedChanged += new System.EventHandler(this.chkPoint_CheckedChanged);
            // 
            // UControlExtMEPartition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkPoint);
            this.Controls.Add(this.listPartition);
            this.Name = "UControlExtMEPartition";
            this.Size = new System.Drawing.Size(312, 240);
            this.Load += new System.EventHandler(this.UControlExtMEPartition_Load);
            this.VisibleChanged += new System.EventHandler(this.UControlExtMEPartition_VisibleChanged);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listPartition_MouseUp);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
