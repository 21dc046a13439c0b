using System;

namespace Melvato.Gui.CompoundPart
{
	/// <summary>
	/// ValueFormat の概要の説明です。
	/// </summary>
	internal enum ValueFormat
	{
		/// <summary>
		/// Plain values, not combinable flags.
		/// </summary>
		Decimal		= 0x00,
		Hexadecimal	= 0x01
	}
}
