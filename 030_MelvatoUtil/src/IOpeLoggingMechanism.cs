using System.Reflection;

namespace Melvato.Util
{
    /// <summary>
    /// Operation log writing mechanism (Melvato.Common OpeLogManager).
    /// </summary>
    public interface IOpeLoggingMechanism
    {
        void WriteLog(int layer, MethodBase mb, string component, string userName, string fmt, params object[] args);

        void WriteLog(string mess);

        bool AvailabilityLogging();

        void Flush();
    }
}
