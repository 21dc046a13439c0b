using Melvato.Net;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// エージェントアドオンモジュールのオペレーションが継承する抽象クラス
	/// </summary>
	public abstract class BzAgentAddonOperation : BzNetServiceInterface
	{
		// セッション
		protected BzAgentSession session;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="session">セッション</param>
		/// <param name="procCode">サービスIDに変換されるプロシージャコード</param>
		protected BzAgentAddonOperation ( BzAgentSession session, int procCode ) : base ( procCode )
		{
			// Every service call of this operation goes through the session stored here, because
			// GetNcSession returns it.
			this.session = session;
		}

		/// <summary>
		/// セッションを取得する。
		/// </summary>
		/// <returns>セッション</returns>
		/// <remarks>
		/// 抽象メソッドのオーバーライド
		/// </remarks>
		protected override NcSession GetNcSession()
		{
			// Returns exactly the session given to the constructor.
			return session;
		}
	}
}
