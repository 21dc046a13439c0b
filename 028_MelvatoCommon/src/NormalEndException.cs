/*
 * Exception derived from NcException that carries an integer exit code with its message and
 * optional inner exception; the code is fixed at construction and read through ExitCode.
 */
using System;
using Melvato.Common;

namespace Melvato.Common
{
    /// <summary>
    /// 制御の必要なExit
    /// </summary>
    public class NormalEndException : NcException
    {
        private int exitCode;
        public NormalEndException(int code, String message)
            : base(message)
        {
            this.exitCode = code;
        }

        public NormalEndException(int code, String message, System.Exception innerException)
            : base(message, innerException)
        {
            this.exitCode = code;
        }

        public int ExitCode
        {
            get { return this.exitCode; }
        }
    }
}
