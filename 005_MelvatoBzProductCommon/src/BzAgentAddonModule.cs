namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// エージェントアドオン機能モジュールが継承する抽象クラス
	/// </summary>
	public abstract class BzAgentAddonModule : BzAbstractProcessDispatcher
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		protected BzAgentAddonModule()
		{
		}
	}
}
