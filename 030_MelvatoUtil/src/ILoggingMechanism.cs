using System;
using System.Reflection;

namespace Melvato.Util
{
    /// <summary>
    /// Log writing mechanism that the framework (Melvato.Common LogManager) registers with NcUtilLogger.
    /// </summary>
    public interface ILoggingMechanism
    {
        void WriteLog(int layer, LogKind kind, object curObj, MethodBase mb, string fmt, params object[] args);

        void WriteLog(string mess);

        void WriteExceptionLog(int layer, Exception e);

        void WriteExceptionLog(int layer, string mess, Exception e);

        bool AvailabilityLogging();

        void Flush();

        bool Valid(LogKind k);
    }
}
