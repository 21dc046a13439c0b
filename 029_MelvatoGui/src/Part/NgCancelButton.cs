namespace Melvato.Gui.Part
{
	/// <summary>
	/// Cancel button of the dialogs. The designers set its Image, Text and DialogResult themselves.
	/// </summary>
	public class NgCancelButton : NgButton
	{
	}
}
