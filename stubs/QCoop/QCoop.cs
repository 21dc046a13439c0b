// Stand-in for QCoop, the product's cooperation with the external program PNaviQ (started with
// BzSecClient /inssc 1). Neither PNaviQ nor the interface QCoop drives is in the tree, so this
// stand-in runs nothing and reports that PNaviQ could not be run; BzSecClient logs that error.
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
	internal class QCoop
	{
		/// <summary>PNaviQ連携の成功</summary>
		public const int QCRET_SUCCESS = 0;

		/// <summary>PNaviQが実行できない</summary>
		public const int QCRET_NOT_AVAILABLE = -1;

		/// <summary>
		/// PNaviQ連携を実行する。PNaviQ はこの環境に無いので、常に QCRET_NOT_AVAILABLE。
		/// </summary>
		public int ExecProcess(ref SecurityCollectManager manager, bool isQCoop)
		{
			NcLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(), "PNaviQ is not available on this host.");
			return QCRET_NOT_AVAILABLE;
		}
	}
}
