/*
 * Launches an external remote-view program against the agents in Who. The program and its command
 * line depend on a mode that the constructor stores in How. Execute reads the mode, user name and
 * program path back from How, and reads notify style, launch count, window layout and wait time
 * from policy, each defaulted or bounded by a property. It either starts one process per agent
 * with that agent's address, or starts one process given a CSV client list written to the history
 * folder, and can then arrange the windows. Failures are shown in an error box, logged and
 * returned as an error response.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Gui.Util;
using Melvato.Net;
using Melvato.Util;
using Melvato.Util.IO;
using Melvato.Util.Text;

namespace Melvato.BzProduct.Functional.AgentController.Behaviour
{
    public class RemoteMonitoringBehaviour
     : AbstractBehaviour
    {
        /// <summary>
        /// Every policy path below is built on this root, so each setting is read from a node under
        /// it.
        /// </summary>
        private const string POLICY_ROOT = "/RemoteMonitoringController";
        private const string POLICY_PROGRAM_PATH = POLICY_ROOT + "/Path/Program";
        private const string POLICY_HISTORY_PATH = POLICY_ROOT + "/Config/History";
        private const string POLICY_NOTIFY_WINDOW = POLICY_ROOT + "/Config/Notify";
        private const string POLICY_LAUNCH_MULTIPLICITY = POLICY_ROOT + "/Config/Multiplicity";
        private const string POLICY_LAUNCH_LAYOUT = POLICY_ROOT + "/Config/WindowLayout";
        private const string POLICY_LAUNCH_WAITTIME = POLICY_ROOT + "/Config/WaitTime";

        public enum ExecMode
        {
            Auto,
            Browser,
            Manual,
            /// <summary>
            /// Modes are stored in How by name and parsed back by name, so the explicit value 4
            /// does not affect that round trip.
            /// </summary>
            Vnc = 4
        }

        /// <summary>
        /// Parsed from policy with Window as the fallback; TargetNotifyWindow turns Tray and Hidden
        /// into a command-line option and Window into nothing.
        /// </summary>
        enum NotifyWindow
        {
            Window,
            Tray,
            Hidden = -1
        }

        /// <summary>
        /// Attribute names under which the constructor saves its arguments in How, for Execute to
        /// read back later.
        /// </summary>
        private const string EXEC_MODE = "ExecMode";
        private const string EXEC_PROGRAM = "ExecProgram";
        private const string EXEC_USERNAME = "ExecUserName";

        /// <summary>
        /// Wraps the CSV written by CreateClientListFile; each call replaces it with a new
        /// TemporaryFile.
        /// </summary>
        TemporaryFile temp = null;

        public RemoteMonitoringBehaviour
         (ExecMode mode
             , string userName
             )
        {
            // Stores the mode by name, so ExecMode.Vnc becomes "Vnc"; Execute parses it back with
            // Auto as the fallback.
            this.How.AddAttribute(EXEC_MODE, Enum.GetName(typeof(ExecMode), mode));
            // A null or empty user name is stored as an empty string, so the value read back in
            // Execute is a string.
            this.How.AddAttribute(EXEC_USERNAME, ((!string.IsNullOrEmpty(userName)) ? userName : string.Empty));
            // If the policy lookup throws, no ExecProgram attribute is added; the Manual, Browser
            // and Vnc branches of Execute read the program from this attribute.
            try
            {
                this.How.AddAttribute(EXEC_PROGRAM, ProgramPath(mode));
            }
            catch { }
        }

        private string ProgramPath(ExecMode mode)
        {
            // Looks up the program entry whose id equals the mode name, then collapses doubled
            // backslashes: a stored C:\\Tools\\viewer.exe comes back as C:\Tools\viewer.exe. An
            // unset entry gives an empty string.
            string path = NcPolicy.GetValue(POLICY_PROGRAM_PATH, "id", Enum.GetName(typeof(ExecMode), mode));
            return (!string.IsNullOrEmpty(path)) ? path.Replace(@"\\", @"\") : string.Empty;
        }

        private string HistoryPath
        {
            get
            {
                // An unset history path gives an empty string; CreateDirectory then fails on it,
                // and CreateClientListFile raises an IOException.
                string path = NcPolicy.GetValue(POLICY_HISTORY_PATH);
                return (!string.IsNullOrEmpty(path)) ? path.Replace(@"\\", @"\") : string.Empty;
            }
        }

        private string TargetNotifyWindow
        {
            get
            {
                // Unparseable or missing policy falls back to Window, which takes the default
                // branch, so no notify option is added to the command line.
                string prefix = "--rdstat:";
                switch (EnumUtil.Parse<NotifyWindow>(NcPolicy.GetValue(POLICY_NOTIFY_WINDOW), NotifyWindow.Window))
                {
                    case NotifyWindow.Tray: return prefix + "tasktray";
                    case NotifyWindow.Hidden: return prefix + "hide";
                    default: return string.Empty;
                }
            }
        }

        private int Multiplicity
        {
            get
            {
                // Passes the parsed count through Constraints with bounds 1 to int.MaxValue. A
                // missing or non-numeric value yields the minimum, 1, so by default only the first
                // agent is launched.
                var range = new Range<int>(1, int.MaxValue);
                int count = 0;
                return (Int32.TryParse(NcPolicy.GetValue(POLICY_LAUNCH_MULTIPLICITY), out count))? range.Constraints(count) : range.Minimum;
            }
        }

        private WindowControl.WindowLayout WindowLayout
        {
            get
            {
                // A missing or unknown policy value yields Unknown, which Execute reads as "apply
                // no layout".
                WindowControl.WindowLayout defalt = WindowControl.WindowLayout.Unknown;
                return EnumUtil.Parse<WindowControl.WindowLayout>(NcPolicy.GetValue(POLICY_LAUNCH_LAYOUT), defalt);
            }
        }

        private int WaitTime
        {
            get
            {
                // Wait in milliseconds, bounded to 1000..10000, with 1000 when unset. Execute
                // sleeps this long after each launch and once more in its finally block.
                var range = new Range<int>(1000, 10000);
                int time = 0;
                return (Int32.TryParse(NcPolicy.GetValue(POLICY_LAUNCH_WAITTIME), out time)) ? range.Constraints(time) : range.Minimum;
            }
        }

        /// <summary>
        /// Picks the address to connect to. PrioritizeIpAddress tests IpAddress but returns
        /// IpAddressV4. PrioritizeComputerName uses MachineName only. Any other priority tries IP,
        /// then machine name, then FQDN. For example, with the default priority, no IP and
        /// MachineName "PC01", the result is "PC01".
        /// </summary>
        private string TargetAgent(AgentInfo info)
        {
            string target = string.Empty;

            switch (info.ConnectPriority)
            {
                case AgentInfo.ConnectPriorityKind.PrioritizeIpAddress:
                    if (!string.IsNullOrEmpty(info.IpAddress)) { target = info.IpAddressV4; };
                    break;
                case AgentInfo.ConnectPriorityKind.PrioritizeComputerName:
                    if (!string.IsNullOrEmpty(info.MachineName)) { target = info.MachineName; };
                    break;
                default:
                    if (!string.IsNullOrEmpty(info.IpAddress)) { target = info.IpAddressV4; }
                    else if (!string.IsNullOrEmpty(info.MachineName)) { target = info.MachineName; }
                    else if (!string.IsNullOrEmpty(info.FQDN)) { target = info.FQDN; }
                    break;
            }
            // No usable address under the chosen priority aborts the launch; Execute catches this
            // and shows the message.
            if (string.IsNullOrEmpty(target))
            {
                throw new InvalidOperationException(NcMessage.GetMessage("NNW-1147"));
            }
            // A target that OsInformation.IsOneself recognises as this machine is also rejected.
            if ((OsInformation.IsOneself(target)))
            {
                throw new InvalidOperationException(NcMessage.GetMessage("RMC-0022"));
            }
            return target;
        }

        /// <summary>
        /// Returns defValue both when the value is empty and when the read throws, so callers never
        /// see an empty string.
        /// </summary>
        private string GetRegistryValue(RegistryUtil.Hkey hKey, string keyName, string regName, string defValue)
        {
            try
            {
                string value = RegistryUtil.GetString(hKey, keyName, regName);
                return (string.IsNullOrEmpty(value)) ? defValue : value;
            }
            catch
            {
                return defValue;
            }
        }

        /// <summary>
        /// Unlike the string overload, only an exception yields defValue; a stored zero is returned
        /// as zero.
        /// </summary>
        private uint GetRegistryValue(RegistryUtil.Hkey hKey, string keyName, string regName, uint defValue)
        {
            try
            {
                return RegistryUtil.GetDword(hKey, keyName, regName);
            }
            catch
            {
                return defValue;
            }
        }

        /// <summary>
        /// Builds the settings key from the application base registry key after TrimEnd("Console"),
        /// then appends DC\Admin\Settings.
        /// </summary>
        private string RegistryKey()
        {
            return NcEnvironment.AppBaseRegistryKey.TrimEnd("Console") + "DC\\Admin\\Settings";
        }

        /// <summary>
        /// Both shorthand overloads read from the local-machine hive under the key built by
        /// RegistryKey.
        /// </summary>
        private string GetRegistryValue(string key, string defValue)
        {
            return GetRegistryValue(RegistryUtil.Hkey.Local, RegistryKey(), key, defValue);
        }

        private uint GetRegistryValue(string key, uint defValue)
        {
            return GetRegistryValue(RegistryUtil.Hkey.Local, RegistryKey(), key, defValue);
        }

        //  指定したパスにフォルダが存在しない場合作成する
        private bool CreateDirectory(string path)
        {
            // Creation errors are swallowed. The result is whether the folder exists afterwards,
            // so a false return means the caller must report the failure.
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch { }
            }
            return Directory.Exists(path);
        }

        private string ToValidFileName(string text)
        {
            // Replaces each character that Path.GetInvalidFileNameChars reports with '_'. For
            // example, "ops\admin" becomes "ops_admin" so it can sit inside the CSV file name.
            if (string.IsNullOrEmpty(text)) { return string.Empty; }
            string name = text;
            foreach (char split in Path.GetInvalidFileNameChars())
            {
                if (name.IndexOf(split) > -1) { name = name.Replace(split, '_'); }
            }
            return name;
        }

        /// <summary>
        /// Quotes one command-line argument so the receiving program reads it back intact. Empty
        /// input gives "" so the argument is not dropped, and text with no blank or quote is
        /// returned unchanged. Backslashes are doubled only before a quote or the closing quote: a
        /// b\ becomes "a b\\", and say "hi" becomes "say \"hi\"".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (string.IsNullOrEmpty(value)) { return "\"\""; }
            if (value.IndexOfAny(new[] { ' ', '\t', '\n', '\v', '"' }) < 0) { return value; }
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\') { backslashes++; continue; }
                // A run of n backslashes before a quote becomes 2n+1, so the quote stays literal;
                // before any other character the run is copied as is.
                sb.Append('\\', (c == '"') ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                sb.Append(c);
            }
            // Trailing backslashes are doubled so that the closing quote is not escaped.
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        /// <summary>
        /// Writes the client list for the browser mode into the history folder and returns its full
        /// path, which Execute passes after -f. The file name is Name#Browser#user#timestamp.csv,
        /// with the user name made file-safe and the timestamp in yyyyMMddHHmmssfff, so two calls
        /// in the same millisecond share a name.
        /// </summary>
        private string CreateClientListFile(AgentInfoList aglist)
        {
            string path = HistoryPath;
            DateTime now = DateTime.Now;            

            if (CreateDirectory(path))
            {
                path = Path.Combine(path, string.Format("{0}#Browser#{1}#{2}.csv", Name, ToValidFileName(How.GetAttributeValue(EXEC_USERNAME)), now.ToString("yyyyMMddHHmmssfff")));
                TextFieldInfo info = new TextFieldInfo(TextFieldInfo.FieldDelimiterType.Comma);
                this.temp = new TemporaryFile(path);
                try
                {
                    using (TextFieldWriter writer = new TextFieldWriter(this.temp.Path, false, info))
                    {
                        List<string[]> list = new List<string[]>();
                        foreach (AgentInfo agent in aglist)
                        {
                            List<string> item = new List<string>();
                            item.Add(string.Empty);
                            // The second column is "1" when the agent has no IP address, otherwise
                            // "0".
                            item.Add(string.IsNullOrEmpty(agent.IpAddress) ? "1" : "0");
                            item.Add(agent.MachineName);
                            item.Add(agent.IpAddressV4);
                            item.Add(agent.SubnetMaskAddressV4);
                            item.Add(agent.MacAddress);
                            item.Add(agent.ClientVersion.ToViewString());
                            item.Add((string.IsNullOrEmpty(agent.GroupID)) ? string.Empty : agent.GroupID);
                            // MachineID is zero-padded to eight digits, so 42 becomes 00000042.
                            item.Add(string.Format("{0:D8}", agent.MachineID));
                            // Agents with neither a machine name nor an IPv4 address are left out
                            // of the file.
                            if (!string.IsNullOrEmpty(agent.MachineName) || !string.IsNullOrEmpty(agent.IpAddressV4))
                            {
                                list.Add(item.ToArray());
                            }
                        };
                        // Rows are collected first, so the three header lines always come before
                        // any client row.
                        writer.WriteLine("#VERSION={0}", NcProperty.GetProperty("Product.DisplayVersion"));
                        writer.WriteLine("#LAYOUT=");
                        writer.WriteLine("#CLIENT");
                        foreach (string[] item in list)
                        {
                            writer.WriteFields(item);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any write failure is rethrown as an IOException carrying the RMC-0033
                    // message and keeping the original as the inner exception.
                    throw new IOException(string.Format("{0} {1}  ", NcMessage.GetMessage("RMC-0033"), e.Message), e);
                }
            }
            else 
            { 
                // Here path is still the bare history folder that could not be created, which may
                // be empty.
                throw new IOException(string.Format("{0} {1}  ", NcMessage.GetMessage("RMC-0033"), path));
            }
            return path;
        }

        public override void Initialize(ref AgentRequest request)
        {
        }

        /// <summary>
        /// When duplicated is false, the launch is refused if a process for this program is already
        /// running, compared ignoring case. Launch errors are rethrown with the RMC-0003 message.
        /// </summary>
        private void Execute(string program, string args, bool duplicated)
        {
            if ((!duplicated) && ProcessUtil.IsExists(program, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException(NcMessage.GetMessage("RMC-0001"));
            };
            try
            {
                ProcessUtil.RunWindowProgram(program
                    , args
                    , false
                    , null
                    , false
                    , true
                    );
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(string.Format("{0} {1}  ", NcMessage.GetMessage("RMC-0003"), e.Message), e);
            }
            
        }

        public override NcResponse Execute()
        {
            CursorControl.WaitCursor();
            // Read before the try block so that finally can sleep on the success path; the catch
            // sets it to zero.
            int time = this.WaitTime;

            try
            {
                // Caps launches at the agent count: policy 5 with 3 agents gives 3, and an unset
                // policy gives 1.
                int multiplicity = System.Math.Min(this.Multiplicity, this.Who.Count);

                string notify = this.TargetNotifyWindow;
                var windowLayout = this.WindowLayout;
                string program = string.Empty;
                
                // An attribute that is missing or cannot be parsed runs the Auto branch.
                ExecMode mode = EnumUtil.Parse(this.How.GetAttributeValue(EXEC_MODE), ExecMode.Auto);
                switch (mode)
                {
                    case ExecMode.Manual:
                        program = this.How.GetAttributeValue(EXEC_PROGRAM);
                        for (int i = 0; i < multiplicity; i++)
                        {
                            this.Execute(program, string.Format("{0} {1}", notify, QuoteArgument(this.TargetAgent(this.Who[i]))), true);
                            System.Threading.Thread.Sleep(time);
                        }
                        // The layout is applied once, after all windows have been launched, using
                        // the program path to find them.
                        if (windowLayout != WindowControl.WindowLayout.Unknown) 
                        {
                            WindowControl.DoLayout(windowLayout, program);
                        }
                        break;
                    case ExecMode.Browser:
                        program = this.How.GetAttributeValue(EXEC_PROGRAM);
                        // Browser mode starts one process for all agents with the CSV list, and
                        // refuses to start if that program is already running.
                        this.Execute(program, string.Format("--no-check-skver {0} -f \"{1}\" -group *", notify, this.CreateClientListFile(this.Who)), false);
                        System.Threading.Thread.Sleep(time);
                        break;
                    case ExecMode.Vnc:
                        program = this.How.GetAttributeValue(EXEC_PROGRAM);
                        for (int i = 0; i < multiplicity; i++)
                        {
                            // Vnc arguments are the optional --user and --password values (the
                            // password decrypted) and then the quoted target; an empty part leaves
                            // an extra space.
                            this.Execute(program, string.Format("{0} {1} {2}"
                                , (!string.IsNullOrEmpty(this.Who[i].AuthUserName)) ? "--user " + QuoteArgument(this.Who[i].AuthUserName) : string.Empty
                                , (!string.IsNullOrEmpty(this.Who[i].AuthPassword)) ? "--password " + QuoteArgument(this.Who[i].AuthPassword.Decrypt) : string.Empty
                                , QuoteArgument(this.TargetAgent(this.Who[i]))
                                ), true);
                            System.Threading.Thread.Sleep(time);
                        }
                        if (windowLayout != WindowControl.WindowLayout.Unknown) 
                        {
                            WindowControl.DoLayout(windowLayout, program);                            
                        }
                            break;
                    case ExecMode.Auto:
                        // 台数によって切替実行
                        if (this.Who.Count > 1)
                        {
                            // With several agents, Auto takes the browser program from live policy
                            // through ProgramPath instead of the ExecProgram attribute.
                            program = this.ProgramPath(ExecMode.Browser);
                            this.Execute(program, string.Format("--no-check-skver {0} -f \"{1}\" -group *", notify, this.CreateClientListFile(this.Who)), false);
                            System.Threading.Thread.Sleep(time);
                        }
                        else
                        {
                            // With one agent, a vPro classification selects the Vnc program and
                            // arguments; any other classification selects the Manual program.
                            // Multiplicity is at most 1 here.
                            if (this.Who[0].Classification == AgentInfo.AgentClassification.VPro)
                            {
                                program = this.ProgramPath(ExecMode.Vnc);
                                for (int i = 0; i < multiplicity; i++)
                                {
                                    this.Execute(program, string.Format("{0} {1} {2}"
                                        , (!string.IsNullOrEmpty(this.Who[i].AuthUserName)) ? "--user " + QuoteArgument(this.Who[i].AuthUserName) : string.Empty
                                        , (!string.IsNullOrEmpty(this.Who[i].AuthPassword)) ? "--password " + QuoteArgument(this.Who[i].AuthPassword.Decrypt) : string.Empty
                                        , QuoteArgument(this.TargetAgent(this.Who[i]))
                                        ), true);
                                    System.Threading.Thread.Sleep(time);
                                }
                            }
                            else 
                            {
                                program = ProgramPath(ExecMode.Manual);
                                for (int i = 0; i < multiplicity; i++)
                                {
                                    // Re-reads TargetNotifyWindow from policy instead of using the
                                    // notify value captured above.
                                    this.Execute(program, string.Format("{0} {1}", this.TargetNotifyWindow, QuoteArgument(this.TargetAgent(this.Who[i]))), true);
                                    System.Threading.Thread.Sleep(time);
                                }
                            }
                            // In Auto, the layout is applied only on the single-agent path,
                            // whichever program was chosen.
                            if (windowLayout != WindowControl.WindowLayout.Unknown) 
                            {
                                WindowControl.DoLayout(windowLayout, program);
                            }
                        }
                            break;

                }
                return new NcResponse();
            }
            catch (Exception e)
            {
                // Zeroing time skips the finally-block wait after an error, so the error box is
                // not followed by a delay.
                time = 0;
                CursorControl.DefaultCursor();
                NgMessageBox.ShowErrorMessage(e.Message, "リモート画面操作");
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), e.Message);
                return new NcResponse(e);
            }
            finally 
            {
                // On success this adds one more WaitTime pause before the cursor is reset.
                System.Threading.Thread.Sleep(time);
                CursorControl.DefaultCursor();
            }
        }
    }
}
