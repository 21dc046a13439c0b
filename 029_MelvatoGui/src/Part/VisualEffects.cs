/*
 * Effect bits stored in a uint that can be combined; for example, FadeIn | SlideIn is 0x5.
 */
using System;
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
	/// <summary>
	///  UserControl に使われる、デフォルトの視覚効果です
	/// </summary>
	[Flags]
	public enum VisualEffects : uint
	{
		None			  = 0x00000000,
		FadeIn			  = 0x00000001,
		FadeOut			  = 0x00000002,
		SlideIn			  = 0x00000004,
		SlideOut		  = 0x00000008,
		PositionTracking  = 0x00002000,
		Interruptable     = 0x00008000
	}
}
