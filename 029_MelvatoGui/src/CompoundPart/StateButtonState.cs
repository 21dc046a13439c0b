/*
 * Bit flags, so Pressed and MouseHover together give the value 3.
 */
using System;

namespace Melvato.Gui.CompoundPart
{
	/// <summary>
	/// ステートボタンの状態を表す列挙型です。
	/// </summary>
	[Flags]
	public enum StateButtonState
	{
		None		= 0,
		Pressed		= 1 << 0,
		MouseHover	= 1 << 1,
		Default		= 1 << 2,
		Disabled	= 1 << 3
	}
}
