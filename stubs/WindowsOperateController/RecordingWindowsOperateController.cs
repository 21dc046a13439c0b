// Stand-in for the Windows operation controller (BzEnvironment.GetWindowsOperateController(),
// NcPolicy /BzProduct/WindowsOperateController) that carries out the lockout, unlock, data delete
// and wipe orders of the management server on a real client. Here it does nothing but record each
// order (time, operation, arguments) in Manage\Log\WindowsOperateOrders.log and reports that the
// order was not carried out.
using Melvato.BzProduct.Common;
using Melvato.Common;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace Melvato.BzProduct.Process.Agent
{
    public class RecordingWindowsOperateController : IWindowsOperateController
    {
        /// <summary>Code returned for every order: recorded, not executed.</summary>
        public const int NOT_EXECUTED = -1;

        private const string NOT_EXECUTED_MESSAGE = "stand-in: order recorded, not executed";

        private static readonly object fileLock = new object();

        /// <summary>Path of the order record.</summary>
        public static string RecordPath
        {
            get { return Path.Combine(Path.Combine(NcEnvironment.ManageDirectoryPathName, "Log"), "WindowsOperateOrders.log"); }
        }

        private static void Record(string operation, params string[] args)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss}\t{1}\t{2}", DateTime.Now, operation, string.Join(",", args ?? new string[0]));
            lock (fileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(RecordPath));
                File.AppendAllText(RecordPath, line + Environment.NewLine, Encoding.UTF8);
            }
        }

        public string[] Lockout(ref string lastError, params string[] user)
        {
            Record("Lockout", user);
            lastError = NOT_EXECUTED_MESSAGE;
            return new string[0];
        }

        public int Unlock(ref string lastError, params string[] user)
        {
            Record("Unlock", user);
            lastError = NOT_EXECUTED_MESSAGE;
            return NOT_EXECUTED;
        }

        public int Delete(Stream outputStream, ref List<string> resultList, ref string lastError, params string[] paths)
        {
            Record("Delete", paths);
            lastError = NOT_EXECUTED_MESSAGE;
            return NOT_EXECUTED;
        }

        public int Wipe(ref string lastError)
        {
            Record("Wipe");
            lastError = NOT_EXECUTED_MESSAGE;
            return NOT_EXECUTED;
        }

        public string[] GetAllUserName()
        {
            Record("GetAllUserName");
            return new string[0];
        }

        public List<OrderedDictionary> GetUserProperties(params string[] users)
        {
            Record("GetUserProperties", users);
            return new List<OrderedDictionary>();
        }

        public int AddUser(string userName, string password, bool forceChangePassword)
        {
            Record("AddUser", userName);
            return NOT_EXECUTED;
        }

        public int AddUser(string userName, string password, bool forceChangePassword, params string[] groups)
        {
            Record("AddUser", userName);
            return NOT_EXECUTED;
        }
    }
}
