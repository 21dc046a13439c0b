/*
 * Read-only view of one group row: index, group value, row count, height, appearance and member
 * rows.
 */
namespace Melvato.Gui.Part
{
	using System;

	public interface IGroupRow
	{
		int Index				{ get; }
		Object Value			{ get; }
		int Count				{ get; }
		int	Height				{ get; }
		int Appearance			{ get; }
		Object[] Rows			{ get; }
	}
}
