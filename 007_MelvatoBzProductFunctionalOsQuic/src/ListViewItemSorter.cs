/*
 * Orders ListView rows by comparing the text of one sub-item column as strings, integers or
 * date-times, with an optional second column to break ties. It also marks the sorted column's
 * header with a triangle for the current direction. The SetColumn variants update column, order
 * and prevColumn and rewrite header text. Compare reads column, order and the tie-break settings
 * on every call, so a change takes effect on the next sort.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    public class ListViewItemSorter : IComparer
	{
		private const string ASCENDING_MARK = " △";
		private const string DESCENDING_MARK = " ▽";

		public enum SortOrder
		{
			Ascending,
			Descending,
		};
		public enum CompareMode
		{
			String,
			Integer,
			DateTime,
		}

		/// <summary>
		/// Characters stripped from the end of a header to remove an earlier mark; any trailing
		/// space, △ or ▽ that belongs to the header text itself is stripped as well.
		/// </summary>
		private static char[] DEL_MARK = new char[] { ' ', '▽', '△' };

		/// <summary>
		/// 比較で使う列を返します
		/// </summary>
		public int Column
		{
			get { return this.column; }
		}

		/// <summary>
		/// 比較で使うソート順を返したり、設定したりします
		/// </summary>
		public SortOrder Order
		{
			get { return order; }
			set { order = value; }
		}

		/// <summary>
		/// 比較で一致だったときにさらに使う列を返したり、設定したりします。
		/// </summary>
		public int PrimaryColumn
		{
			get { return primaryColumn; }
			set { primaryColumn = value; }
		}

		/// <summary>
		/// 比較の種類を返したり、設定したりします。
		/// </summary>
		public CompareMode Mode
		{
			get { return mode; }
			set { mode = value; }
		}

		/// <summary>
		/// プライマリ列の比較の種類を返したり、設定したりします。
		/// </summary>
		public CompareMode PrimaryColMode
		{
			get { return primaryColMode; }
			set { primaryColMode = value; }
		}

		public bool IgnoreCase
		{
			get { return ignoreCase; }
			set { ignoreCase = value; }
		}

		public ListViewItemSorter() : base()
		{
			this.Init(0, SortOrder.Ascending, CompareMode.String);
		}

		/// <summary>
		/// primaryColumn -1 turns tie-breaking off, and prevColumn -1 marks that no column has been
		/// set yet, which SetColumn and SetColumn02 check so their first call does not flip the
		/// order.
		/// </summary>
		protected void Init(int col, SortOrder odr, CompareMode cmpMode)
		{
			this.column = col;
			this.order = odr;
			this.mode = cmpMode;

			this.primaryColMode = CompareMode.String;	// これらを明確にしておけば、単一列にしたほうがいいときはPrimaryColumn = -1とすればいい
			this.primaryColumn = -1;
			this.prevColumn = -1;
			this.ignoreCase = true;
		}

		/// <summary>
		/// 二つの listviewitemを比較して、大小を返します。
		/// </summary>
		/// <param name="src"></param>
		/// <param name="dest"></param>
		/// <returns></returns>
		public int Compare(object src, object dest)
		{
			int d = 0;

			d = this.compareColumn(src, dest, this.column, this.mode);

			// プライマリ列が指定されていて、指定されているプライマリ列で比較が一致してる時、プライマリ列でも比較しとく
			if (d == 0 && primaryColumn != -1 && this.column != this.primaryColumn)
			{
				// The tie-break runs only when the main column compares equal, a primary column is
				// set and it differs from the main one.
				d = this.compareColumn(src, dest, this.primaryColumn, this.primaryColMode);
			}

			// The sign is flipped after the tie-break, so descending reverses both columns: if
			// column 1 ties and primary column 0 gives -1, descending returns 1.
			if (this.order == SortOrder.Descending)
			{
				d = -d;
			}

			return d;
		}
		/// <summary>
		/// Returns 0, meaning equal, when either row has fewer than col + 1 sub-items; for example,
		/// with col 2, a row holding two sub-items makes every comparison 0.
		/// </summary>
		public int compareColumn(object src, object dest, int col, CompareMode cmpMode)
		{
			int d = 0;
			ListViewItem item1 = (ListViewItem)src;
			ListViewItem item2 = (ListViewItem)dest;
			if (item1.SubItems.Count < (col + 1) || item2.SubItems.Count < (col + 1))
			{
				return 0; // nullが返るよりは…v0.36
			}

			switch (cmpMode)
			{
				case CompareMode.String:
					// With ignoreCase, string.Compare(..., true) ignores case under the current
					// culture's rules; otherwise an ordinal char-code comparison is used, where
					// "B" sorts before "a".
					if (this.ignoreCase == true)
					{
						d = string.Compare(item1.SubItems[col].Text, item2.SubItems[col].Text, true);
					}
					else
					{
						d = string.Compare(item1.SubItems[col].Text, item2.SubItems[col].Text, StringComparison.Ordinal);
					}
					break;
				case CompareMode.Integer:
					int i1, i2;
					// Commas are removed before parsing, so "1,234" becomes 1234; text that fails
					// to parse leaves the value 0, so it ranks as zero.
					Int32.TryParse(item1.SubItems[col].Text.Replace(",", ""), out i1);
					Int32.TryParse(item2.SubItems[col].Text.Replace(",", ""), out i2);
					d = i1 - i2;
					break;
				case CompareMode.DateTime:
					DateTime d1, d2;
					// A cell not matching the exact "yyyy/MM/dd HH:mm:ss" pattern keeps the
					// default DateTime.MinValue, so empty or malformed cells sort before every
					// valid date.
					d1 = new DateTime();
					d2 = new DateTime();
					try
					{
						d1 = DateTime.ParseExact(item1.SubItems[col].Text, "yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
					}
					catch (Exception)
					{
					}
					try
					{
						d2 = DateTime.ParseExact(item2.SubItems[col].Text, "yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
					}
					catch (Exception)
					{
					}
					d = DateTime.Compare(d1, d2);
					break;
			}
			return d;
		}

		/// <summary>
		/// クリックされた列を設定して、さらに昇順、降順も逆に設定します。
		/// </summary>
		/// <param name="newColumn"></param>
		/// <param name="list">力技で昇順、降順を表示させるためになぜか必要だった。。</param>
		public void SetColumn(int newColumn, ListView list)
		{
			// 同じ列がクリックされたかを調べる。また、初回は逆転しない
			if (column == newColumn && this.prevColumn != -1)
			{
				// 昇順、降順を逆に設定する。
				if (order == SortOrder.Ascending)
				{
					// On a new sorter, SetColumn(0) keeps ascending because prevColumn is -1 and
					// then sets prevColumn to 0, so a second SetColumn(0) switches to descending;
					// choosing a different column keeps the current order.
					order = SortOrder.Descending;
				}
				else if (order == SortOrder.Descending)
				{
					order = SortOrder.Ascending;
				}
			}

			// Only the previously sorted column's header loses its mark, and only if that index
			// exists in list.Columns.
			if (0 <= this.column && this.column < list.Columns.Count)
			{
				// 前の昇順、降順表示を削除
				list.Columns[this.column].Text = list.Columns[this.column].Text.TrimEnd(DEL_MARK);
			}

			// 列の情報を記憶する
			this.prevColumn = this.column;
			// prevColumn is saved before column changes so that later calls know a column has
			// already been set.
			this.column = newColumn;

			// 列に△▽を追加して、昇順、降順が判別できるように
			if (order == SortOrder.Ascending)
			{
				list.Columns[this.column].Text = list.Columns[this.column].Text + ASCENDING_MARK;
			}
			else
			{
				list.Columns[this.column].Text = list.Columns[this.column].Text + DESCENDING_MARK;
			}
		}

        /// <summary>
        /// Sorts by newColumn but puts the mark on dispColumn after stripping marks from every
        /// header, so the marked column can differ from the compared one.
        /// </summary>
        public void SetColumn02(int newColumn, int dispColumn, ListView list)
        {
            // 同じ列がクリックされたかを調べる。
            if (column == newColumn && this.prevColumn != -1)
            {
                // 昇順、降順を逆に設定する。
                if (order == SortOrder.Ascending)
                {
                    order = SortOrder.Descending;
                }
                else if (order == SortOrder.Descending)
                {
                    order = SortOrder.Ascending;
                }
            }

            // 前の昇順、降順表示を削除
            for (int idx = 0; idx < list.Columns.Count; idx++)
            {
                list.Columns[idx].Text = list.Columns[idx].Text.TrimEnd(DEL_MARK);
            }

            // 列の情報を記憶する
            this.prevColumn = this.column;
            this.column = newColumn;

            // 列に△▽を追加して、昇順、降順が判別できるように
            if (order == SortOrder.Ascending)
            {
                list.Columns[dispColumn].Text = list.Columns[dispColumn].Text + ASCENDING_MARK;
            }
            else
            {
                list.Columns[dispColumn].Text = list.Columns[dispColumn].Text + DESCENDING_MARK;
            }
        }

        /// <summary>
        /// Never flips order: it moves the mark to newColumn and keeps the current direction.
        /// </summary>
        public void SetColums03(int newColumn, ListView list)
        {
            if (0 <= this.column && this.column < list.Columns.Count)
            {
                // 前の昇順、降順表示を削除
                list.Columns[this.column].Text = list.Columns[this.column].Text.TrimEnd(DEL_MARK);
            }

            // 列の情報を記憶する
            this.prevColumn = this.column;
            this.column = newColumn;

            // 列に△▽を追加して、昇順、降順が判別できるように
            if (order == SortOrder.Ascending)
            {
                list.Columns[this.column].Text = list.Columns[this.column].Text + ASCENDING_MARK;
            }
            else
            {
                list.Columns[this.column].Text = list.Columns[this.column].Text + DESCENDING_MARK;
            }
        }

        private int column; // 比較対象の列
		private int primaryColumn; // 比較に使うプライマリ列
		private SortOrder order;    // ソート順
		private CompareMode mode;	// 比較の種類
		private CompareMode primaryColMode;	// プライマリ比較の種類
		/// <summary>
		/// Holds -1 only until the first SetColumn-family call; afterwards it holds the previous
		/// column and is read only as the first-call flag.
		/// </summary>
		private int prevColumn;
		private bool ignoreCase;	// 大文字小文字の比較をするのか
    }
}
