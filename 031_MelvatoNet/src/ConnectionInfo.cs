using Melvato.Common;

namespace Melvato.Net
{
    /// <summary>
    /// 接続先候補の情報（ホスト名、ポート番号、IPアドレス、接続名と呼び出し元の補足情報）
    /// </summary>
    public class ConnectionInfo : NcObject
    {
        public ConnectionInfo(string host, int port)
        {
            HostName = host;
            PortNo = port;
            Valid = true;
        }

        /// <summary>
        /// 補足情報付きの接続先候補
        /// </summary>
        /// <param name="host">ホスト名（またはIPアドレス）</param>
        /// <param name="port">ポート番号</param>
        /// <param name="supplement">呼び出し元が使う補足情報（エージェント種別など）</param>
        public ConnectionInfo(string host, int port, int supplement)
            : this(host, port)
        {
            Supplement = supplement;
        }

        /// <summary>ホスト名（またはIPアドレス）</summary>
        public string HostName { get; set; }

        /// <summary>ポート番号</summary>
        public int PortNo { get; set; }

        /// <summary>IPv4アドレス（HostName で接続できないときに使う。未設定なら試さない）</summary>
        public string IpvAddress { get; set; }

        /// <summary>接続名（IpvAddress でも接続できないときに使う。未設定なら試さない）</summary>
        public string ConnectName { get; set; }

        /// <summary>補足情報</summary>
        public int Supplement { get; set; }

        /// <summary>補足情報２</summary>
        public int Supplement2 { get; set; }

        /// <summary>有効な接続先か</summary>
        public bool Valid { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", HostName, PortNo);
        }
    }
}
