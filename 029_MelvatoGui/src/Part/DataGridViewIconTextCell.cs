using System.Windows.Forms;

namespace Melvato.Gui.Part
{
	/// <summary>
	/// Text cell of a DataGridViewIconTextColumn.
	/// </summary>
	public class DataGridViewIconTextCell : DataGridViewTextBoxCell
	{
		/// <summary>
		/// Gives the text part of the cell's value: the string itself, or the value's ToString().
		/// False, with an empty text, when the cell has no value.
		/// </summary>
		public bool TryParse(out string text)
		{
			object value = this.Value;
			if (value == null || value == System.DBNull.Value)
			{
				text = string.Empty;
				return false;
			}

			text = (value as string) ?? value.ToString();
			return true;
		}
	}
}
