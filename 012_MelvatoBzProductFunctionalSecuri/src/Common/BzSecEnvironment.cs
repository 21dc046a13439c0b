/*
 * Resolves the security-check working folders under the program data area and builds the
 * configured security-check controller. Each path method asks SecurityCollectManager whether the
 * agent runs offline: if so the base folder is read from the ProgramDataPath value of the HKLM key
 * formed from the product.registry.basekey property plus \OfflineAgent, otherwise
 * NcEnvironment.ProgramDataDirectoryPathName is used. The Pref, Rst and Trace getters create their
 * folder when it is absent, so callers can write into the result at once, while the root getter
 * only builds the path. Nothing is cached, so each call rereads the environment and the registry.
 */
using Melvato.Common;
using System;
using System.Reflection;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    using Util = global::Melvato.Util;

    /// <summary>
    /// BzSec環境を取り扱うモジュールです。
    /// </summary>
    public class BzSecEnvironment
    {
        /// <summary>
        /// Relative subfolders that JoinPathName appends to whichever base folder applies; the Rst
        /// folder lies inside the Pref\Smart folder, and the root getter uses only Pref.
        /// </summary>
        private const string PREF_PATH = @"Pref\Smart";
        private const string RST_PATH = @"Pref\Smart\Rst";
        private const string TRACE_PATH = @"Trace\Smart";
        private const string PREF_ROOT_PATH = "Pref";

        /// <summary>
        /// セキュリティ - Pref Path取得
        /// </summary>
        /// <returns></returns>
        public static string GetPrefPath()
        {
            string prefPath = String.Empty;
            // Offline and online agents keep their data under different base folders, so the
            // choice is made on every call rather than once.
            if (SecurityCollectManager.IsOfflineEnvironment())
            {
                prefPath = Util.FileUtil.JoinPathName(
                        Util.RegistryUtil.GetString(Util.RegistryUtil.Hkey.HKLM,
                                                    string.Format(@"{0}\OfflineAgent", NcProperty.GetProperty("product.registry.basekey")),
                                                    "ProgramDataPath"),
                        PREF_PATH);
            }
            else
            {
                prefPath = Util.FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, PREF_PATH);
            }
            // The folder is created on demand so callers can read or write files here without
            // their own existence check.
            if (!Util.FileUtil.Exists(prefPath))
            {
                Util.FileUtil.CreateDirectory(prefPath);
            }
            return prefPath;
        }

        /// <summary>
        /// セキュリティ - Rst Path取得
        /// </summary>
        /// <returns></returns>
        public static string GetRstPath()
        {
            string rstPath = String.Empty;
            // Uses the same base selection as GetPrefPath, with RST_PATH as the suffix.
            if (SecurityCollectManager.IsOfflineEnvironment())
            {
                rstPath = Util.FileUtil.JoinPathName(
                        Util.RegistryUtil.GetString(Util.RegistryUtil.Hkey.HKLM,
                                                    string.Format(@"{0}\OfflineAgent", NcProperty.GetProperty("product.registry.basekey")),
                                                    "ProgramDataPath"),
                        RST_PATH);
            }
            else
            {
                rstPath = Util.FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, RST_PATH);
            }
            if (!Util.FileUtil.Exists(rstPath))
            {
                Util.FileUtil.CreateDirectory(rstPath);
            }
            return rstPath;
        }

        /// <summary>
        /// セキュリティ - Trace Path取得
        /// </summary>
        /// <returns></returns> 
        public static string GetTracePath()
        {
            string tracePath = String.Empty;
            // Uses the same base selection as GetPrefPath, with TRACE_PATH as the suffix.
            if (SecurityCollectManager.IsOfflineEnvironment())
            {
                tracePath = Util.FileUtil.JoinPathName(
                        Util.RegistryUtil.GetString(Util.RegistryUtil.Hkey.HKLM,
                                                    string.Format(@"{0}\OfflineAgent", NcProperty.GetProperty("product.registry.basekey")),
                                                    "ProgramDataPath"),
                        TRACE_PATH);
            }
            else
            {
                tracePath = Util.FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, TRACE_PATH);
            }
            if (!Util.FileUtil.Exists(tracePath))
            {
                Util.FileUtil.CreateDirectory(tracePath);
            }
            return tracePath;
        }
        /// <summary>
        /// ISecurityCheckControllerを返します。
        /// </summary>
        /// <returns>ISecurityCheckControllerのインスタンス</returns>
        public static ISecurityCheckController GetSecurityCheckController()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();

            NcLogger.Trace(mb, "ISecurityCheckControllerを初期化します。");

            // The controller type comes from policy: the class attribute of
            // /BzProduct/SecurityCheckController names the type, and the element's value names the
            // assembly that holds it.
            string className = NcPolicy.GetAttributeValue("/BzProduct/SecurityCheckController", "class");
            string assemblyName = NcPolicy.GetValue("/BzProduct/SecurityCheckController");

            // A missing class attribute is reported as a fatal bug through BugException; the
            // assembly name is not checked here.
            if (className == null)
            {
                BugException.ThrowFatalBugException(mb, "ISecurityCheckControllerを初期化するための定義に問題があります。");
            }
            // NcManager creates the instance from the assembly and class names; the explicit cast
            // throws InvalidCastException if a non-null object does not implement
            // ISecurityCheckController.
            ISecurityCheckController result = (ISecurityCheckController)NcManager.NewInstance(assemblyName, className);

            // A null instance is only logged as critical and is still returned, so callers must
            // handle null themselves.
            if (result == null)
            {
                NcLogger.Critical(mb, "ISecurityCheckControllerを初期化できません。");
            }
            return result;
        }

        /// <summary>
        /// セキュリティ - pref path取得
        /// </summary>
        /// <returns></returns>
        public static string GetPrefRootPath()
        {
            // Unlike the other getters, this one returns the Pref root without creating it, so the
            // folder may not exist yet.
            string prefPath = String.Empty;
            if (SecurityCollectManager.IsOfflineEnvironment())
            {
                prefPath = Util.FileUtil.JoinPathName(
                        Util.RegistryUtil.GetString(Util.RegistryUtil.Hkey.HKLM,
                                                    string.Format(@"{0}\OfflineAgent", NcProperty.GetProperty("product.registry.basekey")),
                                                    "ProgramDataPath"),
                        PREF_ROOT_PATH);
            }
            else
            {
                prefPath = Util.FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, PREF_ROOT_PATH);
            }
            return prefPath;
        }
    }
}
