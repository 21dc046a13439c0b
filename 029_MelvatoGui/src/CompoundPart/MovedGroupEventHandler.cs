using System;

namespace Melvato.Gui.CompoundPart
{
	/// <summary>
	/// MovedGroupEventHandler の概要の説明です。
	/// </summary>
	public delegate void MovedGroupEventHandler(object sender,EventArgs e,long id,long parentId);
}
