namespace Melvato.Gui.Part
{
	/// <summary>
	/// OK button of the dialogs. The designers set its Image, Text and DialogResult themselves.
	/// </summary>
	public class NgOkButton : NgButton
	{
	}
}
