using System.Reflection;
using System.Text;

using Melvato.Common;
using Melvato.Net;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// 通信制御のインタフェース
	/// </summary>
	/// <remarks>
	/// 通信制御の実装クラスはこのインタフェースを継承
	/// </remarks>
	public abstract class BzAbstractProcessDispatcher : BzObject, INcProcessDispatcher
	{
		/// <summary>
		/// プロセスコードを取得します。
		/// </summary>
		/// <returns>プロセスコードを返します</returns>
		public abstract int GetProcessCode();

		/// <summary>
		/// 通信制御を実行する
		/// </summary>
		/// <param name="ncp">接続者情報</param>
		/// <param name="req">リクエスト</param>
		/// <returns>レスポンス</returns>
		public abstract NcResponse Dispatch(NcConnectedPartner ncp, NcRequest req);

		#region Client/Server共通機能

		/// <summary>
		/// 接続者を加味したTRACEログへの出力を行います
		/// </summary>
		/// <param name="ncp">接続者情報</param>
		/// <param name="mb">処理中のメソッド</param>
		/// <param name="fmt">メッセージフォーマット</param>
		/// <param name="args">メッセージで利用する項目</param>
		public void LogTrace(NcConnectedPartner ncp, MethodBase mb, string fmt, params object[] args)
		{
			// 通信制御では接続者情報を出力するのが一般的のため、wrapしました。
			if( !NcLogger.ValidTrace() )
			{
				return;
			}

			// The prefix puts the session id as five hex digits and the client host name before
			// fmt, so args still line up with the placeholders in fmt.
			StringBuilder sb = new StringBuilder();
			// Any literal braces in the host name would be read as format placeholders by the
			// later Trace call.
			sb.AppendFormat( "$[{0:X5} {1}] ", ncp.ClientInfo.SessionID, ncp.ClientInfo.ClientHostName );
			sb.Append ( fmt );
			NcLogger.Trace( mb, sb.ToString(), args );
		}

		/// <summary>
		/// 指定した接続者での操作を許可するかを判定する
		/// </summary>
		/// <param name="ncp">接続者情報</param>
		/// <returns>
		/// 操作許可する場合はtrue、それ以外はfalse
		/// </returns>
		public virtual bool CanRun(NcConnectedPartner ncp)
		{
			// By default, any authenticated partner may run the operation; subclasses override
			// this to narrow it down.
			return ncp.IsAuthentication;
		}

		#endregion
	}
}
