/*
 * Reports internal bugs by logging each one through NcLogger.Bug, then choosing what to throw from
 * NcManager.IsSystemDebugMode. The non-fatal variants throw BugException only in debug mode and
 * otherwise return after logging. The fatal variants throw BugException in debug mode and
 * NcFatalException otherwise, so they never return normally.
 */
using System;
using System.Reflection;
using Melvato.Util;

namespace Melvato.Common
{
    public class BugException : NcException
    {
        /// <summary>
        /// Outside debug mode this returns after logging, so the caller's code after the call still
        /// runs.
        /// </summary>
        public static void ThrowBugException(MethodBase mb, string message)
        {
            NcLogger.Bug(mb, "内部エラーが発生：{0}", message);

            if (NcManager.IsSystemDebugMode)
            {
                throw new BugException(message);
            }
        }

        public static void ThrowBugException(MethodBase mb, string message, Exception innerException)
        {
            NcLogger.Bug(mb, "内部エラーが発生：{0}", message);

            if (NcManager.IsSystemDebugMode)
            {
                throw new BugException(message, innerException);
            }
        }

        public static void ThrowFatalBugException(MethodBase mb, string message)
        {
            NcLogger.Bug(mb, "重大な内部エラーが発生：{0}", message);

            if (NcManager.IsSystemDebugMode)
            {
                throw new BugException(message);
            }
            // Reached only outside debug mode, so release runs get NcFatalException instead of
            // BugException.
            throw new NcFatalException(message);
        }

        public static void ThrowFatalBugException(MethodBase mb, string message, Exception innerException)
        {
            NcLogger.Bug(mb, "重大な内部エラーが発生：{0}", message);

            if (NcManager.IsSystemDebugMode)
            {
                throw new BugException(message, innerException);
            }
            // The inner exception is passed on in both branches, so its cause stays attached
            // whichever type is thrown.
            throw new NcFatalException(message, innerException);
        }

        public BugException(string message) : base(message)
        {
        }

        public BugException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
