using System.Threading;

namespace Melvato.Util
{
    /// <summary>
    /// Thread starting mechanism that the framework (Melvato.Common NcThreadManager) registers with ThreadUtil.
    /// </summary>
    public interface IRunThreadMechanism
    {
        Thread RunThread(string name, ThreadStart ts);

        Thread RunThread(string name, ParameterizedThreadStart ts, object obj);
    }
}
