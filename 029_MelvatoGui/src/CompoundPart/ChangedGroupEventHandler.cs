using System;

namespace Melvato.Gui.CompoundPart
{
	/// <summary>
	/// ChangedGroupEventHandler の概要の説明です。
	/// </summary>
	public delegate void ChangedGroupEventHandler(object sender,EventArgs e,long id);
}
