/*
 * Installs, removes, reconfigures, starts and stops Windows services, and reads their state,
 * through three routes. The sc.exe commands create, delete, description and config are built as
 * argument strings and run through ProcessUtil, and only their exit code is read.
 * ServiceController handles start, stop and state, and WMI's Win32_BaseService ChangeStartMode
 * sets the start mode. Nearly every method first throws NcFatalException on a null or blank
 * argument, then asks IsExistService whether the service is installed before acting. The methods
 * share no mutable state, only the two constants.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Management;
using System.ServiceProcess;
using System.ComponentModel;

namespace Melvato.Util
{
    /// <summary>
    /// Windowsサービスのユーティリティークラス(Windowsサービスのインストール、アンインストール、開始、停止)
    /// </summary>
    [RunInstaller(true)]
    public static class ServiceControl
    {
        /// <summary>
        /// サービスの状態
        /// </summary>
        public enum ServiceStatus
        {
            /// <summary>
            /// The numbers match ServiceControllerStatus one for one (Stopped 1 through Paused 7),
            /// which is what lets GetServiceState2 cast the controller status straight to this
            /// enum.
            /// </summary>
            Stopped = 1,
            StartPending = 2,
            StopPending = 3,
            Running = 4,
            ContinuePending = 5,
            PausePending = 6,
            Paused = 7,
        }
        /// <summary>
        /// サービスの開始タイプ
        /// </summary>
        public enum StartType
        {
            /// <summary>
            /// These values never reach sc.exe as numbers; GetServiceStartTypeString turns each
            /// into the start= word, and SetServiceMode takes its own strings instead of this enum.
            /// </summary>
            Boot = 0,
            System = 1,
            Auto = 2,
            Demand = 3,
            Disable = 4,
            Delayedauto = 5,
        }
        /// <summary>
        /// Only the starting capacity of each argument StringBuilder; a longer command line, such
        /// as a long binPath plus dependencies, simply makes the builder grow.
        /// </summary>
        private const int SIZE = 512;
        /// <summary>
        /// Milliseconds, so each WaitForStatus call in StartService and StopService waits at most
        /// 30 seconds before giving up.
        /// </summary>
        private const int TIMEOUT = 30000;
        /// <summary>
        /// Windowsサービスにサービスを登録します。
        /// </summary>
        public static bool InstallService(string serviceName, string displayName, string binPath, StartType type, string depend)
        {
            // Checks run in a fixed order: the three strings are checked for blank, then binPath
            // must exist on disk, then an already registered name ends the call, and only then is
            // sc.exe located and run. A blank argument therefore throws even when the service
            // already exists.
            MethodBase method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(method, "serviceName:{0}", serviceName);
            NcUtilLogger.Trace(method, "displayName:{0}", displayName);
            NcUtilLogger.Trace(method, "binPath:{0}", binPath);
            NcUtilLogger.Trace(method, "type:{0}", type);
            NcUtilLogger.Trace(method, "depend:{0}", depend);

            if (StringUtil.IsNull(serviceName))
            {
                NcUtilLogger.Error(method, "serviceName is null");
                throw new NcFatalException("Null or blank is specified for the service name.");
            }
            if (StringUtil.IsNull(displayName))
            {
                NcUtilLogger.Error(method, "displayName is null");
                throw new NcFatalException("Null or blank is specified for the Windows service display name.");
            }
            if (StringUtil.IsNull(binPath))
            {
                NcUtilLogger.Error(method, "binPath is null");
                throw new NcFatalException("Null or blank is specified for the Windows service execution module path.");
            }
            // A relative binPath is resolved against the process's current directory here; a
            // missing file throws FileNotFoundException rather than NcFatalException, so callers
            // catching only the Nc exceptions will not see it.
            if (!File.Exists(binPath))
            {
                NcUtilLogger.Error(method, "binPath「{0}」is not exist", binPath);
                throw new System.IO.FileNotFoundException("The execution module which is registered as service does not exist. ");
            }
            // An existing service counts as success without comparing its display name, path,
            // start type or dependencies, so a second call with different values changes nothing;
            // ChangeServiceConfigure is the way to alter an installed service.
            if (IsExistService(serviceName))
            {
                NcUtilLogger.Warning(method, "ServiceName「{0}」is already exist.Skip Install Service.", serviceName);
                return true;
            }

            string command = String.Format(@"{0}\sc.exe", System.Environment.GetFolderPath(System.Environment.SpecialFolder.System));//C:\Windows\System32

            // This check comes after the existence check, so when the service is already installed
            // a missing sc.exe raises nothing and the method still returns true.
            if (!File.Exists(command))
            {
                NcUtilLogger.Error(method, "{0} is not exist", command);
                throw new NcOsCommandNotFoundException("sc.exe does not exist. ");
            }
            StringBuilder sb = new StringBuilder(SIZE);
            // Traced for name MySvc, display My Service, path C:\App\svc.exe and Auto, the text
            // is: create "MySvc" DisplayName= "My Service" binPath= "\"C:\App\svc.exe"\" start=
            // "auto" followed by a space. sc.exe needs the space after each option's equals sign,
            // and the trailing space lets depend= be appended directly.
            sb.AppendFormat("create \"{0}\" DisplayName= \"{1}\" binPath= \"\\\"{2}\"\\\" start= \"{3}\" ", serviceName, displayName, binPath, GetServiceStartTypeString(type));
            // Null or empty adds no depend= option at all; any other text is passed inside quotes
            // unchanged, so several dependencies must already be joined the way sc.exe expects,
            // with forward slashes.
            if (depend != null && depend != "")
            {
                sb.AppendFormat("depend= \"{0}\"", depend);
            }

            NcUtilLogger.Information(method, "{0} Parameter:{1}", command, sb.ToString());

            int returnCode = 0;
            // Only sc.exe's exit code decides the result: 0 gives true, any other code is logged
            // and gives false without an exception, while anything ProcessUtil itself throws is
            // not caught here.
            returnCode = ProcessUtil.RunConsoleProgram(command, sb.ToString());

            if (returnCode == 0)
            {
                NcUtilLogger.Information(method, "InstallService is successed. ReturnCode={0}", returnCode);
                return true;
            }
            else
            {
                NcUtilLogger.Error(method, "InstallService is failed. ReturnCode={0}", returnCode);
                return false;
            }
        }

        /// <summary>
        /// サービス開始タイプを文字列に変換する
        /// </summary>
        private static string GetServiceStartTypeString(StartType type)
        {
            // Every named value maps to a fixed sc.exe word; a value outside the enum, such as
            // (StartType)9, falls to the default and installs or reconfigures the service as auto.
            switch (type)
            {
                case StartType.Boot:
                    return "Boot";
                case StartType.System:
                    return "system";
                case StartType.Auto:
                    return "auto";
                case StartType.Demand:
                    return "demand";
                case StartType.Disable:
                    return "disabled";
                case StartType.Delayedauto:
                    return "delayed-auto";
                default:
                    return "auto";
            }
        }

        /// <summary>
        /// Windowsサービスから登録を削除します。
        /// </summary>
        /// <returns>true:削除成功/false:削除失敗</returns>
        public static bool UninstallService(string serviceName)
        {
            // Unlike InstallService, sc.exe is located before the existence check, so a missing
            // sc.exe throws even when there is nothing to delete.
            MethodBase method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(method, "serviceName:{0}", serviceName);

            // 必須チェック
            if (StringUtil.IsNull(serviceName))
            {
                NcUtilLogger.Error(method, "serviceName is null");
                throw new NcFatalException("Null or blank is specified for the service name.");
            }

            string command = String.Format(@"{0}\sc.exe", System.Environment.GetFolderPath(System.Environment.SpecialFolder.System));//C:\Windows\System32

            if (!File.Exists(command))
            {
                NcUtilLogger.Error(method, "{0}が存在しない", command);
                throw new NcOsCommandNotFoundException("sc.exe does not exist. ");
            }
            // An unknown name returns true, so calling uninstall twice, or on a machine where the
            // service was never installed, is treated as success.
            if (!IsExistService(serviceName))
            {
                NcUtilLogger.Trace(method, "serviceName「{0}」 is already Unistalled", serviceName);
                return true;
            }
            StringBuilder sb = new StringBuilder(SIZE);
            // For MySvc the argument is delete "MySvc"; the name is quoted so names containing
            // spaces stay one argument.
            sb.AppendFormat("delete \"{0}\"", serviceName);

            NcUtilLogger.Information(method, "{0} Parameter:{1}", command, sb.ToString());

            int returnCode = 0;
            returnCode = ProcessUtil.RunConsoleProgram(command, sb.ToString());
            if (returnCode == 0)
            {
                NcUtilLogger.Information(method, "UninstallService is successed. ReturnCode:{0}", returnCode);
                return true;
            }
            else
            {
                NcUtilLogger.Error(method, "UninstallService is failed. ReturnCode:{0}", returnCode);
                return false;
            }

        }

        /// <summary>
        /// サービスに説明を付けます。
        /// </summary>
        /// <returns>true:説明追加成功/false:説明追加失敗</returns>
        public static bool AddServiceDescription(string serviceName, string description)
        {
            // Both name and description must be non-blank, and an unknown service returns false
            // rather than true, unlike UninstallService.
            MethodBase method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(method, "serviceName:{0},description:{1}", serviceName, description);

            // 必須チェック
            if (StringUtil.IsNull(serviceName))
            {
                NcUtilLogger.Error(method, "serviceName is null");
                throw new NcFatalException("Null or blank is specified for the service name.");
            }
            if (StringUtil.IsNull(description))
            {
                NcUtilLogger.Error(method, "description is null");
                throw new NcFatalException("Null or blank is specified for the Windows service description.");

            }

            if (!IsExistService(serviceName))
            {
                NcUtilLogger.Warning(method, "serviceName「{0}」 is not exist", serviceName);
                return false;
            }

            string command = String.Format(@"{0}\sc.exe", System.Environment.GetFolderPath(System.Environment.SpecialFolder.System));//C:\Windows\System32
            if (!File.Exists(command))
            {
                NcUtilLogger.Error(method, "{0}が存在しない", command);
                throw new NcOsCommandNotFoundException("sc.exe does not exist. ");
            }
            StringBuilder sb = new StringBuilder(SIZE);
            // For MySvc and the text Sample the argument becomes description "MySvc" "Sample"; the
            // description is placed inside quotes as given, with no further escaping.
            sb.AppendFormat("description \"{0}\" \"{1}\"", serviceName, description);

            NcUtilLogger.Information(method, "{0} Parameter:{1}", command, sb.ToString());

            int returnCode = 0;
            returnCode = ProcessUtil.RunConsoleProgram(command, sb.ToString());

            if (returnCode == 0)
            {
                NcUtilLogger.Information(method, "AddServiceDescription is successed. ReturnCode:{0}", returnCode);
                return true;
            }
            else
            {
                NcUtilLogger.Error(method, "AddServiceDescription is failed. ReturnCode:{0}", returnCode);
                return false;
            }

        }

        /// <summary>
        /// サービスのStartType,ServiceName,DisplayName,依存関係設定を変更します。
        /// </summary>
        /// <returns>true:設定変更成功/false:設定変更失敗</returns>
        public static bool ChangeServiceConfigure(string serviceName, string displayName, StartType type, string depend)
        {
            // Every call rewrites both the display name and the start type, so callers must pass
            // the current values for whichever they want kept. Dependencies change only when
            // depend is non-empty, and the executable path is never touched.
            MethodBase method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(method, "serviceName:{0}", serviceName);
            NcUtilLogger.Trace(method, "displayName:{0}", displayName);
            NcUtilLogger.Trace(method, "type:{0}", type);
            NcUtilLogger.Trace(method, "depend:{0}", depend);

            // 必須チェック
            if (StringUtil.IsNull(serviceName))
            {
                NcUtilLogger.Error(method, "serviceName is null");
                throw new NcFatalException("Null or blank is specified for the service name.");
            }
            if (StringUtil.IsNull(displayName))
            {
                NcUtilLogger.Error(method, "displayName is null");
                throw new NcFatalException("Null or blank is specified for the Windows service display name.");

            }


            // An unknown service returns false before sc.exe is located, so on a missing service a
            // missing sc.exe goes unreported.
            if (!IsExistService(serviceName))
            {
                NcUtilLogger.Warning(method, "serviceName「{0}」 is not exist", serviceName);
                return false;
            }

            string command = String.Format(@"{0}\sc.exe", System.Environment.GetFolderPath(System.Environment.SpecialFolder.System));//C:\Windows\System32
            if (!File.Exists(command))
            {
                NcUtilLogger.Error(method, "{0}が存在しない", command);
                throw new NcOsCommandNotFoundException("sc.exe does not exist. ");
            }
            StringBuilder sb = new StringBuilder(SIZE);
            // For MySvc, My Service and Demand the argument is config "MySvc" DisplayName= "My
            // Service" start= "demand" followed by a space, then depend= if given, the same layout
            // InstallService uses minus binPath.
            sb.AppendFormat("config \"{0}\" DisplayName= \"{1}\" start= \"{2}\" ", serviceName, displayName, GetServiceStartTypeString(type));
            if (depend != null && depend != "")
            {
                sb.AppendFormat("depend= \"{0}\"", depend);
            }

            NcUtilLogger.Information(method, "{0} Parameter:{1}", command, sb.ToString());

            int returnCode = 0;
            returnCode = ProcessUtil.RunConsoleProgram(command, sb.ToString());

            if (returnCode == 0)
            {
                NcUtilLogger.Information(method, "ChangeServiceConfigure is successed. ReturnCode={0}", returnCode);
                return true;
            }
            else
            {
                NcUtilLogger.Error(method, "ChangeServiceConfigure is failed. ReturnCode={0}", returnCode);
                return false;
            }

        }

        /// <summary>
        /// サービスの選択種類を別のユーザプロセスとのやり取りを許可する設定に変更します。
        /// </summary>
        /// <returns>true:変更成功/false:変更失敗</returns>
        public static bool ChangeServiceConfigure(string serviceName, bool enableInteract)
        {
            // This overload changes only the service type: the interactive flag is set or cleared
            // while the service stays an own-process service. The name check and the existence
            // check run as in the other configure methods, and an unknown service returns false.
            MethodBase method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(method, "serviceName:{0}", serviceName);
            NcUtilLogger.Trace(method, "enableInteract:{0}", enableInteract);

            // 必須チェック
            if (StringUtil.IsNull(serviceName))
            {
                NcUtilLogger.Error(method, "serviceName is null");
                throw new NcFatalException("Null or blank is specified for the service name.");
            }

            if (!IsExistService(serviceName))
            {
                NcUtilLogger.Warning(method, "serviceName「{0}」 is not exist", serviceName);
                return false;
            }
            string command = String.Format(@"{0}\sc.exe", System.Environment.GetFolderPath(System.Environment.SpecialFolder.System));//C:\Windows\System32
            if (!File.Exists(command))
            {
                NcUtilLogger.Error(method, "{0}が存在しない", command);
                throw new NcOsCommandNotFoundException("sc.exe does not exist. ");
            }
            StringBuilder sb = new StringBuilder(SIZE);
            // sc.exe takes type= interact together with type= own in one command; the false branch
            // passes type= own alone, leaving the interactive flag out of the new type.
            if (enableInteract)
            {
                sb.AppendFormat("config \"{0}\" type= interact type= own ", serviceName);
            }
            else
            {
                sb.AppendFormat("config \"{0}\" type= own ", serviceName);
            }

            NcUtilLogger.Information(method, "{0} Parameter:{1}", command, sb.ToString());

            int returnCode = 0;
            returnCode = ProcessUtil.RunConsoleProgram(command, sb.ToString());

            if (returnCode == 0)
            {

                NcUtilLogger.Information(method, "ChangeServiceConfigure is successed. ReturnCode={0}", returnCode);
                return true;
            }
            else
            {
                NcUtilLogger.Error(method, "ChangeServiceConfigure is failed. ReturnCode={0}", returnCode);
                return false;
            }

        }

        /// <summary>
        /// サービスを開始します。
        /// </summary>
        /// <returns>true:サービス開始成功/false:サービス開始失敗</returns>
        public static bool StartService(string serviceName)
        {
            // The service name must be non-blank and installed, otherwise the call throws or
            // returns false. The method then either finds the service already running or starting,
            // or issues Start and waits up to TIMEOUT for Running.
            MethodBase method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(method, "StartService()クラス 開始");

            // 必須チェック
            if (StringUtil.IsNull(serviceName))
            {
                NcUtilLogger.Error(method, "serviceName is null");
                throw new NcFatalException("Null or blank is specified for the service name.");
            }

            if (!IsExistService(serviceName))
            {
                NcUtilLogger.Warning(method, "serviceName「{0}」 is not exist", serviceName);
                return false;
            }

            //*************************************** 
            //変数定義 "
            //*************************************** 
            bool bRetFlg = false;

            //*************************************** 
            //ServiceControllerクラスのインスタンスを新規に生成 "
            //*************************************** 
            ServiceController serviceController = new ServiceController(serviceName);

            // Running and StartPending both count as started, so no Start call is made and true
            // comes back at once, even if a pending start later fails.
            if (serviceController.Status.Equals(ServiceControllerStatus.Running) || serviceController.Status.Equals(ServiceControllerStatus.StartPending))
            {
                bRetFlg = true;
            }
            else
            {
                NcUtilLogger.Trace(method, "{0}サービスの開始", serviceName);

                //*************************************** 
                //サービスを開始 "
                //*************************************** 
                serviceController.Start();

                //*************************************** 
                //指定した状態（Running）になるまで待つ "
                //*************************************** 
                try
                {
                    // WaitForStatus polls and refreshes the controller until Running or until
                    // TIMEOUT passes. A timeout is only traced, and the status read afterward
                    // decides the result; any exception thrown by Start itself is not caught and
                    // reaches the caller.
                    serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(TIMEOUT));
                }
                catch (System.ServiceProcess.TimeoutException)
                {
                    NcUtilLogger.Trace(method, "{0} WaitForStatus timeout", serviceName);
                }

                // StartPending still counts as success, so a service that takes 45 seconds to
                // start returns true after the 30 second wait, while one that fell back to Stopped
                // returns false.
                if (serviceController.Status.Equals(ServiceControllerStatus.Running) || serviceController.Status.Equals(ServiceControllerStatus.StartPending))
                {
                    NcUtilLogger.Trace(method, "{0}サービスの開始成功", serviceName);
                    NcUtilLogger.Trace(method, "{0}サービスの状態：{1}", serviceName, serviceController.Status.ToString());
                    bRetFlg = true;
                }
                else
                {
                    NcUtilLogger.Trace(method, "{0}サービスの開始失敗", serviceName);
                    NcUtilLogger.Trace(method, "{0}サービスの状態：{1}", serviceName, serviceController.Status.ToString());
                }
            }
            NcUtilLogger.Trace(method, "StartService()クラス 終了");
            return bRetFlg;
        }

        /// <summary>
        /// サービスを停止します。
        /// </summary>
        /// <returns>true:サービス停止成功/false:サービス停止失敗</returns>
        public static bool StopService(string serviceName)
        {
            // Mirrors StartService: the name must be non-blank and installed. The method then
            // either finds the service already stopped or stopping, or issues Stop and waits up to
            // TIMEOUT for Stopped.
            MethodBase method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(method, "StopService()クラス 開始");

            // 必須チェック
            if (StringUtil.IsNull(serviceName))
            {
                NcUtilLogger.Error(method, "serviceName is null");
                throw new NcFatalException("Null or blank is specified for the service name.");
            }

            if (!IsExistService(serviceName))
            {
                NcUtilLogger.Warning(method, "serviceName「{0}」 is not exist", serviceName);
                return false;
            }

            //*************************************** 
            //変数定義 "
            //*************************************** 
            bool bRetFlg = false;

            //*************************************** 
            //ServiceControllerクラスのインスタンスを新規に生成 "
            //*************************************** 
            ServiceController serviceController = new ServiceController(serviceName);

            // Stopped and StopPending both count as stopped, so no Stop call is made and the
            // method returns true at once.
            if (serviceController.Status.Equals(ServiceControllerStatus.Stopped) || serviceController.Status.Equals(ServiceControllerStatus.StopPending))
            {
                bRetFlg = true;
            }
            else
            {
                NcUtilLogger.Trace(method, "{0}サービスを停止", serviceName);

                //*************************************** 
                //サービスを停止 "
                //*************************************** 
                serviceController.Stop();

                //*************************************** 
                //Waitメソッドを実行して
                //指定した状態（Stopped）になるまで待つ "
                //*************************************** 
                try
                {
                    // Only the timeout is absorbed here; an exception from Stop, such as a service
                    // that does not accept stop requests, propagates to the caller.
                    serviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(TIMEOUT));
                }
                catch (System.ServiceProcess.TimeoutException)
                {
                    NcUtilLogger.Trace(method, "{0} WaitForStatus timeout", serviceName);
                }

                // As in StartService, a service still in StopPending when the 30 seconds run out
                // is reported as successfully stopped.
                if (serviceController.Status.Equals(ServiceControllerStatus.Stopped) || serviceController.Status.Equals(ServiceControllerStatus.StopPending))
                {
                    NcUtilLogger.Trace(method, "{0}サービスの停止成功", serviceName);
                    NcUtilLogger.Trace(method, "{0}サービスの状態：{1}", serviceName, serviceController.Status.ToString());
                    bRetFlg = true;
                }
                else
                {
                    NcUtilLogger.Trace(method, "{0}サービスの停止失敗", serviceName);
                    NcUtilLogger.Trace(method, "{0}サービスの状態：{1}", serviceName, serviceController.Status.ToString());
                }

            }
            NcUtilLogger.Trace(method, "StopService()クラス 終了");
            return bRetFlg;
        }

        /// <summary>
        /// サービスを「自動開始」または「手動開始」に変更します。
        /// </summary>
        /// <returns>true:設定変更成功/false:設定変更失敗</returns>
        public static bool SetServiceMode(string displayServiceName, string serviceMode)
        {
            // Looks the service up by its display name rather than its service name, because
            // displayFlag is passed as true.
            return SetServiceMode(displayServiceName, serviceMode, true);
        }

        /// <summary>
        /// サービスを「自動開始」または「手動開始」に変更します。
        /// </summary>
        /// <returns>true:設定変更成功/false:設定変更失敗</returns>
        public static bool SetServiceModeByServiceName(string serviceName, string serviceMode)
        {
            // Looks the service up by its service name (the WMI Name property), because
            // displayFlag is passed as false.
            return SetServiceMode(serviceName, serviceMode, false);

        }

        /// <summary>
        /// サービスを「自動開始」または「手動開始」に変更します。
        /// </summary>
        /// <returns>true:設定変更成功/false:設定変更失敗</returns>
        public static bool SetServiceMode(string serviceName, string serviceMode, bool displayFlag)
        {

            // Unlike the sc.exe methods, this one never calls IsExistService: a name that matches
            // nothing simply yields no WMI objects and the method returns false.
            MethodBase method = MethodBase.GetCurrentMethod();


            //*************************************** 
            //変数定義 "
            //*************************************** 
            bool bRetFlg = false;

            // 必須チェック
            if (StringUtil.IsNull(serviceName))
            {
                // Both branches throw the same exception type; displayFlag only selects which name
                // the message refers to.
                if (displayFlag)
                {
                    NcUtilLogger.Error(method, "serviceName is null");
                    throw new NcFatalException("Null or blank is specified for the Windows service display name.");
                }

                NcUtilLogger.Error(method, "serviceName is null");
                throw new NcFatalException("Null or blank is specified for the service name.");
            }
            if (StringUtil.IsNull(serviceMode))
            {
                NcUtilLogger.Error(method, "serviceMode is null");
                throw new NcFatalException("Null or blank is specified for the Windows service mode.");
            }

            // The comparison is exact and case-sensitive, so "automatic" or "Auto" is rejected
            // with an exception; these three words are the StartMode values passed to
            // ChangeStartMode.
            if (!serviceMode.Equals("Automatic") && !serviceMode.Equals("Manual") && !serviceMode.Equals("Disabled"))
            {
                NcUtilLogger.Error(method, "サービスのモード指定がAutomatic,Manual,Disabledのいずれでもなく、{0}が指定されています。", serviceMode);
                throw new NcFatalException("The specified service mode is neither Automatic, Manual, nor Disabled.");
            }

            // Backslashes are doubled and single quotes escaped so the name survives as a WQL
            // string literal, and braces are doubled so the later String.Format does not read them
            // as placeholders. For My'Svc{1} the query template holds My\'Svc{{1}}, and formatting
            // with Name gives WHERE Name='My\'Svc{1}'.
            string escapedServiceName = serviceName.Replace("\\", "\\\\").Replace("'", "\\'");
            string sql = "Select * From Win32_BaseService WHERE {0}='" + escapedServiceName.Replace("{", "{{").Replace("}", "}}") + "'";

            string whereClauseModificationName = null;

            // The same template is filled with the property to match: Name for a service name,
            // DisplayName for a display name.
            if (!displayFlag)
            {
                whereClauseModificationName = String.Format(sql, @"Name");
            }
            else
            {
                whereClauseModificationName = String.Format(sql, @"DisplayName");
            }

            //*************************************** 
            //WMIーObject生成  "
            //*************************************** 
            ManagementObjectSearcher mos = new ManagementObjectSearcher("ROOT\\CIMV2", whereClauseModificationName);

            //*************************************** 
            //ServiceのDisplayName属性をキーにして、 "
            //サービスを取得 "
            //*************************************** 
            foreach (ManagementObject managementObject in mos.Get())
            {

                //*************************************** 
                //ManagementBaseObject、WMIOject内に実行するメソッドのパラメータ部分を格納 "
                //*************************************** 
                ManagementBaseObject inParameters = managementObject.GetMethodParameters("ChangeStartMode");
                // Every object the query returns gets its own ChangeStartMode call with the
                // requested mode, so if several services match, all of them are changed, and the
                // method reports true if any one call returns 0.
                inParameters["StartMode"] = serviceMode;

                //*************************************** 
                //メソッドを起動引数にパラメータをセット。
                //ChangeStartModeの引数オプションの設定と
                //ChangeStartModeメソッドの実行（サービスの起動タイプを変更）
                //戻り値を方を判定して true/false を返す "
                //*************************************** 
                ManagementBaseObject outParameters = managementObject.InvokeMethod("ChangeStartMode", inParameters, null);

                // 戻り値はUInt32の数字であらわされ、正常終了は「0」他のｺｰﾄﾞはﾒｿｯﾄﾞによって異なるので、
                // それを判定している。以下が参考データ。
                // ReturnValue
                //       0 (0x0)    Success.  The request was accepted.
                //       2 (0x2)    Failure.  Unknown failure.
                //       3 (0x3)    Failure.  The path name is not valid.
                //       4 (0x4)    Failure.  The user does not have access privileges.
                //       5 (0x5)    Failure.  A dependency does not exist or has been marked for deletion.
                //       9 (0x9)    Failure.  The service cannot accept control messages at this time.
                //       10 (0xA)   Failure.  The service has not been started.
                //       13 (0xD)   Failure.  The service did not respond in a timely fashion.
                //       15 (0xF)   Failure.  Unable to add to the database.
                //       16 (0x10)  Failure.  A service with the same name already exists in the database.
                //       21 (0x15)  Failure.  A database lock conflict has occurred.
                //       22 (0x16)  Failure.  The display name already exists in the database as a service name or other display name.
                //       23 (0x17)  Failure.  The service has been marked for deletion.

                // デバックコードかWMI取得エラーの回避
                try
                {
                    // Reading ReturnValue inside this try also acts as a probe: if the output
                    // object or its ReturnValue cannot be read, the failure is logged and the
                    // object is skipped without affecting the result.
                    Console.WriteLine("ChangeStartMode returns : " + outParameters["ReturnValue"].ToString());
                }
                catch (Exception)
                {
                    NcUtilLogger.WarningL5(method, "サービスのStartModeの変更WMIのReturnValueが取得できませんでした。");
                    continue;
                }

                // ReturnValue is compared as text, so a numeric 0 prints as "0" and counts as
                // success, while every other code, such as 5 for a missing dependency, leaves the
                // flag as it was.
                if (outParameters["ReturnValue"].ToString() == "0")
                {
                    bRetFlg = true;
                }

            }
            // False when the query matched nothing or when every matched service returned a
            // non-zero code.
            return bRetFlg;
        }

        /// <summary>
        /// サービスの状態を取得します。
        /// </summary>
        /// <returns>サービスの状態：Running(動作中)/Stopped(停止)</returns>
        public static string GetServiceState(string serviceName)
        {
            // No existence check is made here; reading Status for a name the service manager does
            // not know raises InvalidOperationException from ServiceController. The result is the
            // status enum's name, for example Running, Stopped or StopPending.
            MethodBase method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(method, "GetServiceState()クラス 開始");

            // 必須チェック
            if (StringUtil.IsNull(serviceName))
            {
                NcUtilLogger.Error(method, "serviceName is null");
                throw new NcFatalException("Null or blank is specified for the service name.");
            }

            //*************************************** 
            //ServiceControllerクラスのインスタンスを新規に生成 "
            //*************************************** 
            ServiceController serviceController = new ServiceController(serviceName);
            NcUtilLogger.Trace(method, "{0}サービスの状態取得", serviceName);
            // コントローラのステータスの状態を読み込む
            string returnString = serviceController.Status.ToString();
            NcUtilLogger.Trace(method, "GetServiceState()クラス 終了");
            return returnString;
        }

        /// <summary>
        /// サービスの状態を取得します。
        /// </summary>
        /// <returns>サービスの状態：Running(動作中)/Stopped(停止)</returns>
        public static ServiceStatus GetServiceState2(string serviceName)
        {
            // Same lookup as GetServiceState but typed: the controller's numeric status is cast to
            // ServiceStatus, which works only because both enums share the values 1 to 7.
            MethodBase method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(method, "GetServiceState()クラス 開始");

            // 必須チェック
            if (StringUtil.IsNull(serviceName))
            {
                NcUtilLogger.Error(method, "serviceName is null");
                throw new NcFatalException("Null or blank is specified for the service name.");
            }

            //*************************************** 
            //ServiceControllerクラスのインスタンスを新規に生成 "
            //*************************************** 
            ServiceController serviceController = new ServiceController(serviceName);
            NcUtilLogger.Trace(method, "{0}サービスの状態取得", serviceName);
            // コントローラのステータスの状態を読み込む
            return (ServiceStatus)serviceController.Status;
        }

        /// <summary>
        /// 引数に指定されたサービスが登録されているかチェックする（サービスの一覧を作成して、その中に引数に指定されたサービスがあるかをチェックしているだけ）
        /// </summary>
        public static bool IsExistService(string serviceName)
        {
            // Most methods in the class call this before acting on a service; only the two state
            // getters and SetServiceMode do not. A blank name throws here too, even when the
            // caller has already checked it.
            MethodBase method = MethodBase.GetCurrentMethod();
            if (StringUtil.IsNull(serviceName))
            {
                NcUtilLogger.Error(method, "serviceName is null");
                throw new NcFatalException("Null or blank is specified for the service name.");
            }

            // Every installed service is listed and compared by ServiceName ignoring case, which
            // matches how Windows treats service names. Display names are not matched here.
            // Where the platform has no service manager (Mono off Windows), no service is installed.
            ServiceController[] scServices = Environment.OSVersion.Platform == PlatformID.Win32NT ? ServiceController.GetServices() : new ServiceController[0];

            foreach (ServiceController scTemp in scServices)
            {
                //ServiceName属性と引数のサービス名が一致すれば、サービス登録済みと判断する
                if (string.Equals(scTemp.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase))
                {
                    // The search stops at the first match; a miss means every installed service
                    // was listed and compared, so each call costs a full enumeration of installed
                    // services.
                    return true;
                }
            }

            return false;
        }
    }
}
