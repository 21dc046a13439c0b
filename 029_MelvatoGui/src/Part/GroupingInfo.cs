namespace Melvato.Gui.Part
{
	/// <summary>
	/// What the rows of a grid are grouped on (see IGrouping.GroupOn): gives the group value of a row.
	/// </summary>
	public abstract class GroupingInfo
	{
		/// <summary>
		/// Returns the value that puts the row into its group.
		/// </summary>
		public abstract object GetGroupValue(object row);
	}
}
