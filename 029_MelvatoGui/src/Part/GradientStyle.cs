namespace Melvato.Gui.Part
{
	/// <summary>
	/// グラデーションの描画方法を表す
	/// </summary>
	public enum GradientStyle
	{
		/// <summary>
		/// Members are unnumbered, so their order sets their values.
		/// </summary>
		Liner,
		SigmaBell,
		PathBlendTriangular
	}
}
