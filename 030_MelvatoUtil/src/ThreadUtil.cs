using System.Threading;

namespace Melvato.Util
{
    /// <summary>
    /// Thread helpers of the utility layer. Threads are started through the framework's mechanism
    /// (Melvato.Common NcThreadManager) once it is registered.
    /// </summary>
    public class ThreadUtil : NcUtilObject
    {
        private static IRunThreadMechanism runThreadMechanism = null;

        public static void RegistRunThreadMechanism(IRunThreadMechanism mechanism)
        {
            runThreadMechanism = mechanism;
        }

        /// <summary>
        /// Starts a named background thread.
        /// </summary>
        public static Thread RunThread(string name, ThreadStart ts)
        {
            if (runThreadMechanism != null)
            {
                return runThreadMechanism.RunThread(name, ts);
            }
            Thread th = new Thread(ts);
            th.Name = name;
            th.IsBackground = true;
            th.Start();
            return th;
        }

        /// <summary>
        /// Starts a named background thread with an argument.
        /// </summary>
        public static Thread RunThread(string name, ParameterizedThreadStart ts, object obj)
        {
            if (runThreadMechanism != null)
            {
                return runThreadMechanism.RunThread(name, ts, obj);
            }
            Thread th = new Thread(ts);
            th.Name = name;
            th.IsBackground = true;
            th.Start(obj);
            return th;
        }

        /// <summary>
        /// Suspends the current thread for the given milliseconds.
        /// </summary>
        public static void Sleep(int millisecondsTimeout)
        {
            Thread.Sleep(millisecondsTimeout);
        }
    }
}
