/*
 * Extends the WinForms DataGridView with behaviour resembling a ListView, and with several
 * helpers. Focus changes swap selection colours, and a dotted focus rectangle is drawn across the
 * whole current row. A mouse press can be held back so that a selected row can start a RowDrag
 * event instead of changing the selection. Clipboard output is narrowed to CSV and plain text.
 * Sorting can go through GenericComparer, and blank rows can be painted below the data. A burst of
 * SelectionChanged events is turned into one SelectionChangeCommitted event on Application.Idle.
 * Repainting or all message handling can be suspended, and filter columns can be cleared or
 * toggled.
 */
using Melvato.Gui.CompoundPart;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Data.SqlTypes;
using Image = System.Drawing.Image;
using Melvato.Util.Collections;

namespace Melvato.Gui.Part
{
    [ToolboxBitmap(typeof(DataGridView))]
    public class NgDataGridView : DataGridView
    {
        /// <summary>
        /// Row index of the current cell, recorded by OnCurrentCellChanged when
        /// EnableFocusCompatibility is on. A value of -1 means no row has been recorded yet, and
        /// the focus handlers then skip their repaint.
        /// </summary>
        private int _currentRowIndex = -1;
        /// <summary>
        /// SelectedRows count seen by the previous OnSelectionChanged. It starts at -1, so the
        /// first change never triggers the full repaint that a shrinking selection causes.
        /// </summary>
        private int _currentRowSelectCount = -1;
        /// <summary>
        /// Cell saved by OnLostFocus when HideSelection and ReadOnly are both set. OnGotFocus
        /// restores it only if it still belongs to this grid and sits on a row with index 0 or
        /// higher.
        /// </summary>
        private DataGridViewCell _currentCell;
        /// <summary>
        /// Row under the pointer when a drag was armed in OnMouseDown. OnMouseUp checks it against
        /// Rows.Count before replaying the press.
        /// </summary>
        private int _clickedRow = -1;
        /// <summary>
        /// Rectangle of size SystemInformation.DragSize centred on the press point. Rectangle.Empty
        /// means no drag is pending, and a move outside a non-empty rectangle starts RowDrag.
        /// </summary>
        private Rectangle _dragBounds = Rectangle.Empty;
        private bool _enableDragDrop;
        private bool _suppressDragSelection;
        /// <summary>
        /// Mouse-down arguments kept so that OnMouseUp can pass a held-back press to the base class
        /// when no drag happened.
        /// </summary>
        private MouseEventArgs _mouseDownArgs;
        /// <summary>
        /// While false, WndProc passes no message at all to the base class. BeginUpdate and
        /// EndUpdate toggle it.
        /// </summary>
        private volatile bool isUpdate = true;

        /// <summary>
        /// Win32 SendMessage, used only by SetRedraw.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Sets the defaults that the designer attributes below expect, such as focus compatibility
        /// on and clipboard override on. InitializeComponent creates the container that Dispose
        /// later releases.
        /// </summary>
        public NgDataGridView()
            :base()
        {
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            InitializeComponent();
            this.StandardTab = true;
            this.EnableFocusCompatibility = true;
            this.EnableOutOfSelection = false;
            this.HideSelection = false;
            this.OverrideClipboardCopy = true;
            this.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        }

        #region Property
        /// <summary>
        /// Read only by OnPaint, and it has an effect there only when CellBorderStyle is Single.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(false)]
        [Description("実データが存在しない領域についてもグリッド線を表示するかどうかを設定または取得します。DataGridViewAutoSizeColumnsMode.Fill の場合に有効です。")]
        public bool EnsureGridLines { get; set; }

        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("一覧表示に使用するイメージ要素を格納します。")]
        public ImageList ImageList { get; set; }

        /// <summary>
        /// Gates the selection colour swap in the focus handlers, the row invalidation on
        /// current-cell and selection changes, and the custom focus rectangle painted in
        /// OnRowPostPaint.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("フォーカス時の動作表現を ListView 互換に設定します。")]
        public bool EnableFocusCompatibility { get; set; }

        /// <summary>
        /// When false, a mouse press whose hit-test type is None (empty grid area) clears the
        /// selection and the current cell before the base handler runs.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("範囲外選択を有効にするか否かを指定します。")]
        public bool EnableOutOfSelection { get; set; }

        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("ドラッグ＆ドロップ機能を有効にするか否かを指定します。")]
        public bool EnableDragDrop
        {
            get
            {
                return this._enableDragDrop;
            }
            set {this._enableDragDrop = value;}
        }

        /// <summary>
        /// When true, a press on any row arms a drag and is still passed to the base class at once.
        /// When false, only a press on an already selected row arms a drag, and that press is held
        /// back until mouse up.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("ドラッグ＆ドロップ中のセル選択を抑止するか否かを指定します。")]
        public bool SuppressDragSelection
        {
            get
            {
                return this._suppressDragSelection;
            }
            set { this._suppressDragSelection = value;}
        }

        /// <summary>
        /// Works only together with ReadOnly: the current cell is removed on focus loss and put
        /// back on focus gain.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("コントロールがフォーカスされていないときに、選択されているアイテムの強調表示を中止します。")]
        public bool HideSelection { get; set; }

        /// <summary>
        /// When true, the GetClipboardContent override keeps only the CSV, Text and UnicodeText
        /// formats of the base result.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("クリップボードコピーの挙動をオーバライドします。")]
        public bool OverrideClipboardCopy { get; set; }

        /// <summary>
        /// Read by OnSortCompare. NotSortable makes all rows compare equal, Programmatic sends
        /// every column through GenericComparer, and Automatic does so only for columns whose own
        /// SortMode is Programmatic.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(DataGridViewColumnSortMode.Automatic)]
        [Description("並び替え方法の統制値を指定します。既定値は DataGridViewColumnSortMode.Automatic (.NET標準に準拠) です。 ")]
        public DataGridViewColumnSortMode SortMode { get; set; }

        /// <summary>
        /// When false, OnSorted clears the sort glyph of every non-Automatic column other than the
        /// sorted one.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("複数の表示列に対し並び替えを同時に行うかどうかを指定します。既定値は false です。")]
        public bool MultiSort { get; set; }
        #endregion

        #region Event
        /// <summary>
        /// Raised once from IdleSelectionChanged after any number of SelectionChanged events that
        /// occur before the application next goes idle.
        /// </summary>
        [Browsable(true)]
        [Category("Action")]
        [Description("選択状態変更が完了した時点で発生します。")]
        public event EventHandler SelectionChangeCommitted;
        protected virtual void OnSelectionChangeCommitted(EventArgs e)
        {
            if (this.SelectionChangeCommitted != null)
                this.SelectionChangeCommitted(this, e);
        }

        /// <summary>
        /// Raised by OnMouseMove with the current SelectedRows collection as the item.
        /// </summary>
        [Category("Action")]
        [Description("ドラッグ開始イベントです。")]
        public event ItemDragEventHandler RowDrag;

        /// <summary>
        /// Raised only through the internal OnFilterChanged, so code outside this assembly can
        /// subscribe to it but cannot raise it. The grouping events below work the same way.
        /// </summary>
        [Category("Action")]
        [Description("フィルタ条件変更イベントです。")]
        public event CollectionChangeEventHandler FilterChanged;

        [Category("Action")]
        [Description("グルーピングカラム変更前イベントです。")]
        public event ItemCheckEventHandler GroupingChanging;

        [Category("Action")]
        [Description("グルーピングカラム変更後イベントです。")]
        public event ItemCheckEventHandler GroupingChanged;

        /// <summary>
        /// Raised from OnKeyDown for Enter with no modifiers. A handler that sets Handled keeps the
        /// base DataGridView from processing the key.
        /// </summary>
        [Browsable(true)]
        [Category("Action")]
        [Description("Enter キーが押された時点で発生するイベントです。")]
        public event KeyEventHandler PreviewEnterKey;
        protected virtual void OnPreviewEnterKey(KeyEventArgs e)
        {
            if (this.PreviewEnterKey != null)
                this.PreviewEnterKey(this, e);
        }

        #endregion

        #region Method
        /// <summary>
        /// Copies three formats of the base clipboard object into a new DataObject, so any other
        /// format the base object carries is not copied. When the override is off or
        /// ClipboardCopyMode is Disable, the base result is returned unchanged, and a null base
        /// result is also passed through.
        /// </summary>
        public override DataObject GetClipboardContent()
        {
            if (OverrideClipboardCopy && this.ClipboardCopyMode != DataGridViewClipboardCopyMode.Disable)
            {
                DataObject result = base.GetClipboardContent();
                if (result != null)
                {
                    DataObject data = new DataObject();
                    data.SetData(DataFormats.CommaSeparatedValue, false, result.GetData(DataFormats.CommaSeparatedValue));
                    data.SetData(DataFormats.Text, false, result.GetData(DataFormats.Text));
                    data.SetData(DataFormats.UnicodeText, false, result.GetData(DataFormats.UnicodeText));
                    return data;
                }
                else
                    return result;
            }
            else
                return base.GetClipboardContent();
        }

        /// <summary>
        /// Builds CSV and tab-separated text from this grid's cells. Each flag set in state
        /// (Selected, Displayed, Visible) adds a filter, and a flag that is not set imposes
        /// nothing. Any exception leads to a null result, and Disable mode also returns null.
        /// </summary>
        public DataObject GetClipboardContent(DataGridViewClipboardCopyMode mode, DataGridViewElementStates state)
        {
            try
            {
                if (mode == DataGridViewClipboardCopyMode.Disable)
                    return null;

                // Values of these types have no text form, so both header texts and cells of these
                // value types are left out.
                Type[] nonTextValueTypes = new Type[]
                {
                    typeof(Image),
                    typeof(Icon)
                };

                // Keyed by insertion count (0, 1, 2, ...), so the later loop from 0 to Count-1
                // emits the lines in the order they were added.
                Dictionary<int, List<string>> cells = new Dictionary<int, List<string>>();

                // A header line is added only in FullRowSelect with EnableAlwaysIncludeHeaderText.
                // It applies the Displayed and Visible filters to the columns but ignores
                // Selected.
                if ((SelectionMode == DataGridViewSelectionMode.FullRowSelect) && (mode == DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText))
                {
                    List<string> headerTexts = new List<string>();
                    foreach (DataGridViewColumn column in this.Columns)
                    {
                        if (((state & DataGridViewElementStates.Displayed) != DataGridViewElementStates.Displayed) || column.Displayed)
                        {
                            if ((state & DataGridViewElementStates.Visible) != DataGridViewElementStates.Visible || column.Visible)
                            {
                                if (!Array.Exists<Type>(nonTextValueTypes, (Type x) => { return x == column.ValueType; }))
                                    headerTexts.Add((column.HeaderText == null) ? "" : column.HeaderText);
                            }
                        }
                    }
                    cells.Add(cells.Count, headerTexts);
                }

                foreach (DataGridViewRow row in this.Rows)
                {
                    List<string> cellValues = new List<string>();
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        // Cells of a row whose Index is negative are skipped.
                        if (row.Index >= 0)
                        {
                            if ((((state & DataGridViewElementStates.Selected) != DataGridViewElementStates.Selected) || cell.Selected)
                                && ((((state & DataGridViewElementStates.Displayed) != DataGridViewElementStates.Displayed) || cell.Displayed)
                                && (((state & DataGridViewElementStates.Visible) != DataGridViewElementStates.Visible) || cell.Visible)))
                            {
                                if (!Array.Exists<Type>(nonTextValueTypes, (Type x) => { return x == cell.ValueType; }))
                                {
                                    // Icon-text cells contribute the text from their TryParse, or
                                    // an empty string when TryParse returns false.
                                    if (cell is DataGridViewIconTextCell)
                                    {
                                        string textValue = string.Empty;
                                        cellValues.Add(((DataGridViewIconTextCell)cell).TryParse(out textValue) ? textValue : "");
                                    }
                                    else
                                        cellValues.Add((cell.FormattedValue == null) ? ((cell.Value == null) ? "" : cell.Value.ToString()) : cell.FormattedValue.ToString());
                                }
                            }
                        }
                    }
                    // A row with no cell passing the filters produces no line, so unselected rows
                    // do not leave blank lines when Selected is in state.
                    if (cellValues.Count > 0)
                        cells.Add(cells.Count, cellValues);
                }

                StringBuilder csv = new StringBuilder();
                StringBuilder text = new StringBuilder();
                // Values are joined as they are, with no quoting or escaping. For example,
                // selected cells "a" and "b" in one row with state Selected|Visible give the CSV
                // line "a,b" and the text line "a" tab "b", each followed by a line break.
                for (int i = 0; i < cells.Count; i++)
                {
                    csv.AppendLine(string.Join(",", cells[i].ToArray()));
                    text.AppendLine(string.Join("\t", cells[i].ToArray()));
                }
                DataObject clip = new DataObject();
                clip.SetData(DataFormats.CommaSeparatedValue, false, csv.ToString());
                clip.SetData(DataFormats.Text, false, text.ToString());
                clip.SetData(DataFormats.UnicodeText, false, text.ToString());
                return clip;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// With drag and drop on, a press on an eligible row records the row, the drag rectangle
        /// and the arguments. If SuppressDragSelection is off, the method returns before the base
        /// handler, so a multi-row selection survives the press and can be dragged. A press
        /// elsewhere clears _dragBounds and is processed normally.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (_enableDragDrop)
            {
                int currentRowIndex = this.HitTest(e.X, e.Y).RowIndex;
                if ((currentRowIndex >= 0)
                    && (currentRowIndex < this.Rows.Count)
                    && (_suppressDragSelection || this.SelectedRows.Contains(this.Rows[currentRowIndex])))
                {
                    _clickedRow = currentRowIndex;
                    Size dragSize = SystemInformation.DragSize;
                    _dragBounds = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
                    _mouseDownArgs = e;
                    if (!_suppressDragSelection)
                        return;
                }
                else
                    _dragBounds = Rectangle.Empty;
            }
            // Clicking empty space below or beside the cells clears both the selection and the
            // current cell when out-of-range selection is disabled.
            if (!this.EnableOutOfSelection)
            {
                var hitTestInfo = this.HitTest(e.X, e.Y);
                if (hitTestInfo.Type == DataGridViewHitTestType.None)
                {
                    ClearSelection();
                    CurrentCell = null;
                }
            }
            if(e != null)
                base.OnMouseDown(e);
        }

        /// <summary>
        /// With drag enabled, moving over a non-row area cancels the pending drag. Holding the left
        /// button and leaving _dragBounds raises RowDrag. _dragBounds is not cleared here, so each
        /// further move outside it raises RowDrag again while the button stays down.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this._enableDragDrop)
            {
                int currentRowIndex = this.HitTest(e.X, e.Y).RowIndex;
                if (currentRowIndex < 0)
                {
                    this._dragBounds = Rectangle.Empty;
                }
                else if (((e.Button & MouseButtons.Left) == MouseButtons.Left)
                    && _dragBounds != Rectangle.Empty
                    && !_dragBounds.Contains(e.X, e.Y))
                {
                    ItemDragEventArgs args = new ItemDragEventArgs(MouseButtons.Left, this.SelectedRows);
                    OnRowDrag(args);
                }
            }

        }

        /// <summary>
        /// A release still inside _dragBounds means no drag took place, so the held-back press is
        /// replayed to the base class before the release and the click selects as usual. In
        /// SuppressDragSelection mode the press already reached the base class, and this replays it
        /// once more.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if ((this._enableDragDrop)
                && _dragBounds.Contains(e.X, e.Y)
                && (_clickedRow >= 0)
                && (_clickedRow < this.Rows.Count))
            {
                if (_mouseDownArgs != null)
                    base.OnMouseDown(_mouseDownArgs);
                _mouseDownArgs = null;
            }
            if(e != null)
                base.OnMouseUp(e);
        }

        protected virtual void OnRowDrag(ItemDragEventArgs e)
        {
            if (this.RowDrag != null)
                this.RowDrag(this, e);
        }

        /// <summary>
        /// Restores the normal selection colours from DefaultCellStyle and repaints. It also puts
        /// back the cell removed by OnLostFocus before the base handler runs.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (this.EnableFocusCompatibility)
            {
                this.RowsDefaultCellStyle.SelectionBackColor = this.DefaultCellStyle.SelectionBackColor;
                this.RowsDefaultCellStyle.SelectionForeColor = this.DefaultCellStyle.SelectionForeColor;

                if (this._currentRowIndex != -1)
                    this.Invalidate();
            }

            if (this.HideSelection && this.ReadOnly && this._currentCell != null
                && this._currentCell.DataGridView == this && this._currentCell.RowIndex >= 0)
            {
                this.CurrentCell = this._currentCell;
            }

            base.OnGotFocus(e);
        }

        /// <summary>
        /// Greys the selection with SystemColors.Control and ControlText, as an unfocused list
        /// looks. With HideSelection and ReadOnly, it saves the current cell and then clears it, in
        /// that order, so OnGotFocus can restore it.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            if (this.EnableFocusCompatibility)
            {
                this.RowsDefaultCellStyle.SelectionBackColor = SystemColors.Control;
                this.RowsDefaultCellStyle.SelectionForeColor = SystemColors.ControlText;

                if (this._currentRowIndex != -1)
                    this.Invalidate();
            }

            if (this.HideSelection && this.ReadOnly)
            {
                this._currentCell = this.CurrentCell;
                this.CurrentCell = null;
            }

            base.OnLostFocus(e);
        }

        /// <summary>
        /// Invalidates the previously current row so that the focus rectangle drawn in
        /// OnRowPostPaint is erased. It then records the new row, which is -1 when there is no
        /// current cell.
        /// </summary>
        protected override void OnCurrentCellChanged(EventArgs e)
        {
            if (this.EnableFocusCompatibility)
            {
                if (this._currentRowIndex != -1)
                {
                    this.InvalidateRow(this._currentRowIndex);
                }
                
                this._currentRowIndex = this.CurrentCellAddress.Y;
            }
            base.OnCurrentCellChanged(e);
        }

        /// <summary>
        /// A shrinking but non-empty selection repaints the whole grid, since rows that were
        /// deselected may lie anywhere. The IsBusy flag subscribes to Application.Idle only once.
        /// For example, a Shift+click that fires several SelectionChanged events still produces a
        /// single SelectionChangeCommitted.
        /// </summary>
        protected override void OnSelectionChanged(EventArgs e)
        {
            if (this.EnableFocusCompatibility)
            {
                if (_currentRowSelectCount > this.SelectedRows.Count && this.SelectedRows.Count > 0)
                {
                    this.Invalidate();
                }
                this._currentRowSelectCount = this.SelectedRows.Count;
            }
            base.OnSelectionChanged(e);
            if (!IsBusy)
            {
                IsBusy = true;
                System.Windows.Forms.Application.Idle += IdleSelectionChanged;
            }
        }

        /// <summary>
        /// True while IdleSelectionChanged is subscribed to Application.Idle and has not yet run.
        /// </summary>
        bool IsBusy;
        /// <summary>
        /// Unsubscribes first so that it runs once per burst. It clears IsBusy before raising the
        /// event, so selection changes made by a handler schedule a fresh commit.
        /// </summary>
        protected virtual void IdleSelectionChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.Application.Idle -= IdleSelectionChanged;

            IsBusy = false;

            OnSelectionChangeCommitted(EventArgs.Empty);
        }

        /// <summary>
        /// Removes the built-in cell focus part, so the only focus cue in full-row mode is the
        /// rectangle across the whole row drawn after painting.
        /// </summary>
        protected override void OnRowPrePaint(DataGridViewRowPrePaintEventArgs e)
        {
            if(this.EnableFocusCompatibility && this.SelectionMode == DataGridViewSelectionMode.FullRowSelect && this.StandardTab)
                e.PaintParts &= ~DataGridViewPaintParts.Focus;
            
            base.OnRowPrePaint(e);
        }

        /// <summary>
        /// Draws a focus cue across the whole current row, but only while the grid is focused and
        /// that row is selected.
        /// </summary>
        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);

            if (this.EnableFocusCompatibility && this.SelectionMode == DataGridViewSelectionMode.FullRowSelect && this.StandardTab && this.Focused)
            {
                if (e.RowIndex == this.CurrentCellAddress.Y
                    && (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected)
                {
                    // Calculate the bounds of the row
                    bool firstCellFrozen = (this.Columns.GetColumnCount(DataGridViewElementStates.Frozen) > 0);
                    // For example, with RowHeadersWidth 41, visible columns of 100 and 150, and a
                    // horizontal offset of 30, the rectangle starts at x 42 and is 220 wide.
                    Rectangle rowBounds = new Rectangle(
                        (RowHeadersVisible ? RowHeadersWidth : e.RowBounds.Left) + 1,
                        e.RowBounds.Top,
                        this.Columns.GetColumnsWidth(DataGridViewElementStates.Visible) - this.HorizontalScrollingOffset,
                        e.RowBounds.Height);

                    // Paint the focus rectangle on the row
                    if (RowHeadersVisible || firstCellFrozen || HorizontalScrollBar == null || !HorizontalScrollBar.Visible)
                    {
                        ControlPaint.DrawFocusRectangle(e.Graphics, rowBounds);
                    }
                    else
                    {
                        // When the grid is scrolled horizontally with no row headers or frozen
                        // columns, only the top and bottom dotted lines are drawn, so no left edge
                        // appears at the scrolled-off border. The bottom line sits one pen width
                        // above rowBounds.Bottom.
                        using (Pen p = new Pen(Color.Black, 1f))
                        {
                            p.DashStyle = DashStyle.Dot;

                            e.Graphics.DrawLine(p, rowBounds.Left, rowBounds.Top, rowBounds.Right, rowBounds.Top);

                            e.Graphics.DrawLine(p, rowBounds.Left, rowBounds.Bottom - p.Width, rowBounds.Right, rowBounds.Bottom - p.Width);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws imitation empty rows below the last real row. It renders one row into a bitmap and
        /// stamps it repeatedly. The height of every row is assumed to be RowTemplate.Height.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (this.EnsureGridLines && this.CellBorderStyle == DataGridViewCellBorderStyle.Single)
            {
                int rowHeight = RowTemplate.Height;
                // For example, a header 23 high, rows 22 high and 5 rows give 133. A control 300
                // high then leaves (300-133)/22 = 7 whole blank rows.
                int borderHeight = this.ColumnHeadersHeight + rowHeight * this.RowCount;
                int blankRows = (this.Height - borderHeight) / rowHeight;

                // Nothing is drawn when less than one full row of space remains.
                if (blankRows < 1) return;

                int width = this.Width - 2;

                Rectangle borderRect = new Rectangle(0, 0, width, rowHeight);
                Rectangle innerRect = new Rectangle(1, 1, width - 2, rowHeight);
                Rectangle headerRect = this.RowHeadersVisible
                    ? new Rectangle(2, 2, this.RowHeadersWidth - 3, rowHeight)
                    : Rectangle.Empty;

                using (Pen gridLinePen = new Pen(this.GridColor, 1))
                using (Bitmap bmp = new Bitmap(width, rowHeight))
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    Brush cellbackBrush = new SolidBrush(this.DefaultCellStyle.BackColor);
                    g.DrawRectangle(gridLinePen, borderRect);
                    g.FillRectangle(cellbackBrush, innerRect);
                    cellbackBrush.Dispose();

                    if (this.RowHeadersVisible)
                    {
                        Brush headerbackBrush = new SolidBrush(this.RowHeadersDefaultCellStyle.BackColor);
                        g.FillRectangle(headerbackBrush, headerRect);
                        headerbackBrush.Dispose();
                    }

                    // Vertical lines start at the row-header edge and advance by the width of each
                    // visible column, in Columns index order.
                    int rightEdge = this.RowHeadersVisible ? this.RowHeadersWidth - 1 : 0;

                    for (int j = 0; j < this.ColumnCount; j++)
                    {
                        if (this.Columns[j].Visible)
                        {
                            g.DrawLine(gridLinePen, new Point(rightEdge, 0), new Point(rightEdge, rowHeight));
                            rightEdge += this.Columns[j].Width;
                        }
                    }

                    // Stamps blankRows+1 copies. The last copy is drawn with an explicit height
                    // equal to the space left above DisplayRectangle's bottom, less 2, so the
                    // partial row at the bottom is filled too.
                    for (int i = 0; i < blankRows + 1; i++)
                    {
                        if (i == blankRows)
                            e.Graphics.DrawImage(bmp, 1, borderHeight + i * rowHeight,
                                bmp.Width, this.DisplayRectangle.Height - (borderHeight + i * rowHeight) - 2);
                        else
                            e.Graphics.DrawImage(bmp, 1, borderHeight + i * rowHeight);
                    }
                }
            }
        }

        /// <summary>
        /// The base call first raises SortCompare for handlers. For NotSortable and Programmatic,
        /// the result set here replaces whatever a handler set.
        /// </summary>
        protected override void OnSortCompare(DataGridViewSortCompareEventArgs e)
        {
            base.OnSortCompare(e);
            switch (this.SortMode)
            {
                case DataGridViewColumnSortMode.NotSortable:
                    e.SortResult = 0;
                    e.Handled = true;
                    break;
                case DataGridViewColumnSortMode.Programmatic:
                    try
                    {
                        // On an InvalidCastException or FormatException, the comparison is retried
                        // on the values' strings with '%', backslash, '$' and spaces trimmed from
                        // both ends, so "50%" is compared as "50". If the retry fails too,
                        // SortResult keeps its earlier value. Other exceptions are caught and
                        // dropped, and Handled is still set.
                        e.SortResult = new GenericComparer(e.Column.ValueType).Compare(e.CellValue1, e.CellValue2, true);
                    }
                    catch(Exception exception)
                    {
                        if (exception is InvalidCastException || exception is FormatException)
                        {
                            try
                            {
                                e.SortResult = new GenericComparer(e.Column.ValueType).Compare(e.CellValue1.ToString().Trim(new char[] { '%', '\\', '$', ' ' }),
                                    e.CellValue2.ToString().Trim(new char[] { '%', '\\', '$', ' ' }), true);
                            }
                            catch
                            {
                                
                            }
                        }
                    }
                    e.Handled = true;
                    break;
                case DataGridViewColumnSortMode.Automatic:
                default:
                    // In Automatic mode, only a column marked Programmatic and having a ValueType
                    // is compared here. Other columns keep the outcome of the base class and any
                    // handler.
                    if (e.Column.SortMode == DataGridViewColumnSortMode.Programmatic
                        && e.Column.ValueType != null)
                    {
                        try
                        {
                            e.SortResult = new GenericComparer(e.Column.ValueType).Compare(e.CellValue1, e.CellValue2, true);
                        }
                        catch (Exception exception)
                        {
                            if (exception is InvalidCastException || exception is FormatException)
                            {
                                try
                                {
                                    e.SortResult = new GenericComparer(e.Column.ValueType).Compare(e.CellValue1.ToString().Trim(new char[] { '%', '\\', '$', ' ' }),
                                        e.CellValue2.ToString().Trim(new char[] { '%', '\\', '$', ' ' }), true);
                                }
                                catch
                                {

                                }
                            }
                        }
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// When single-column sorting is in force, it clears the glyph on every other column whose
        /// SortMode is not Automatic. A failure to change a glyph is ignored.
        /// </summary>
        protected override void OnSorted(EventArgs e)
        {
            base.OnSorted(e);
            if (!this.MultiSort)
            {
                int index = (this.SortedColumn != null) ? this.SortedColumn.Index : -1;
                SortOrder order = this.SortOrder;
                foreach (DataGridViewColumn column in this.Columns)
                {
                    if (column.Index != index && column.SortMode != DataGridViewColumnSortMode.Automatic)
                    {
                        try
                        {
                            if (column.HeaderCell.SortGlyphDirection != SortOrder.None)
                                column.HeaderCell.SortGlyphDirection = SortOrder.None;
                        }
                        catch
                        {
                            // Ignore
                        }
                    }
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyData must equal Return exactly, so Shift+Enter or Ctrl+Enter bypasses the preview
            // event.
            if (e.KeyData == Keys.Return && this.PreviewEnterKey != null)
                OnPreviewEnterKey(e);

            if (!e.Handled)
                base.OnKeyDown(e);
        }

        /// <summary>
        /// Stops every window message from reaching the control, including painting and input,
        /// until EndUpdate is called. EndUpdate does not repaint by itself.
        /// </summary>
        [Obsolete("描画更新だけを止める場合は SetRedraw(false)を使用してください。このメソッドを使用すると全ての WndProc メッセージが伝播しません。")]
        public void BeginUpdate()
        {
            isUpdate = false;
        }

        public void EndUpdate()
        {
            isUpdate = true;
        }

        /// <summary>
        /// While isUpdate is false, the message is dropped without calling the base handler.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            if (isUpdate)
            {
                try
                {
                    // An exception of base message handling (own overrides, user event handlers) is
                    // reported as an unhandled exception of the UI thread, as for any other control.
                    base.WndProc(ref m);
                }
                catch (Exception ex)
                {
                    Application.OnThreadException(ex);
                }
            }
        }

        /// <summary>
        /// Sends message 11 to the window handle, with wParam 1 followed by Refresh when b is true,
        /// or with wParam 0 and no repaint when b is false. Calls must be paired so that drawing
        /// resumes.
        /// </summary>
        public void SetRedraw(bool b)
        {
            if (b)
            {
                SendMessage(this.Handle, 11, new IntPtr(1), IntPtr.Zero);
                Refresh();
            }
            else
                SendMessage(this.Handle, 11, IntPtr.Zero, IntPtr.Zero);
        }

        [Browsable(false)]
        [DefaultValue(ScrollBars.None)]
        public ScrollBars CurrentScrollBars
        {
            // Visible vertical and horizontal bars combine to Both. A bar that is null or hidden
            // does not count.
            get
            {
                ScrollBars bars = System.Windows.Forms.ScrollBars.None;
                if (this.VerticalScrollBar != null && this.VerticalScrollBar.Visible)
                    bars = ScrollBars.Vertical;
                if (this.HorizontalScrollBar != null && this.HorizontalScrollBar.Visible)
                    bars = (bars == ScrollBars.Vertical) ? ScrollBars.Both : ScrollBars.Horizontal;

                return bars;
            }
        }

        /// <summary>
        /// Exposes the protected scroll bars to outside callers. Any other orientation value gives
        /// null.
        /// </summary>
        public ScrollBar GetScrollBar(Orientation orientation)
        {
            switch (orientation)
            {
                case System.Windows.Forms.Orientation.Horizontal:
                    return this.HorizontalScrollBar;
                case Orientation.Vertical:
                    return this.VerticalScrollBar;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Calls the static RemoveFilter once, for the first visible filter column, and stops
        /// whether or not it throws. Redraw is suspended meanwhile, and the selection and current
        /// cell are always cleared, even when there is no filter column.
        /// </summary>
        public void ResetFilter()
        {
            this.SetRedraw(false);
            foreach (DataGridViewColumn column in this.Columns)
            {
                if (column is DataGridViewAutoFilterTextBoxColumn && column.Visible)
                {
                    try
                    {
                        DataGridViewAutoFilterTextBoxColumn.RemoveFilter(this);
                        break;
                    }
                    catch
                    {
                        break;
                    }
                }
            }
            this.ClearSelection();
            this.CurrentCell = null;
            this.SetRedraw(true);
        }

        /// <summary>
        /// When hiding, the filter is removed once before the first column is switched off. If
        /// RemoveFilter throws, resetFlag stays false, so the next filter column tries again.
        /// FilteringEnabled is written only on columns whose state actually changes, and errors per
        /// column are ignored.
        /// </summary>
        public void ShowFilter(bool visible)
        {
            bool resetFlag = false;
            this.SetRedraw(false);
            foreach (DataGridViewColumn column in this.Columns)
            {
                if (column is DataGridViewAutoFilterTextBoxColumn && column.Visible)
                {
                    DataGridViewAutoFilterTextBoxColumn textboxCol = column as DataGridViewAutoFilterTextBoxColumn;
                    if (textboxCol != null)
                    {
                        try
                        {
                            //　フィルタを非表示にするのでフィルタ解除
                            if (!resetFlag && !visible)
                            {
                                DataGridViewAutoFilterTextBoxColumn.RemoveFilter(this);
                                resetFlag = true;
                            }

                            //　必要なカラムに対してのみフィルタ表示を変更
                            if ((visible && !textboxCol.FilteringEnabled) || (!visible && textboxCol.FilteringEnabled))
                                textboxCol.FilteringEnabled = visible;
                        }
                        catch
                        {
                        }
                    }
                }
            }
            this.ClearSelection();
            this.CurrentCell = null;
            this.SetRedraw(true);
        }

        internal virtual void OnFilterChanged(CollectionChangeEventArgs e)
        {
            if (this.FilterChanged != null)
                this.FilterChanged(this, e);
        }

        internal virtual void OnGroupingChanging(ItemCheckEventArgs e)
        {
            if (this.GroupingChanging != null)
                this.GroupingChanging(this, e);
        }

        internal virtual void OnGroupingChanged(ItemCheckEventArgs e)
        {
            if (this.GroupingChanged != null)
                this.GroupingChanged(this, e);
        }
        #endregion

        /// <summary>
        /// Creates the container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
    }
}
