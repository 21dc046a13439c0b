/*
 * Two selection states for compound parts: None (0) and All (1).
 */
namespace Melvato.Gui.CompoundPart
{
	internal enum Selection
	{
		None	= 0x00,
		All		= 0x01
	}
}
