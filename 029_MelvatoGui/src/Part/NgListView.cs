using System.ComponentModel;
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
	/// <summary>
	/// ListView that can let one column take the width the other columns leave free.
	/// </summary>
	public class NgListView : ListView
	{
		/// <summary>
		/// How the columns are sized when the list view is resized.
		/// </summary>
		public enum AutoSizeColumnsModeStyle
		{
			None = 0,
			Fill = 1
		}

		private System.ComponentModel.IContainer components;

		public NgListView()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// With Fill, the column DefaultFillColumn takes the free width whenever the control is resized.
		/// </summary>
		[Category("Layout")]
		[DefaultValue(AutoSizeColumnsModeStyle.None)]
		public AutoSizeColumnsModeStyle AutoSizeColumnsMode
		{
			get;
			set;
		}

		/// <summary>
		/// Index of the column that fills the free width.
		/// </summary>
		[Category("Layout")]
		[DefaultValue(0)]
		public int DefaultFillColumn
		{
			get;
			set;
		}

		/// <summary>
		/// Gives the column the client width less the width of the other columns.
		/// </summary>
		public void AutoResizeColumn(int columnIndex)
		{
			if (columnIndex < 0 || columnIndex >= this.Columns.Count)
			{
				return;
			}

			int others = 0;
			foreach (ColumnHeader column in this.Columns)
			{
				if (column.Index != columnIndex)
				{
					others += column.Width;
				}
			}

			int width = this.ClientSize.Width - others;
			if (width > 0)
			{
				this.Columns[columnIndex].Width = width;
			}
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			if (this.AutoSizeColumnsMode == AutoSizeColumnsModeStyle.Fill)
			{
				this.AutoResizeColumn(this.DefaultFillColumn);
			}
		}

		/// <summary>
		/// Dispose the member resource.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
