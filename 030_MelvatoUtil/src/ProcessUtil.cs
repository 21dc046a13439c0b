using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Melvato.Util
{
    /// <summary>
    /// Helpers on the current process and on starting, finding and ending other programs.
    /// The Run* methods return the exit code when they wait, the started process's id when they do
    /// not, and -1 when the program could not be started (RunWindowProgram throws then, as its callers expect).
    /// </summary>
    public static class ProcessUtil
    {
        #region Current process

        public static Process GetCurrentProsess()
        {
            return Process.GetCurrentProcess();
        }

        public static int GetCurrentProsessID()
        {
            return Process.GetCurrentProcess().Id;
        }

        /// <summary>
        /// Process name of this program. Where the program runs inside a host (mono), the program's own name.
        /// </summary>
        public static string GetCurrentProsessName()
        {
            string name = Process.GetCurrentProcess().ProcessName;
            if (name.StartsWith("mono", StringComparison.OrdinalIgnoreCase))
            {
                return GetProgramName();
            }
            return name;
        }

        public static int GetCurrentThreadID()
        {
            return Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Full path of the program file: the entry assembly; else the process's main module. Where that
        /// module is the Mono runtime hosting a program without entry assembly (a test host), the
        /// program file named on the command line, taken in the application's base folder.
        /// </summary>
        public static string GetProgramFullPathName()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null && !string.IsNullOrEmpty(entry.Location))
            {
                return Path.GetFullPath(entry.Location);
            }
            string main = Process.GetCurrentProcess().MainModule.FileName;
            if (Path.GetFileName(main).StartsWith("mono", StringComparison.OrdinalIgnoreCase))
            {
                string[] args = Environment.GetCommandLineArgs();
                if (args.Length > 0 && !string.IsNullOrEmpty(args[0]))
                {
                    return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(args[0]));
                }
            }
            return main;
        }

        /// <summary>Program file name without extension.</summary>
        public static string GetProgramName()
        {
            return Path.GetFileNameWithoutExtension(GetProgramFullPathName());
        }

        /// <summary>Folder of the program file.</summary>
        public static string GetProgramStoredPathName()
        {
            return Path.GetDirectoryName(GetProgramFullPathName());
        }

        #endregion

        #region Run

        /// <summary>Runs a console program without a window and waits for it.</summary>
        public static int RunConsoleProgram(string path, string args)
        {
            return RunConsoleProgram(path, args, true);
        }

        /// <summary>Runs a console program without a window.</summary>
        public static int RunConsoleProgram(string path, string args, bool isWait)
        {
            ProcessStartInfo psi = new ProcessStartInfo(path, args ?? string.Empty);
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            psi.WindowStyle = ProcessWindowStyle.Hidden;
            return Run(psi, isWait, null);
        }

        public static int RunWindowProgram(string path, string args, bool isWait)
        {
            return RunWindowProgram(path, args, isWait, null, false, false);
        }

        public static int RunWindowProgram(string path, string args, bool isWait, ProcessPriorityClass? priority)
        {
            return RunWindowProgram(path, args, isWait, priority, false, false);
        }

        /// <summary>
        /// Runs a windowed program in this process's session.
        /// </summary>
        /// <param name="priority">priority of the new process (null: normal)</param>
        /// <param name="execSystem">run under this process's account (it always does here)</param>
        /// <param name="useShellExecute">start through the shell</param>
        public static int RunWindowProgram(string path, string args, bool isWait, ProcessPriorityClass? priority, bool execSystem, bool useShellExecute)
        {
            ProcessStartInfo psi = new ProcessStartInfo(path, args ?? string.Empty);
            psi.UseShellExecute = useShellExecute;
            psi.WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(path));
            psi.WindowStyle = ProcessWindowStyle.Normal;
            return Run(psi, isWait, priority, true);
        }

        /// <summary>Opens a file or program through the shell.</summary>
        public static int RunShellExecute(string path, string args, bool isWait)
        {
            ProcessStartInfo psi = new ProcessStartInfo(path, args ?? string.Empty);
            psi.UseShellExecute = true;
            return Run(psi, isWait, null);
        }

        public static int Run(ProcessStartInfo psi, bool isWait, ProcessPriorityClass? priority, bool throwIfNotStarted = false)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            try
            {
                using (Process p = Process.Start(psi))
                {
                    if (p == null)
                    {
                        return -1;
                    }
                    if (priority.HasValue)
                    {
                        try
                        {
                            p.PriorityClass = priority.Value;
                        }
                        catch (Exception e)
                        {
                            NcUtilLogger.Warning(mb, "ProcessUtil: priority of {0} not set: {1}", psi.FileName, e.Message);
                        }
                    }
                    if (!isWait)
                    {
                        return p.Id;
                    }
                    p.WaitForExit();
                    return p.ExitCode;
                }
            }
            catch (Exception e)
            {
                NcUtilLogger.Warning(mb, "ProcessUtil: {0} {1} not started: {2}", psi.FileName, psi.Arguments, e.Message);
                if (throwIfNotStarted)
                {
                    throw;
                }
                return -1;
            }
        }

        #endregion

        #region Find, end

        /// <summary>
        /// The running processes named so: by process name (with or without ".exe") or, for a name with a
        /// folder, by the full path of the program file.
        /// </summary>
        public static Process[] Find(string nameOrPath, StringComparison comparison)
        {
            System.Collections.Generic.List<Process> result = new System.Collections.Generic.List<Process>();
            if (string.IsNullOrEmpty(nameOrPath))
            {
                return result.ToArray();
            }
            bool byPath = nameOrPath.IndexOf('\\') >= 0 || nameOrPath.IndexOf('/') >= 0;
            string name = Path.GetFileNameWithoutExtension(nameOrPath);
            foreach (Process p in Process.GetProcesses())
            {
                try
                {
                    if (p.Id == Process.GetCurrentProcess().Id)
                    {
                        continue;
                    }
                    if (byPath)
                    {
                        if (string.Equals(p.MainModule.FileName, nameOrPath, comparison))
                        {
                            result.Add(p);
                            continue;
                        }
                    }
                    else if (string.Equals(p.ProcessName, name, comparison) || string.Equals(GetHostedProgramName(p), name, comparison))
                    {
                        result.Add(p);
                        continue;
                    }
                }
                catch (Exception)
                {
                    // Processes of other users or already ended ones cannot be read.
                }
                p.Dispose();
            }
            return result.ToArray();
        }

        /// <summary>
        /// Name (without extension) of the program that a Mono runtime process runs: the first argument after
        /// the runtime's options on its command line (/proc). Null for any other process.
        /// </summary>
        private static string GetHostedProgramName(Process p)
        {
            string cmdline = "/proc/" + p.Id + "/cmdline";
            if (!p.ProcessName.StartsWith("mono", StringComparison.OrdinalIgnoreCase) || !File.Exists(cmdline))
            {
                return null;
            }
            string[] args = File.ReadAllText(cmdline).Split('\0');
            for (int i = 1; i < args.Length; i++)
            {
                if (!args[i].StartsWith("-"))
                {
                    return Path.GetFileNameWithoutExtension(args[i].Replace('\\', '/'));
                }
            }
            return null;
        }

        /// <summary>True when a process of that name or program path runs.</summary>
        public static bool IsExists(string nameOrPath, StringComparison comparison)
        {
            Process[] found = Find(nameOrPath, comparison);
            foreach (Process p in found)
            {
                p.Dispose();
            }
            return found.Length > 0;
        }

        /// <summary>
        /// Kills the processes of that name or program path; waiting (up to timeoutSeconds) for them to end
        /// when isWait. True when all of them ended.
        /// </summary>
        public static bool Terminate(string nameOrPath, StringComparison comparison, bool isWait, int timeoutSeconds)
        {
            bool result = true;
            foreach (Process p in Find(nameOrPath, comparison))
            {
                using (p)
                {
                    try
                    {
                        p.Kill();
                        if (isWait && !p.WaitForExit(timeoutSeconds * 1000))
                        {
                            result = false;
                        }
                    }
                    catch (Exception e)
                    {
                        NcUtilLogger.Warning(MethodBase.GetCurrentMethod(), "ProcessUtil.Terminate {0}: {1}", nameOrPath, e.Message);
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Asks the processes of that name to close their main window (WM_CLOSE); only the window with
        /// that title when windowTitle is given. True when a window was asked.
        /// </summary>
        public static bool TerminateByWMClose(string windowTitle, string processName)
        {
            bool result = false;
            foreach (Process p in Find(processName, StringComparison.OrdinalIgnoreCase))
            {
                using (p)
                {
                    try
                    {
                        if (windowTitle == null || string.Equals(p.MainWindowTitle, windowTitle, StringComparison.OrdinalIgnoreCase))
                        {
                            result |= p.CloseMainWindow();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
