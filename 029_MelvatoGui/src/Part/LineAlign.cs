namespace Melvato.Gui.Part
{
	/// <summary>
	/// Line の垂直方向の配置を表す
	/// </summary>
	public enum LineAlign
	{
		/// <summary>
		/// Members are unnumbered, so their order sets their values.
		/// </summary>
		Top,
		Middle,
		Bottom
	}
}
