namespace Melvato.Gui.CompoundPart
{
	/// <summary>
	/// グループデータクラス (one group shown by NgGroupTreeView)
	/// </summary>
	public class NgGroupData
	{
		/// <summary>
		/// グループID
		/// </summary>
		public long gpId { get; set; }

		/// <summary>
		/// グループ名
		/// </summary>
		public string gpName { get; set; }

		/// <summary>
		/// Key of the group's image in the tree view's ImageList.
		/// </summary>
		public string gpIcon { get; set; }

		/// <summary>
		/// 上位グループID
		/// </summary>
		public long upLinkGpId { get; set; }

		/// <summary>
		/// Check state image index, written back by the tree view.
		/// </summary>
		public int StateImageIndex { get; set; }

		public NgGroupData()
		{
		}

		public NgGroupData(long gpId, string gpName, string gpIcon, long upLinkGpId)
		{
			this.gpId = gpId;
			this.gpName = gpName;
			this.gpIcon = gpIcon;
			this.upLinkGpId = upLinkGpId;
		}
	}
}
