/*
 * Line kinds: none, or flat or 3D lines, each horizontal or vertical.
 */
namespace Melvato.Gui.Part
{
	/// <summary>
	/// Lineの文字列のラインを表す
	/// </summary>
	public enum LineType
	{
		None,
		Horizontal2D,
		Vertical2D,
		Horizontal3D,
		Vertical3D
	}
}
