/*
 * Shows the client's disk partitions in a list view and lets the user switch each one between
 * recovery target and non-target by clicking its check image. InitView reads every disk entry from
 * clientData.Information, skips entries with format 4, and tags each row with its disk index,
 * while ChangeListSelect turns partition and format into an image index. A click on the image
 * flips that index, SetDiskData writes the matching Partition value back, and InitView rebuilds
 * the list, which also happens on Load, VisibleChanged and UpdateList. IsSkSilentEditor hides the
 * format and capacity columns from the next rebuild on.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Text;

using Melvato.Common;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.BzProduct.Process.Agent;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// 修復対象・対象外設定単数　コントロール。
    /// </summary>
    internal partial class UControlExtSingle : UControlBaseReference
    {
        /// <summary>
        /// コサイレント編集画面か。
        /// </summary>
        private Boolean isSkSilentEditor = false;

        /// <summary>
        /// コサイレント編集画面かを設定する。
        /// </summary>
        public Boolean IsSkSilentEditor
        {
            // Write-only, and InitializeData resets it to false during construction, so set it
            // after creating the control; only InitView reads it, so a change shows at the next
            // rebuild.
            set { isSkSilentEditor = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UControlExtSingle()
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "UControlExtSingle");

            InitializeComponent();

            // Runs after InitializeComponent so the designer's controls already exist; it is the
            // override below, which also runs the base class setup first.
            InitializeData();
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~UControlExtSingle()
        {
        }

        /// <summary>
        /// データを初期化する。
        /// </summary>
        protected override void InitializeData()
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "InitializeData");

            base.InitializeData();
            isSkSilentEditor = false;
            // Records this control's kind in the inherited userControlType field.
            userControlType = BzDlgFunc.UC_EXTSINGLE;
        }

        /// <summary>
        /// 画面情報が正しいかのチェック
        /// </summary>
        /// <returns>True:エラーあり</returns>
        public override Boolean IsCheckSettingData()
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "IsCheckSettingData");

            //------------------------ 設定値のチェック。
            this.GetSettingData();

            // Always reports no error; the only effect of this check is the write-back done by
            // GetSettingData.
            return false;

        }

        /// <summary>
        /// 引数で指定したクライアントデータのディスク情報に対して、リストビューの
        /// チェック状態を設定する。
        /// </summary>
        private void GetSettingData()
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "GetSettingData");

            BzClientData_Disk diskData = new BzClientData_Disk();

            // The row count is read once into index before looping. Rows are not one per disk
            // entry, since InitView skips format 4, so each row's Tag rather than its position
            // gives the disk index.
            for (Int32 index = this.listPartition.Items.Count, i = 0; i < index; i++)
            {
                ListViewItem item = new ListViewItem();
                item = this.listPartition.Items[i];
                // InitView stores the disk index i in Tag, so the cast expects an Int32 there.
                Int32 setIndex = (Int32)this.listPartition.Items[i].Tag;
                diskData = clientData.Information.Get_INF_DiskData(setIndex);
                // Writes back the Partition value implied by the row's current image; rows already
                // in step with the stored data produce no write in SetDiskData.
                SetDiskData(item.ImageIndex, diskData, setIndex);
            }
        }

        /// <summary>
        /// ディスクデータを設定する。
        /// </summary>
        /// <param name="imageIndex">リストビューのイメージインデックス</param>
        /// <param name="diskData">ディスクデータ</param>
        /// <param name="setIndex">設定する配列の添字</param>
        private void SetDiskData(Int32 imageIndex, BzClientData_Disk diskData, Int32 setIndex)
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "SetDiskData");

            // The inverse of ChangeListSelect: image 1 (Off) means Partition 2 and image 2 (On)
            // means Partition 1, while image 0 (gray) or any other value changes nothing.
            switch (imageIndex)
            {
                case 1:
                    if (diskData.Partition != 2)
                    {
                        diskData.Partition = 2;
                        // The setter is only called when the value actually differs, so an
                        // unchanged row causes no write.
                        clientData.Information.Set_INF_DiskData(setIndex, diskData);
                    }
                    break;
                case 2:
                    if (diskData.Partition != 1)
                    {
                        diskData.Partition = 1;
                        clientData.Information.Set_INF_DiskData(setIndex, diskData);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// ロード時の処理
        /// </summary>
        /// <param name="sender"> </param>
        /// <param name="e"> </param>
        private void UControlPartSingle_Load(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "UControlPartSingle_Load");

            InitView();
        }

        /// <summary>
        /// 画面を表示する
        /// </summary>
        private void InitView()
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "InitView");

            // =========== メッセージの取得
            String msgNo = NcMessage.GetMessage("BZD-0044"); // BZD-0044 = パーティション
            String msgSetting = NcMessage.GetMessage("BZD-0045"); // BZD-0045 = 対象・対象外
            String msg_size = NcMessage.GetMessage("BZD-0046"); // BZD-0046 = 容量
            // =========== 初期化
            this.listPartition.Items.Clear();
            // Columns are cleared as well, because the designer's three columns are replaced and
            // the column set depends on isSkSilentEditor.
            this.listPartition.Columns.Clear();
            BzDlgFunc func = new BzDlgFunc();
            // =========== カラム挿入
            ColumnHeader colHeadNo = new ColumnHeader();// カラムヘッダー。
            colHeadNo.Text = msgNo;
            colHeadNo.TextAlign = HorizontalAlignment.Left;
            colHeadNo.Width = 90;
            this.listPartition.Columns.Add(colHeadNo);
            // サイレント編集画面表示時は、パーティション番号とパーティションのみ表示する。
            if (!this.isSkSilentEditor)
            {
                ColumnHeader colHeadSetting = new ColumnHeader();// カラムヘッダー2。
                colHeadSetting.Text = msgSetting;
                colHeadSetting.Width = 100;
                this.listPartition.Columns.Add(colHeadSetting);
                ColumnHeader colHeadCapacity = new ColumnHeader();// カラムヘッダー3。
                colHeadCapacity.Text = msg_size;
                colHeadCapacity.Width = 95;
                colHeadCapacity.TextAlign = HorizontalAlignment.Right;
                this.listPartition.Columns.Add(colHeadCapacity);
            }

            // =========== データ取得
            Int32 diskDataSize = clientData.Information.Get_INF_DiskDataSize();
            BzClientData_Disk diskData = new BzClientData_Disk();
            Int32 setPartition;
            Int32 setFormat;
            Int64 setCapacity;
            String setLetter;
            // Covers every entry counted by Get_INF_DiskDataSize; i serves both as the row label
            // and as the disk index kept in Tag.
            for (Int32 i = 0; i < diskDataSize; i++)
            {
                diskData = clientData.Information.Get_INF_DiskData(i);
                setPartition = diskData.Partition;
                setFormat = diskData.Format;
                setCapacity = diskData.Capacity;
                setLetter = diskData.Letter;
                // パーティションフォーマットが「空」の場合は、表示しない。
                if (setFormat != 4)
                {
                    // パーティション番号、(ドライブ文字)を表示
                    StringBuilder sb = new StringBuilder();
                    // Label is the disk index plus the drive letter in parentheses when one
                    // exists, e.g. index 1 with letter "D" gives "1(D)", and with no letter just
                    // "1".
                    sb.Append(i.ToString());
                    if (!string.IsNullOrEmpty(diskData.Letter))
                    {
                        sb.Append("(");
                        sb.Append(setLetter);
                        sb.Append(")");
                    }
                    // Format 3 gets the gray image 0 here; format 4 never reaches this point.
                    Int32 imageIndex = this.ChangeListSelect(setPartition, setFormat);
                    ListViewItem lvi = new ListViewItem();
                    lvi.ImageIndex = imageIndex;
                    lvi.Text = sb.ToString();
                    // Keeping the disk index in Tag lets GetSettingData and listPart_MouseUp find
                    // the entry even though skipped format-4 entries shift row positions.
                    lvi.Tag = i;

                    // サイレント編集画面表示時は、パーティション番号とパーティションのみ表示する。
                    if (!this.isSkSilentEditor)
                    {
                        // ファイルフォーマットの表示形式を選択する
                        String format = this.SelectFormatText(setFormat);
                        lvi.SubItems.Add(format);
                        // 容量を上4桁ごとに','で区切る
                        String capacity = String.Format("{0:N0}", setCapacity);
                        // N0 gives group separators and no decimals in the current culture, e.g.
                        // 10240 becomes "10,240" where the separator is a comma.
                        lvi.SubItems.Add(capacity);
                    }
                    // 追加
                    this.listPartition.Items.Add(lvi);
                }
            }
        }// void InitView()

        /// <summary>
        /// リストボックスの、イメージ添え字を決める
        /// </summary>
        /// <param name="partition">パーティション</param>
        /// <param name="format">フォーマット</param>
        /// <returns>imageの添字</returns>
        public Int32 ChangeListSelect(Int32 partition, Int32 format)
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "SelectItemImage");

            Int32 number = 0;
            // Formats 3 and 4 always get image 0 whatever the partition, and because the click
            // handler and SetDiskData leave 0 alone, such rows cannot be toggled.
            if (format == 3 || format == 4)
            {
                return number;
            }

            // Partition values other than 1 and 2 also fall through and yield 0.
            switch (partition)
            {
                case 1:
                    number = 2; // 対象のイメージを指定
                    break;

                case 2:
                    number = 1; // 対象外のイメージを指定
                    break;
            }
            return number;
        }

        /// <summary>
        /// フォーマットフラグを表示形式に変える
        /// <param name="format">フォーマットフラグ</param>
        /// </summary>
        public String SelectFormatText(Int32 format)
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "SelectFormatText");

            String formatText;

            // Format 3 and any value above 2 go to the default branch and show message BZD-0267.
            switch (format)
            {
                case 0:
                    formatText = "FAT16";
                    break;
                case 1:
                    formatText = "FAT32";
                    break;
                case 2:
                    formatText = "NTFS";
                    break;
                default:
                    formatText = NcMessage.GetMessage("BZD-0267"); // 不明
                    break;
            }
            return formatText;
        }

        /// <summary>
        /// マウスボタンを離したとき
        /// </summary>
        /// <param name="sender"> </param>
        private void listPart_MouseUp(object sender, MouseEventArgs e)
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "listPart_MouseUp");

            //---------- 画面が操作不可なら、処理しない。
            if (!this.Enabled)
            {
                return;
            }

            // Only clicks within 20 pixels of the list's left edge, where the check image is
            // drawn, toggle a row; clicks further right only select it.
            if (e.X < 20)
            {
                // ----- 条件チェックから、setIndexの設定まで - - - - - - - - -
                // クリックされたアイテムを選択(条件)  ここから (FrmBzDialog_Part.csから)
                ListViewItem item = this.listPartition.GetItemAt(e.X, e.Y);
                // GetItemAt gives null when the click lands below the last row, for example in
                // empty list space.
                if ((item == null))
                    return;

                Int32 imageIndex = item.ImageIndex;
                Int32 setIndex = (Int32)item.Tag;
                BzClientData_Disk diskData = new BzClientData_Disk();
                diskData = clientData.Information.Get_INF_DiskData(setIndex);

                // Swaps Off (1) and On (2) while gray (0) stays 0. Example: a row showing image 1
                // for Partition 2 becomes 2, and SetDiskData then stores Partition 1.
                if (imageIndex == 1)
                {
                    imageIndex = 2;
                }
                else if (imageIndex == 2)
                {
                    imageIndex = 1;
                }
                SetDiskData(imageIndex, diskData, setIndex);

                // The list is rebuilt from the stored data instead of editing the row, so the
                // image shown comes from ChangeListSelect and reflects what was actually saved.
                InitView();
                // １行ごとの処理終了
            }// if  ここまで (FrmBzDialog_Part.csから)
        }

        /// <summary>
        /// リストビューを更新する。
        /// </summary>
        public void UpdateList()
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "UpdateList");

            InitView();
        }

        /// <summary>
        /// UControlExtSingleにVisibleが設定された時
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">EventArgs</param>
        private void UControlExtSingle_VisibleChanged(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "UControlPartSingle_VisibleChanged");

            // Rebuilds on every visibility change, showing or hiding, so changes to
            // IsSkSilentEditor or the client data since the last build appear when the control is
            // shown.
            this.InitView();
        }
    }
}
