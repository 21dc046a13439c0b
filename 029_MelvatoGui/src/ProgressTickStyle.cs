/*
 * Progress display flags; Cursor is 0, the value when no bit is set.
 */
using System;

namespace Melvato.Gui
{
	/// <summary>
	/// 進捗の表示形式を表す
	/// </summary>
	[Flags]
	public enum ProgressTickStyle
	{
		Cursor		= 0,
		Modal		= 1,
		Modeless	= 2,
		Spinner		= 4,
		Marquee		= 8,
		Escalation	= 256
	}
}
