namespace Melvato.Gui.Part
{
	/// <summary>
	/// PanelStyle の概要の説明です
	/// </summary>
	public enum PanelStyle
	{
		/// <summary>
		/// とても補色の強い Winodows的なパネルの描画状態です。
		/// </summary>
		Normal,
		/// <summary>
		/// Members are unnumbered, so inserting one changes later values.
		/// </summary>
		Transparent,
		Penetrate,
		Fill,
		Gradiation
	}
}
