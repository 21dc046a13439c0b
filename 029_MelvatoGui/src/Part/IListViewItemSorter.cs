/*
 * Sort settings for a ListView: the column, ascending or descending order, and whether comparison
 * ignores case.
 */
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace Melvato.Gui.Part
{
	/// <summary>
	/// ListViewの並べ替えを行うインタフェース
	/// </summary>
	public interface IListViewItemSorter
	{
		int Column{get;set;}
		System.Windows.Forms.SortOrder Order{get;set;}
		bool IgnoreCase { get; set; }
	}

}
