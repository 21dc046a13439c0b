using System.Collections.Generic;
using Melvato.Common;

namespace Melvato.Net
{
    /// <summary>
    /// 接続先サーバの候補リスト。
    /// NcNetworkServiceManager.Connect(ref ServerListData, ...) は srvListIndex の位置から順に接続を試み、
    /// 接続できたサーバの位置を srvListIndex に残す。
    /// </summary>
    public class ServerListData : NcObject
    {
        /// <summary>接続先候補（先頭から優先）</summary>
        public List<ConnectionInfo> srvList = new List<ConnectionInfo>();

        /// <summary>次に接続する（接続済みの）候補の位置</summary>
        public int srvListIndex = 0;

        public ServerListData()
        {
        }

        public ServerListData(List<ConnectionInfo> list)
        {
            srvList = list;
        }
    }
}
