namespace Melvato.Util
{
    /// <summary>
    /// Kind of a log entry (the framework's log levels).
    /// </summary>
    public enum LogKind
    {
        Critical,
        Error,
        Warning,
        Information,
        Trace,
        Debug,
        NcTrace,
        NcDebug,
        Bug,
        Exception,
        FlowStart,
        FlowEnd,
        Access,
    }
}
