/*
 * Shows the e-learning courses of one security-check result item in a read-only grid and lets the
 * user run an NG cancellation on a chosen course. Before showing the form, the caller sets SecItem
 * and ResultXml and passes in an ImageList. Load adds one row per ElearningCourse in list order,
 * so a grid row index is also the course index. Row events enable the NG cancel button based on
 * the course's state. A confirmed cancellation updates the course and its row in place, sets
 * IsUpdate, and takes over ResultXml and agentSession from the child dialog. Closing re-reads
 * SecItem from ResultXml.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.BzProduct.Common;
using Melvato.Common;
using Melvato.Gui.Part;
using System.Reflection;
using System.Windows.Forms;
using System;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// 詳細結果情報（教育）ダイアログフォームクラス
    /// </summary>
    public partial class ElearningDetailDialog : Form
    {
        #region フィールド

        /// <summary>
        /// 更新操作で使用するエージェント通信データ。
        /// </summary>
        public BzAgentSession agentSession = null;

        /// <summary>
        /// アイコン保持フィールド
        /// </summary>
        private ImageList imageList;

        #endregion

        #region プロパティ

        /// <summary>
        /// 結果情報XML保持プロパティ
        /// </summary>
        public SecResultXml ResultXml { get; set; }

        /// <summary>
        /// 結果情報管理用クラス
        /// </summary>
        public SecItemData SecItem { get; set; }

        /// <summary>
        /// 画面情報更新フラグ
        /// （NG解除を行う場合Trueとする）
        /// </summary>
        public bool IsUpdate { get; set; }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// 詳細結果情報ダイアログのコンストラクタ
        /// </summary>
        /// <param name="imageList">アイコン格納イメージリスト</param>
        public ElearningDetailDialog(ImageList imageList)
        {
            this.InitializeComponent();
            // The image list is held as given, and its images are picked by course Code.
            this.imageList = imageList;
        }
        #endregion

        #region イベント

        /// <summary>
        /// ロード時の処理
        /// </summary>
        /// <param name="sender">イベントの発生元(ElearningDetailDialog)</param>
        /// <param name="e">イベントデータ(EventArgs)</param>
        private void ElearningDetailDialog_Load(object sender, EventArgs e)
        {
            // Dates in columns 4 and 5 use this date-only format. The NG cancellation time in
            // column 10 uses the date-time format built on the next line.
            string dateFormat = NcCultureInfo.GetDateFormat(NcCultureInfo.DatePattern.SevenCharacterYear);
            string dateTimeFormat = NcCultureInfo.GetDateTimeFormat(NcCultureInfo.DatePattern.SevenCharacterYear, NcCultureInfo.TimePattern.SecondCharacterIgnored);

            // Rows must stay in the same order as ElearningCourse. The grid is unsortable and
            // users cannot add or delete rows. The handlers below index the list with
            // SelectedRows[0].Index.
            foreach (var eIt in this.SecItem.detail.Elearning.ElearningCourse)
            {
                // 行追加
                var row = new DataGridViewRow();
                // CreateCells gives the row the grid's twelve columns, so the Cells indexes below
                // follow the designer's column order.
                row.CreateCells(this.dataGridView);

                // Code 99 has no image of its own and reuses image 3. Any other Code is used
                // directly as an image index, so it must be below the image count.
                if (eIt.Code == 99)
                {
                    row.Cells[0].Value = imageList.Images[3];
                }
                else
                {
                    row.Cells[0].Value = imageList.Images[eIt.Code];
                }
                row.Cells[1].Value = SecCommon.GetRstString(eIt.Code);
                row.Cells[2].Value = eIt.CourseName;
                row.Cells[3].Value = eIt.Explanation;
                row.Cells[4].Value = eIt.LearningStartDate.ToString(dateFormat);
                row.Cells[5].Value = eIt.LearningEndDate.ToString(dateFormat);
                row.Cells[6].Value = eIt.ProgressRate;
                row.Cells[7].Value = eIt.TestPassOrFail;

                // Score and NgCancellationDate are nullable. When they are null, their cells stay
                // empty instead of showing a default.
                if (eIt.Score != null)
                {
                    row.Cells[8].Value = eIt.Score.Value;
                }

                row.Cells[9].Value = eIt.QuestionAnswerState;

                if (eIt.NgCancellationDate != null)
                {
                    row.Cells[10].Value = eIt.NgCancellationDate.Value.ToString(dateTimeFormat);
                }

                row.Cells[11].Value = eIt.NgCancellationReason;

                this.dataGridView.Rows.Add(row);
            }


            // If a row is selected once filling is done, the NG cancel button is set from that
            // row. CurrentCell is then cleared so the grid starts with no current cell.
            if(this.dataGridView.SelectedRows.Count != 0)
            {
                ChangeNgCancelButtonEnable(this.dataGridView.SelectedRows[0].Index);
                this.dataGridView.CurrentCell = null;
            }
        }

        /// <summary>
        /// NG解除クリック時の処理
        /// </summary>
        /// <param name="sender">イベントの発生元(NgNavigateButton)</param>
        /// <param name="e">イベントデータ(EventArgs)</param>
        private void btnNgCancel_Click(object sender, EventArgs e)
        {
            // With no selected row, the handler only logs and returns.
            if (this.dataGridView.SelectedRows.Count == 0)
            {
                // 選択 行数0
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "Not select DataGridViewRow");
                return;
            }

            // The child dialog receives the whole ResultXml and the course found at the selected
            // row's index.
            ElearningNgCancelDialog eNgfm = new ElearningNgCancelDialog();
            // 結果情報XMLの情報一式を渡す
            eNgfm.ResultXml = this.ResultXml;
            // 選択行の対象e-learning情報を渡す
            eNgfm.elData = this.SecItem.detail.Elearning.ElearningCourse[this.dataGridView.SelectedRows[0].Index];

            // ダイアログ表示
            DialogResult ret = eNgfm.ShowDialog();

            // Any result other than OK leaves the course, the grid and IsUpdate unchanged.
            if (ret != DialogResult.OK)
            {
                // OK以外はキャンセル
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "ElearningNgCancelDialog is Canceled.");
                return;
            }

            // 状態のみ差し替え
            this.SecItem.detail.Elearning.ElearningCourse[this.dataGridView.SelectedRows[0].Index].Code = 1;
            // Code has just been set to 1. The cancellation date and reason returned in the child
            // dialog's elData are now copied into the same list entry.
            this.SecItem.detail.Elearning.ElearningCourse[this.dataGridView.SelectedRows[0].Index].NgCancellationDate = eNgfm.elData.NgCancellationDate;
            this.SecItem.detail.Elearning.ElearningCourse[this.dataGridView.SelectedRows[0].Index].NgCancellationReason = eNgfm.elData.NgCancellationReason;


            // The row is refreshed from the updated entry. With Code now 1, the icon becomes image
            // 1 and the status text becomes GetRstString(1).
            this.dataGridView.SelectedRows[0].Cells[0].Value = this.imageList.Images[this.SecItem.detail.Elearning.ElearningCourse[this.dataGridView.SelectedRows[0].Index].Code];
            this.dataGridView.SelectedRows[0].Cells[1].Value = SecCommon.GetRstString(this.SecItem.detail.Elearning.ElearningCourse[this.dataGridView.SelectedRows[0].Index].Code);

            string dateTimeFormat = NcCultureInfo.GetDateTimeFormat(NcCultureInfo.DatePattern.SevenCharacterYear, NcCultureInfo.TimePattern.SecondCharacterIgnored);
            // Value is read directly, so this step relies on the child dialog having set
            // NgCancellationDate when it returned OK.
            this.dataGridView.SelectedRows[0].Cells[10].Value = this.SecItem.detail.Elearning.ElearningCourse[this.dataGridView.SelectedRows[0].Index].NgCancellationDate.Value.ToString(dateTimeFormat);
            this.dataGridView.SelectedRows[0].Cells[11].Value = this.SecItem.detail.Elearning.ElearningCourse[this.dataGridView.SelectedRows[0].Index].NgCancellationReason;

            // 画面情報更新フラグON
            this.IsUpdate = true;

            // These public members pass the child dialog's ResultXml and agentSession on to
            // whoever reads this form after it closes. btnClose_Click rebuilds SecItem from this
            // ResultXml.
            this.ResultXml = eNgfm.ResultXml;
            agentSession = eNgfm.agentSession;

        }

        /// <summary>
        /// 行に入った段階で発生するイベントに紐づく処理
        /// </summary>
        /// <param name="sender">イベントの発生元(NgDataGridView)</param>
        /// <param name="e">イベントデータ(DataGridViewCellEventArgs)</param>
        private void dataGridView_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // RowEnter recomputes the button state for the row being entered. RowLeave only ever
            // disables the button.
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "RowEnter event occured. RowIndex: {0}", e.RowIndex);

            this.ChangeNgCancelButtonEnable(e.RowIndex);
        }

        /// <summary>
        /// 行から出た後に発生するイベントに紐づく処理
        /// </summary>
        /// <param name="sender">イベントの発生元(NgDataGridView)</param>
        /// <param name="e">イベントデータ(DataGridViewCellEventArgs)</param>
        private void dataGridView_RowLeave(object sender, DataGridViewCellEventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "RowLeave event occured. RowIndex: {0}", e.RowIndex);

            // Leaving a row while another row stays selected keeps the current state, because the
            // next RowEnter sets it again.
            if (this.dataGridView.SelectedRows.Count == 0)
            {
                this.btnNgCancel.Enabled = false;
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// NG解除ボタンのEnable操作
        /// </summary>
        /// <param name="index">対象行のインデックス</param>
        private void ChangeNgCancelButtonEnable(int index)
        {
            // The button is enabled for Code 99, for Code 3, or for any course that already has an
            // NG cancellation date. For example, Code 3 with no date enables it and Code 1 with no
            // date disables it. Code 1 after a cancellation carries a date, so it enables the
            // button.
            if (this.SecItem.detail.Elearning.ElearningCourse[index].Code == 99 ||
                this.SecItem.detail.Elearning.ElearningCourse[index].Code == 3 ||
                this.SecItem.detail.Elearning.ElearningCourse[index].NgCancellationDate != null)
            {

                this.btnNgCancel.Enabled = true;
            }
            else
            {
                this.btnNgCancel.Enabled = false;
            }
        }


        /// <summary>
        /// 閉じるボタンクリック時の処理
        /// </summary>
        /// <param name="sender">イベントの発生元(NgOkButton)</param>
        /// <param name="e">イベントデータ(EventArgs)</param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // btnClose has DialogResult.Cancel, so the form closes after this handler runs. First,
            // SecItem is reset to the first item of the e_learning category in ResultXml. If
            // several categories match, the last one wins; if none match, SecItem keeps its value.
            foreach (var cat in this.ResultXml.CategoryList)
            {
                if (cat.id == BzSecCommonDefine.TypeCategory.e_learning)
                {
                    this.SecItem = cat.Item[0];
                }
            }
        }

        #endregion
    }
}
