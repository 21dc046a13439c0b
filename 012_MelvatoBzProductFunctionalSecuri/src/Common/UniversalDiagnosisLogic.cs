/*
 * Evaluates one policy condition against the local machine and returns a result object for
 * reporting. File conditions (ItemType 1) check that the file exists, then optionally its version
 * and its last write time. Registry conditions (ItemType 2) check a value's data type and then
 * compare its data. Both entry points throw SecurityCollectException when ItemType does not match.
 * Result becomes true only after every configured test passes, and early returns still carry the
 * fields already filled in. On a 64-bit OS the registry check reads the 64-bit view first and then
 * falls back to the 32-bit view.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;

using Microsoft.Win32;

using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Exceptions;
using Melvato.BzProduct.Functional.SecurityCheck.Xml;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    //===========================================================================
    /// <summary>
    /// 汎用診断処理クラスです。
    /// </summary>
    public class UniversalDiagnosisLogic
    {
        #region 定数

        /// <summary>
        /// 環境変数（%APPDATA%）
        /// </summary>
        private const string VAR_APPDATA = @"%APPDATA%";

        /// <summary>
        /// 環境変数（%USERPROFILE%）
        /// </summary>
        private const string VAR_USERPROFILE = @"%USERPROFILE%";

        /// <summary>
        /// HKEY_CLASSES_ROOTキー
        /// </summary>
        private const string HKEY_CLASSES_ROOT = "HKEY_CLASSES_ROOT";

        /// <summary>
        /// HKEY_CURRENT_CONFIGキー
        /// </summary>
        private const string HKEY_CURRENT_CONFIG = "HKEY_CURRENT_CONFIG";

        /// <summary>
        /// HKEY_LOCAL_MACHINEキー
        /// </summary>
        private const string HKEY_LOCAL_MACHINE = "HKEY_LOCAL_MACHINE";

        /// <summary>
        /// レジストリDWORD値
        /// </summary>
        private const string REG_DWORD = "REG_DWORD";

        /// <summary>
        /// レジストリSZ値
        /// </summary>
        private const string REG_SZ = "REG_SZ";

        #endregion

        #region ファイル判定メソッド

        /// <summary>
        /// ファイルチェックを行う
        /// </summary>
        /// <param name="condition">検知条件</param>
        /// <param name="timezone">タイムゾーン情報</param>
        /// <returns>ファイルチェック結果</returns>
        public static UniversalDiagnosisFileResult CheckFileInfo(BzMPDicUniversalDiagnosisCondition condition, string timezone)
        {
            // Passes a null collector, so %APPDATA% and %USERPROFILE% are expanded from the
            // current process's own environment.
            return CheckFileInfo(condition, timezone, null);
        }

        /// <summary>
        /// バージョン文字列から空白を除去する
        /// </summary>
        /// <param name="version">バージョン文字列</param>
        private static string TrimSpaceFromVersion(string version)
        {
            // Only ASCII spaces are removed, so a policy value of "1. 2. 3" becomes "1.2.3", which
            // Version can parse; tabs or other whitespace stay and make parsing fail.
            return version.Replace(" ", "");
        }

        /// <summary>
        /// FileVersionInfoからFileVersionプロパティを返す
        /// </summary>
        /// <param name="versionInfo">FileVersionInfo</param>
        private static Version GetFileVersion(FileVersionInfo versionInfo)
        {
            // A file with no version string yields null, which the caller treats as a failed
            // check. The Version is built from the numeric part fields rather than parsed from the
            // string, so a string such as "1, 2, 3, 4" still gives 1.2.3.4.
            if (versionInfo.FileVersion != null)
            {
                return new Version(versionInfo.FileMajorPart, versionInfo.FileMinorPart, versionInfo.FileBuildPart, versionInfo.FilePrivatePart);
            }

            return null;
        }

        /// <summary>
        /// ファイルチェックを行う
        /// </summary>
        /// <param name="condition">検知条件</param>
        /// <param name="timezone">タイムゾーン情報</param>
        /// <param name="remoteSecurityCollector">SecurityCollector</param>
        /// <returns>ファイルチェック結果</returns>
        public static UniversalDiagnosisFileResult CheckFileInfo(BzMPDicUniversalDiagnosisCondition condition, string timezone, IRemoteSecurityCollector remoteSecurityCollector)
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();

            // Any other ItemType throws instead of returning a failed result, so callers must
            // route registry conditions to CheckRegistryInfo.
            if (condition.ItemType != 1)
            {
                throw new SecurityCollectException("種別がファイル以外");
            }

            var result = new UniversalDiagnosisFileResult();
            var fileName = condition.FileName;
            // Expansion happens only when one of these two variables appears; other variables such
            // as %ProgramFiles% stay literal in the path. With a collector, expansion is delegated
            // to it and only the first element of the returned array is used.
            if (fileName.Contains(VAR_APPDATA) || fileName.Contains(VAR_USERPROFILE))
            {
                if (remoteSecurityCollector != null)
                {
                    string[] arr = new string[] { fileName };
                    fileName = remoteSecurityCollector.ExpandEnvironmentVariables(arr)[0];
                    NcLogger.Trace(mb, "展開後のファイルパス：{0}", fileName);
                }
                else
                {
                    fileName = Environment.ExpandEnvironmentVariables(fileName);
                }
            }

            // A missing file returns at once with FileExists and Result both false, and no version
            // or date is collected.
            if (FileUtil.ExistFile(fileName))
            {
                result.FileExists = true;
            }
            else
            {
                NcLogger.Information(mb, "ファイル({0})が存在しない", fileName);
                return result;
            }

            // An empty policy version skips the version test entirely.
            if (!string.IsNullOrEmpty(condition.FileVersion))
            {
                var versionInfo = FileVersionInfo.GetVersionInfo(fileName);
                if (versionInfo == null)
                {
                    NcLogger.Warning(mb, "ファイル({0})のFileVersionInfoが取得できなかった", fileName);
                    return result;
                }

                var fileVersion = GetFileVersion(versionInfo);
                if (fileVersion == null)
                {
                    NcLogger.Information(mb, "ファイル({0})のバージョンが取得できなかった", fileName);
                    return result;
                }

                NcLogger.Information(mb, "収集したファイル({0})のバージョン: {1} / {2}", fileName, fileVersion, versionInfo.FileVersion);
                // The raw version string is stored before any comparison, so it is reported even
                // when the policy version cannot be parsed or the check fails.
                result.FileVersion = versionInfo.FileVersion;

                Version conditionVersion = null;
                try
                {
                    // Any parse failure, for example "10.0a" or a single number like "10", falls
                    // into the catch block and switches to string comparison.
                    conditionVersion = new Version(TrimSpaceFromVersion(condition.FileVersion));
                }
                catch (Exception e)
                {
                    NcLogger.Information(mb, "ポリシーのファイルバージョン（{0}）はバージョン形式でない（{1}）ため、文字列で比較", condition.FileVersion, e.Message);
                    // The fallback compares the raw strings, including any spaces, with
                    // culture-sensitive ordering rather than numeric order: a file version "9.0"
                    // ranks above a policy value "10.0", so that file passes.
                    if (versionInfo.FileVersion.CompareTo(condition.FileVersion) < 0)
                    {
                        return result;
                    }
                }

                if (conditionVersion != null)
                {
                    // When the policy version is parsed, the reported version is replaced by the
                    // normalised numeric form built in GetFileVersion.
                    result.FileVersion = fileVersion.ToString();
                    if (fileVersion.CompareTo(conditionVersion) < 0)
                    {
                        return result;
                    }
                }
            }

            // The date test runs only when date, time and timezone are all present; if any is
            // empty, the file's age is never checked.
            if (!string.IsNullOrEmpty(condition.LastDate) && !string.IsNullOrEmpty(condition.LastTime) && !string.IsNullOrEmpty(timezone))
            {
                // The pieces are joined as yyyyMMdd, HHmmss and an hour offset such as "+9" for
                // the z specifier. A malformed value throws FormatException out of this method.
                var conditionLastUpdate = DateTime.ParseExact(condition.LastDate + condition.LastTime + timezone, "yyyyMMddHHmmssz", CultureInfo.InvariantCulture);
                var fileInfo = new FileInfo(fileName);

                result.FileLastUpdate = fileInfo.LastWriteTime;

                NcLogger.Information(mb, "ファイル({0})の最終更新日時(UTC):{1} ポリシーの最終更新日時(UTC):{2}", fileName, fileInfo.LastWriteTimeUtc, conditionLastUpdate.ToUniversalTime());
                // Both sides are compared in UTC, so the machine's own time zone does not matter.
                // A file written exactly at the policy time passes, because only an earlier time
                // fails.
                if (fileInfo.LastWriteTimeUtc.CompareTo(conditionLastUpdate.ToUniversalTime()) < 0)
                {
                    return result;
                }
            }

            // Reaching this point means the file exists and each configured test passed; with no
            // version and no date configured, existence alone is enough.
            result.Result = true;
            return result;
        }

        #endregion

        #region レジストリ判定メソッド

        /// <summary>
        /// レジストリチェックを行う
        /// </summary>
        /// <param name="condition">検知条件</param>
        /// <returns>レジストリチェック結果</returns>
        public static UniversalDiagnosisRegistryResult CheckRegistryInfo(BzMPDicUniversalDiagnosisCondition condition)
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();

            // ItemType 2 marks a registry condition; file conditions throw here.
            if (condition.ItemType != 2)
            {
                throw new SecurityCollectException("種別がレジストリ以外");
            }

            var result = new UniversalDiagnosisRegistryResult();

            if (OsInformation.Is64BitOS())
            {
                // An unsupported RegType throws before any registry read, so every later branch
                // sees only REG_SZ or REG_DWORD.
                var kind64 = GetKind64(condition.RegType);

                var kind64Value = Registry64Util.GetRegistryValueKind(GetHkey64(condition.RegKey), condition.RegSubKey, condition.RegValueName);
                // An absent value or a type mismatch in the 64-bit view is only logged; control
                // then falls through to the 32-bit check.
                if (kind64Value.Equals(Registry64Util.ValueKind.None))
                {
                    NcLogger.Information(mb, "64bitレジストリは存在しない");
                }
                else if (!kind64Value.Equals(kind64))
                {
                    NcLogger.Information(mb, "64bitレジストリのデータ型が一致しない。データ型：{0}", kind64Value.ToString());
                }
                else
                {
                    result.RegExists = true;

                    // Because GetKind64 has already rejected every other type, the else branch
                    // here always handles REG_SZ.
                    if (condition.RegType == REG_DWORD)
                    {
                        var value64 = Registry64Util.GetDword(GetHkey64(condition.RegKey), condition.RegSubKey, condition.RegValueName);

                        result.RegValue64 = value64.ToString();

                        NcLogger.Information(mb, "64bitレジストリ値：{0}", value64);
                        // A failed comparison does not return; RegExists and RegValue64 stay set,
                        // and the 32-bit view is tried next, so the result can carry values from
                        // both views.
                        if (CompareRegistryDword(condition, value64))
                        {
                            result.Result = true;
                            return result;
                        }
                    }
                    else
                    {
                        var value64 = Registry64Util.GetString(GetHkey64(condition.RegKey), condition.RegSubKey, condition.RegValueName);

                        result.RegValue64 = value64;

                        NcLogger.Information(mb, "64bitレジストリ値：{0}", value64);
                        if (CompareRegistryString(condition, value64))
                        {
                            result.Result = true;
                            return result;
                        }
                    }
                }

                // For HKEY_CURRENT_CONFIG on a 64-bit OS, a failed or missing 64-bit check ends
                // here without consulting the 32-bit view.
                if (condition.RegKey == HKEY_CURRENT_CONFIG)
                {
                    return result;
                }
            }

            // This is the only registry check on a 32-bit OS and the fallback on a 64-bit OS. An
            // absent value or a type mismatch here ends the check with Result false.
            var kind = GetKind(condition.RegType);

            var kindValue = RegistryUtil.GetRegistryValueKind(GetHkey(condition.RegKey), condition.RegSubKey, condition.RegValueName);
            if (kindValue.Equals(RegistryUtil.ValueKind.None))
            {
                NcLogger.Information(mb, "32bitレジストリは存在しない");
                return result;
            }
            else if (!kindValue.Equals(kind))
            {
                NcLogger.Information(mb, "32bitレジストリのデータ型が一致しない。データ型：{0}", kindValue.ToString());
                return result;
            }

            // RegExists is set again here, so it is true if either view holds a value of the right
            // type.
            result.RegExists = true;

            if (condition.RegType == REG_DWORD)
            {
                var value32 = RegistryUtil.GetDword(GetHkey(condition.RegKey), condition.RegSubKey, condition.RegValueName);

                result.RegValue32 = value32.ToString();

                NcLogger.Information(mb, "32bitレジストリ値：{0}", value32);
                if (CompareRegistryDword(condition, value32))
                {
                    result.Result = true;
                    return result;
                }
            }
            else
            {
                var value32 = RegistryUtil.GetString(GetHkey(condition.RegKey), condition.RegSubKey, condition.RegValueName);

                result.RegValue32 = value32;

                NcLogger.Information(mb, "32bitレジストリ値：{0}", value32);
                if (CompareRegistryString(condition, value32))
                {
                    result.Result = true;
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// レジストリチェック（文字列型）を行う
        /// </summary>
        /// <param name="condition">検知条件</param>
        /// <param name="value">判定対象のレジストリ値</param>
        /// <returns>結果</returns>
        public static bool CompareRegistryString(BzMPDicUniversalDiagnosisCondition condition, string value)
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();

            // With no policy data, a value of the right type passes whatever the RegJudge is, and
            // the judge code is not validated in this case.
            if (string.IsNullOrEmpty(condition.RegData))
            {
                return true;
            }

            // If the policy data parses as a Version (two to four numeric parts), both sides are
            // compared as versions. For example, a value of "2.9" against a policy of "2.10" with
            // judge 2 gives false, because 9 < 10.
            var conditionVersion = ConvertToVersion(condition.RegData);
            if (conditionVersion != null)
            {
                var recordVersion = ConvertToVersion(value);
                if (recordVersion == null)
                {
                    NcLogger.Information(mb, "ポリシーはバージョン形式文字列であるが、レジストリ値はバージョン形式文字列でない");
                    return false;
                }

                // Judge codes apply registry value against policy: 1 equal, 2 greater, 3 greater
                // or equal, 4 less, 5 less or equal. Any other code throws.
                switch (condition.RegJudge)
                {
                    case 1:
                        // Version equality compares every part, so "1.2" and "1.2.0" are not equal
                        // because the missing build part counts as -1.
                        return (recordVersion == conditionVersion);
                    case 2:
                        return (recordVersion.CompareTo(conditionVersion) > 0);
                    case 3:
                        return (recordVersion.CompareTo(conditionVersion) >= 0);
                    case 4:
                        return (recordVersion.CompareTo(conditionVersion) < 0);
                    case 5:
                        return (recordVersion.CompareTo(conditionVersion) <= 0);
                    default:
                        throw new SecurityCollectException(String.Format("ポリシーのレジストリ条件が不正：{0}", condition.RegJudge));
                }
            }
            else
            {
                // A null value is compared as an empty string, which ranks below any non-empty
                // policy data.
                var recordValue = value ?? String.Empty;

                switch (condition.RegJudge)
                {
                    case 1:
                        return (recordValue == condition.RegData);
                    case 2:
                        // String ordering is culture-sensitive and not numeric, so "10" ranks
                        // below "9". Numbers stored as REG_SZ should therefore be written as
                        // versions with at least two parts to get numeric comparison.
                        return (recordValue.CompareTo(condition.RegData) > 0);
                    case 3:
                        return (recordValue.CompareTo(condition.RegData) >= 0);
                    case 4:
                        return (recordValue.CompareTo(condition.RegData) < 0);
                    case 5:
                        return (recordValue.CompareTo(condition.RegData) <= 0);
                    default:
                        throw new SecurityCollectException(String.Format("ポリシーのレジストリ条件が不正：{0}", condition.RegJudge));
                }
            }
        }

        /// <summary>
        /// レジストリチェック（DWORD型）を行う
        /// </summary>
        /// <param name="condition">検知条件</param>
        /// <param name="value">判定対象のレジストリ値</param>
        /// <returns>結果</returns>
        public static bool CompareRegistryDword(BzMPDicUniversalDiagnosisCondition condition, uint value)
        {
            if (string.IsNullOrEmpty(condition.RegData))
            {
                return true;
            }

            // The policy data must be a non-negative decimal integer within uint range; anything
            // else throws FormatException or OverflowException out of the method.
            var conditionValue = uint.Parse(condition.RegData);

            // This uses the same judge codes as the string form. For example, a value of 0 with
            // policy "1" and judge 3 evaluates 0 >= 1, which is false.
            switch (condition.RegJudge)
            {
                case 1:
                    return (value == conditionValue);
                case 2:
                    return (value > conditionValue);
                case 3:
                    return (value >= conditionValue);
                case 4:
                    return (value < conditionValue);
                case 5:
                    return (value <= conditionValue);
                default:
                    throw new SecurityCollectException(String.Format("ポリシーのレジストリ条件が不正：{0}", condition.RegJudge));
            }
        }

        /// <summary>
        /// ハイブキーを取得
        /// </summary>
        private static RegistryUtil.Hkey GetHkey(string key)
        {
            // Only these three hive names are accepted, matched exactly and case-sensitively;
            // HKEY_CURRENT_USER and any other spelling throw.
            switch (key)
            {
                case HKEY_CLASSES_ROOT:
                    return RegistryUtil.Hkey.HKCR;
                case HKEY_CURRENT_CONFIG:
                    return RegistryUtil.Hkey.HKCC;
                case HKEY_LOCAL_MACHINE:
                    return RegistryUtil.Hkey.HKLM;
                default:
                    throw new SecurityCollectException(String.Format("ポリシーのレジストリキーが不正：{0}", key));
            }
        }

        /// <summary>
        /// ハイブキーを取得(64bit)
        /// </summary>
        private static RegistryKey GetHkey64(string key)
        {
            // This mirrors GetHkey but returns .NET root keys for Registry64Util; the two switches
            // must list the same hives.
            switch (key)
            {
                case HKEY_CLASSES_ROOT:
                    return Registry.ClassesRoot;
                case HKEY_CURRENT_CONFIG:
                    return Registry.CurrentConfig;
                case HKEY_LOCAL_MACHINE:
                    return Registry.LocalMachine;
                default:
                    throw new SecurityCollectException(String.Format("ポリシーのレジストリキーが不正：{0}", key));
            }
        }

        /// <summary>
        /// データ型を取得
        /// </summary>
        private static RegistryUtil.ValueKind GetKind(string regType)
        {
            // Only REG_SZ and REG_DWORD are supported; any other type name, such as REG_EXPAND_SZ,
            // throws.
            switch (regType)
            {
                case REG_SZ:
                    return RegistryUtil.ValueKind.REG_SZ;
                case REG_DWORD:
                    return RegistryUtil.ValueKind.REG_DWORD;
                default:
                    throw new SecurityCollectException(String.Format("ポリシーのレジストリデータ型が不正：{0}", regType));
            }
        }

        /// <summary>
        /// データ型を取得(64bit)
        /// </summary>
        private static Registry64Util.ValueKind GetKind64(string regType)
        {
            switch (regType)
            {
                case REG_SZ:
                    return Registry64Util.ValueKind.REG_SZ;
                case REG_DWORD:
                    return Registry64Util.ValueKind.REG_DWORD;
                default:
                    throw new SecurityCollectException(String.Format("ポリシーのレジストリデータ型が不正：{0}", regType));
            }
        }

        /// <summary>
        /// バージョン型へ変換
        /// </summary>
        private static Version ConvertToVersion(string value)
        {
            // Any parse failure, including a null or single-part value, returns null instead of
            // throwing, and that null is what selects string comparison in CompareRegistryString.
            try
            {
                return new Version(value);
            }
            catch
            {
                return null;
            }
        }

        #endregion
    }
}
