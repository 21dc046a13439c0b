/*
 * Error notification choices; each non-zero value is a single bit, with OwnerDraw at 1024.
 */
namespace Melvato.Gui
{
	/// <summary>
	/// エラーの通知方法を表す
	/// </summary>
	public enum OnErrorNotify
	{
		None			= 0,
		ErrorProvider	= 1,
		Balloon			= 2,
		Suppress		= 4,
		OwnerDraw		= 1024
	}
}
