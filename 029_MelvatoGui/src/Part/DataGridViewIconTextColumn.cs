using System.ComponentModel;
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
	/// <summary>
	/// Column of DataGridViewIconTextCell, with the placement of the icon against the text.
	/// </summary>
	public class DataGridViewIconTextColumn : DataGridViewColumn
	{
		public DataGridViewIconTextColumn()
			: base(new DataGridViewIconTextCell())
		{
			this.TextImageRelation = TextImageRelation.ImageBeforeText;
		}

		/// <summary>
		/// Where the icon stands against the text.
		/// </summary>
		[DefaultValue(TextImageRelation.ImageBeforeText)]
		public TextImageRelation TextImageRelation
		{
			get;
			set;
		}

		public override object Clone()
		{
			DataGridViewIconTextColumn column = (DataGridViewIconTextColumn)base.Clone();
			column.TextImageRelation = this.TextImageRelation;
			return column;
		}
	}
}
