using Melvato.Common;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// Bz共通クラスの基底クラス(基盤部のメソッドに依存)
	/// BzCommonで名前空間の影響を考慮しないで拡張を行えるクラス
	/// </summary>
	public class BzObject : NcObject
	{
	}
}
