/*
 * Four numbered actions for compound parts, from None (0) to End (3).
 */
using System;

namespace Melvato.Gui.CompoundPart
{
	internal enum Action
	{
		None	= 0x00,
		Trim	= 0x01,
		Home	= 0x02,
		End		= 0x03
	}
}
