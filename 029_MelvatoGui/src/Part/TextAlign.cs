namespace Melvato.Gui.Part
{
	/// <summary>
	/// TextAlign の概要の説明です
	/// </summary>
	public enum TextAlign
	{
		/// <summary>
		/// Members are unnumbered, so their order sets their values.
		/// </summary>
		Left,
		Center,
		Right
	}
}
