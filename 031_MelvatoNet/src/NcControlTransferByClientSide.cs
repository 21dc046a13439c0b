/*
 * Builds the client-side control connection and, on construction, registers itself as the
 * session's control transfer so the session can reach it.
 */
using Melvato.Common;

namespace Melvato.Net
{
	/// <summary>
	/// 制御ソケット通信クラス(クライアント側通信用)
	/// </summary>
	internal class NcControlTransferByClientSide : NcBaseTransferByClientSide
	{
		// コンストラクタ
		public NcControlTransferByClientSide(NcSession sec, NcTransferControlCondition tcc)
			: base(sec, tcc)
		{
			session.ControlTransfer = this;
		}
	}
}
