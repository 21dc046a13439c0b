using System;

namespace Melvato.Common
{
	/// <summary>
	/// フレームワークのクラスの基底クラスです。
	/// </summary>
	/// <remarks>Callers use no members of it; it marks the framework's classes.</remarks>
	[Serializable()]
	public class NcObject
	{
	}
}
