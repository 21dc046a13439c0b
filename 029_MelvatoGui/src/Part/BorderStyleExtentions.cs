/*
 * Border styles: dot and dash patterns use negative values, None is zero, and the other styles run
 * from 1 to 8.
 */
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
	/// <summary>
	/// Summary description for BorderStyleExtentions
	/// </summary>
	public enum BorderStyleExtentions
	{
		None		=	0		,
		Dot			=  -2		,
		Dash		=  -1		,
		DashDot		=  -3		,
		DashDotDot	=  -4		,
		Solid		=	1		,
		Inset		=	2		,
		Outset		=	3		,
		Groove		=	4		,
		Ridge		=	5		,
		DropShadow	=	6		,
		Solid3D		=	7		,
		Dual		=	8
	}
}
