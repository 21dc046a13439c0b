using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;

namespace Melvato.Util
{
    /// <summary>
    /// Information on users: the account running this process (CurrentUser, CurrentUserSid) and the
    /// user logged on at the console (CurrentUserName, IsLoggedIn, GetActiveSessionId).
    /// </summary>
    public class UserInformation
    {
        /// <summary>SID of LocalSystem, the account root stands for where there is no Windows.</summary>
        public const string LOCAL_SYSTEM_SID = "S-1-5-18";

        private UserInformation(string domainName, string userName, bool isAdministrators)
        {
            this.DomainName = domainName;
            this.UserName = userName;
            this.IsAdministrators = isAdministrators;
        }

        public string DomainName { get; private set; }

        public string UserName { get; private set; }

        /// <summary>True when the account has administrator rights.</summary>
        public bool IsAdministrators { get; private set; }

        /// <summary>The account running this process.</summary>
        public static UserInformation CurrentUser()
        {
            return new UserInformation(Environment.UserDomainName, Environment.UserName, OsInformation.IsAdminProcess());
        }

        /// <summary>
        /// SID of the account running this process: WindowsIdentity.GetCurrent().User where the platform
        /// has it. Where it has not (Mono on Linux), a stand-in: LocalSystem's SID for root, else a local
        /// account SID S-1-5-21-0-0-0-&lt;uid&gt;.
        /// </summary>
        public static SecurityIdentifier CurrentUserSid()
        {
            try
            {
                SecurityIdentifier sid = WindowsIdentity.GetCurrent().User;
                if (sid != null)
                {
                    return sid;
                }
            }
            catch (NotImplementedException)
            {
            }
            catch (PlatformNotSupportedException)
            {
            }
            return new SecurityIdentifier(StandInSid());
        }

        private static string StandInSid()
        {
            string uid = null;
            try
            {
                foreach (string line in File.ReadAllLines("/proc/self/status"))
                {
                    if (line.StartsWith("Uid:", StringComparison.Ordinal))
                    {
                        uid = line.Substring(4).Trim().Split('\t', ' ')[0];
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            if (uid == "0" || (uid == null && Environment.UserName == "root"))
            {
                return LOCAL_SYSTEM_SID;
            }
            return "S-1-5-21-0-0-0-" + (uid ?? "1000");
        }

        /// <summary>Name (without domain) of the user logged on at the console; null when nobody is.</summary>
        public static string CurrentUserName()
        {
            return OsInformation.GetActiveUserName2();
        }

        /// <summary>True when a user is logged on at the console.</summary>
        public static bool IsLoggedIn()
        {
            return !string.IsNullOrEmpty(OsInformation.GetActiveUserName());
        }

        /// <summary>
        /// Session of the user logged on at the console (the session of the shell, explorer, else of this
        /// process); null when the process list cannot be read.
        /// </summary>
        public static uint? GetActiveSessionId()
        {
            try
            {
                foreach (Process p in Process.GetProcessesByName("explorer"))
                {
                    using (p)
                    {
                        return (uint)p.SessionId;
                    }
                }
                return (uint)Process.GetCurrentProcess().SessionId;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
