namespace Melvato.Gui.CompoundPart
{
	/// <summary>
	/// Direction の概要の説明です。
	/// </summary>
	internal enum Direction
	{
		/// <summary>
		/// Plain values, not combinable flags.
		/// </summary>
		Forward		= 0x00,
		Reverse		= 0x01
	}
}
