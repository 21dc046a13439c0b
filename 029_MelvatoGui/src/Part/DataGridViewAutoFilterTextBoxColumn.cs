using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
	/// <summary>
	/// Text box column of a grid bound to a BindingSource whose rows can be filtered.
	/// </summary>
	public class DataGridViewAutoFilterTextBoxColumn : DataGridViewTextBoxColumn
	{
		public DataGridViewAutoFilterTextBoxColumn()
		{
			this.FilteringEnabled = true;
		}

		/// <summary>
		/// Whether the column offers filtering.
		/// </summary>
		[DefaultValue(true)]
		public bool FilteringEnabled
		{
			get;
			set;
		}

		public override object Clone()
		{
			DataGridViewAutoFilterTextBoxColumn column = (DataGridViewAutoFilterTextBoxColumn)base.Clone();
			column.FilteringEnabled = this.FilteringEnabled;
			return column;
		}

		/// <summary>
		/// Removes the filter of the grid's data: the grid must be bound to a BindingSource.
		/// </summary>
		public static void RemoveFilter(DataGridView dataGridView)
		{
			if (dataGridView == null)
			{
				throw new ArgumentNullException("dataGridView");
			}

			BindingSource data = dataGridView.DataSource as BindingSource;
			if (data == null || data.DataSource == null || !data.SupportsFiltering)
			{
				throw new ArgumentException("The DataSource property of the specified DataGridView is not set to a BindingSource with a SupportsFiltering property value of true.");
			}

			data.RemoveFilter();
		}
	}
}
