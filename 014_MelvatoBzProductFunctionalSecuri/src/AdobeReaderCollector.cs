/*
 * Detects an installed Adobe Reader from the Windows registry and stores its version in the
 * inventory XML. CollectVersion tries four detectors in a fixed order and stops at the first one
 * that returns a version: releases 6 to 9 through per-release Installer keys, the X line,
 * DC/2017/2020 uninstall entries, and the 64-bit entries on a 64-bit OS. Each detector first
 * confirms that the Reader executable exists by matching the App Paths entry against the install
 * folder. It then decodes the version from a DWORD or a DisplayVersion string. Errors on one
 * registry entry are logged and that entry is skipped; any exception that reaches CollectVersion
 * marks the whole result as failed.
 */
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Melvato.Util;
using System;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Melvato.BzProduct.Functional.SecurityCheck.InstalledApp
{
    /// <summary>
    /// AdobeReaderバージョン情報取得クラス
    /// </summary>
    class AdobeReaderCollector
    {
        /// <summary>レジストリキー：バージョン情報</summary>
        const string REG_KEY_INSTALL = @"SOFTWARE\Adobe\Acrobat Reader\{0}.0\Installer";
        /// <summary>レジストリキー：インストール情報</summary>
        const string REG_KEY_UNINSTALL = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        /// <summary>レジストリ内のインストールの日時を格納しているエントリ名</summary>
        const string REG_ENTRY_INSTALL_DATE = @"InstallDate";
        /// <summary>レジストリ内のインストールの名称を格納しているエントリ名</summary>
        const string REG_ENTRY_DISPLAY_NAME = @"DisplayName";
        /// <summary>レジストリ：インストール情報のエントリ名VersionMin</summary>
        const string REG_ENTRY_VERSION_MIN = @"VersionMin";
        /// <summary>レジストリ：インストール情報のエントリ名VersionMax</summary>
        const string REG_ENTRY_VERSION_MAX = @"VersionMax";
        /// <summary>レジストリ内のバージョン情報を格納しているエントリ名</summary>
        const string REG_ENTRY_VERSION = @"Version";
        /// <summary>レジストリ内のバージョン情報(表示用)を格納しているエントリ名</summary>
        const string REG_ENTRY_DISPLAY_VERSION = @"DisplayVersion";
        /// <summary>レジストリキー：DC(32bit)バージョン情報</summary>
        const string REG_KEY_DC_INSTALL = @"SOFTWARE\Adobe\Adobe Acrobat\DC\Installer";
        /// <summary>レジストリキー：DC(64bit)バージョン情報を含むレジストリキー名</summary>
        const string REG_ENTRY_SCA_PACKAGE_LEVEL = @"SCAPackageLevel";
        /// <summary>レジストリ：インストール情報のエントリ名InstallLocation</summary>
        const string REG_ENTRY_INSTALL_LOCATION = @"InstallLocation";
        /// <summary>レジストリ：Adobe Acrobat 9 のパスを含んでいるエントリ名</summary>
        const string REG_ENTRY_INSTALL_PATH = @"Path";

        /// <summary>レジストリキー：Adobe ReaderのPath</summary>
        const string REG_KEY_ADOBE_READER_EXE_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\AcroRd32.exe";

        /// <summary>レジストリキー：Adobe Reader64のPath</summary>
        const string REG_KEY_ADOBE_READER64_EXE_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Acrobat.exe";

        /// <summary>
        /// バージョン情報の収集
        /// </summary>
        /// <param name="xml">XMLインベントリ情報</param>
        public void CollectVersion(InventryXml xml)
        {
            // Captured once so that every log call below is tagged with this method.
            MethodBase method = MethodInfo.GetCurrentMethod();

            // When the policy item is disabled, the method returns before any result object
            // exists, so xml.Software.AdobeReader is left as it was.
            if (!BzManagePolicy.IsValid("SE_SW_ADR_AdobeReader"))
            {
                NcLogger.Information(method, "SW_ADR_AdobeReaderは無効");
                return;
            }

            // The result is attached to the XML before detection starts, so the XML still carries
            // it, with Result false, if an exception escapes below.
            AdobeReaderResult result = new AdobeReaderResult();
            xml.Software.AdobeReader = result;
            try
            {
                // Adobe Reader 9以下をチェックしてreturn
                ProductVersion reader9 = this.GetLessVersion9();
                // A null return means no release 6 to 9 passed both the registry check and the
                // executable check, so the newer lines are tried next.
                if (reader9 != null)
                {
                    NcLogger.Trace(method, "Version9以下がインストールされています");
                    result.Version = reader9;
                    result.Installed = true;
                }
                else
                {
                    // Adobe Reader Xをチェック、return
                    ProductVersion adobeReaderX = this.GetVersionX();
                    // Adobe Reader X 又は XI
                    if (adobeReaderX != null)
                    {
                        NcLogger.Trace(method, "Version X がインストールされています");
                        result.Version = adobeReaderX;
                        result.Installed = true;
                    }
                    else
                    {
                        // GetVersionDC sets this through ref from the DisplayName pattern that
                        // matched, so it is read only when a version was actually returned.
                        bool IsDC = false;
                        // Adobe Reader DCをチェック、return
                        ProductVersion readerDC = this.GetVersionDC(ref IsDC);
                        if (readerDC != null)
                        {
                            NcLogger.Trace(method, "Version DC がインストールされています");
                            result.Version = readerDC;
                            result.Installed = true;
                            result.IsDC = IsDC;
                        }
                        else if (readerDC == null && OsInformation.Is64BitOS())
                        {
                            // The 64-bit search runs only when the DC search found nothing and the
                            // OS is 64-bit, so a 32-bit DC hit always takes precedence.
                            bool IsDC64 = false;
                            ProductVersion reader64DC = this.GetVersion64BitDC(ref IsDC64);
                            if (reader64DC != null)
                            {
                                NcLogger.Trace(method, "Version DC(64Bit) がインストールされています");
                                result.Version = reader64DC;
                                result.Installed = true;
                                result.IsDC64 = IsDC64;
                            }
                        }
                    }
                }
                // Result is true even when nothing was found; in that case Installed and Version
                // keep their defaults.
                result.Result = true;
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                result.Result = false;
                // Message ID reported to the caller when detection throws.
                result.MessageId = result.MessageId = "SEC-1005";
            }
        }

        /// <summary>Version9以下インストールの情報収集</summary>
        /// <returns>取得したバージョン情報</returns>
        private ProductVersion GetLessVersion9()
        {
            // Probes minor numbers 6 through 9 in ascending order and returns the first one that
            // qualifies, so if 7.0 and 9.0 keys both exist, 7.0 is reported.
            MethodBase method = MethodInfo.GetCurrentMethod();
            // 調査対象のマイナーバージョンを決めて、インストールされているかを調査
            for (int verMinor = 6; verMinor <= 9; verMinor++)
            {
                // For example, verMinor 7 yields SOFTWARE\Adobe\Acrobat Reader\7.0\Installer; the
                // key counts as installed only when it has an InstallDate entry.
                string regKey = string.Format(REG_KEY_INSTALL, verMinor);
                if (Util.RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.LocalMachine, regKey, REG_ENTRY_INSTALL_DATE))
                {
                    try
                    {
                        // Reader実行ファイルが存在するかどうかを確認します。存在しない場合は取得対象からスキップ。
                        if (!this.IsExecutableFileAdobeReader9(regKey))
                        {
                            NcLogger.Information(method, "Adobe Reader 9以下の実行ファイルが存在しないため、スキップします。");
                            // A key without a working executable does not end the search; the next
                            // minor number is still tried.
                            continue;
                        }

                        // 取得バージョンの情報を格納する
                        ProductVersion v = new ProductVersion();
                        // 調査対象のバージョン情報を取得
                        // インストールされているのバージョン9以下製品ならばバージョン情報が正しく取れない？のでマイナーバージョンから情報を作成して返す
                        if (verMinor < 9)
                        {
                            NcLogger.Trace(method, "Version８以下が見つかりました");
                            // For 6 to 8, the version is built from the loop counter alone, e.g. 8
                            // gives 8.0.0.
                            v.major = verMinor;
                            v.minor = 0;
                            v.build = 0;
                        }
                        else
                        {
                            // Reader9の場合はVersionMax→最大バージョン、上位16bit：メジャー下位16bit：マイナー
                            // Reader9の場合はVersionMin→最小バージョン、上位16bit：ビルドバージョン情報
                            uint versionMax = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, regKey, REG_ENTRY_VERSION_MAX);
                            uint versionMin = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, regKey, REG_ENTRY_VERSION_MIN);
                            NcLogger.Trace(method, "versionMax：{0}, versionMin：{1}", versionMax, versionMin);
                            // majorバージョンを求める
                            uint tmp = versionMax / 65536; // 最高位16bitを下位16bitに
                            // tmp is the high 16 bits of VersionMax. For example, VersionMax
                            // 0x00090003 gives major 9 and minor 0x00090003 − 9×65536 = 3, and
                            // VersionMin 0x00040000 gives build 4.
                            v.major = (int)tmp;
                            long minor = (versionMax - (tmp * 65536)); // versionMax - majorバージョン*65536
                            v.minor = (int)minor;
                            v.build = (int)(versionMin / 65536); // 最高位16bitを下位16bitに
                        }
                        return v;
                    }
                    catch (Exception e)
                    {
                        // 例外が発生したカラ、スキップ
                        NcLogger.Warning(method, "収集処理中にエラーになったので、このバージョンの収集はスキップ。エラー=[{0}]", e.Message);
                        // A registry or parse failure for one minor number skips only that number.
                        continue;
                    }
                }
            }
            // Null tells CollectVersion to try the X line.
            return null;
        }

        /// <summary>
        /// Substrings that disqualify a DisplayName in the X scan. The match is case-sensitive,
        /// which is why both spellings of font pack appear. Any name containing Acrobat is rejected
        /// here.
        /// </summary>
        private static string[] EXCEPT_KEYWORD = new string[] { "Spelling", "Acrobat", "Content Package", "Accessibility", "Multimedia", "Update", "Elements", "Reader Package", "Font Pack", "font pack" };

        /// <summary>AdobeXフォルダ下のインストールの情報収集</summary>
        /// <returns>取得したバージョン情報</returns>
        private ProductVersion GetVersionX()
        {
            // Walks the 32-bit-style uninstall subkeys in enumeration order and returns the first
            // entry that passes the name, location and executable checks.
            MethodBase method = MethodInfo.GetCurrentMethod();
            // 除外リストを作成＆インストールされているか調査

            // Adobe Reader Xをチェック
            Regex r = new Regex(@"^Adobe.*Reader X");

            // インストールされているかを調査
            string[] regSubedKeys = RegistryUtil.GetSubKeyNames(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL);
            foreach (string regSubedKey in regSubedKeys)
            {
                if (Util.RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_DISPLAY_NAME))
                {
                    try
                    {
                        string name = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_DISPLAY_NAME);

                        // The pattern is anchored only at the start, so both "Adobe Reader X" and
                        // "Adobe Reader XI ..." match. Add-ons are then removed by the keyword
                        // list.
                        if (!r.IsMatch(name) || this.ContainsExceptKeyword(name))
                        {
                            continue;
                        }

                        // Entries without InstallLocation cannot be tied to an executable, so they
                        // are skipped.
                        if (!RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_INSTALL_LOCATION))
                        {
                            continue;
                        }
                        string locationPath = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_INSTALL_LOCATION);
                        // Reader実行ファイルが存在するかどうかを確認します。存在しない場合は取得対象からスキップ。
                        if (!this.IsExecutableFileAdobeReader(locationPath))
                        {
                            // The DisplayName matched but App Paths does not point to an existing
                            // AcroRd32.exe under this location, so the entry is skipped.
                            NcLogger.Information(method, "Adobe Reader Xの実行ファイルが存在しないため、スキップします。");
                            continue;
                        }

                        NcLogger.Trace(method, "Adobe ReaderのDisplayName：{0}", name);

                        // 取得バージョンの情報を格納する
                        // Xの場合は上位1バイトにメジャーバージョン情報、次の1バイトにマイナーバージョン情報、下位2バイトにビルドバージョン情報
                        ulong version = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_VERSION);
                        NcLogger.Trace(method, "Adobe ReaderのVersion：{0}", version);

                        // The DWORD is split into byte 3, byte 2 and the low word. For example,
                        // 0x0A010010 gives major 0x0A = 10, minor 0x01 = 1 and build 0x0010 = 16.
                        ulong major = version / 16777216; //上位1バイトを求める
                        ulong minor = (version & 0x00FF0000) / 65536; // 中位1バイトを求める
                        ulong build = (version & 0x0000FFFF); // 下位2バイトを求める

                        ProductVersion v = new ProductVersion
                        {
                            major = (int)major,
                            minor = (int)minor,
                            build = (int)build
                        };
                        return v;
                    }
                    catch (Exception e)
                    {
                        // 例外が発生したカラ、スキップ
                        NcLogger.Warning(method, "収集処理中にエラーになったので、スキップ。エラー=[{0}]", e.Message);
                        // An exception on this subkey moves on to the next uninstall entry.
                        continue;
                    }
                }
            }
            // Null tells CollectVersion to try the DC line.
            return null;
        }

        /// <summary>DC製品フォルダ下のインストールの情報収集</summary>
        /// <returns>取得したバージョン情報</returns>
        private ProductVersion GetVersionDC(ref bool IsDC)
        {
            // Same scan as the X line, but matched against the newer names and parsed from the
            // DisplayVersion string.
            MethodBase method = MethodInfo.GetCurrentMethod();
            // Adobe Reader DCをチェック
            Regex rDC = new Regex(@"^Adobe Acrobat Reader DC");
            // Adobe Reader 2017をチェック
            Regex r2017 = new Regex(@"^Adobe Acrobat Reader 2017");
            // Adobe Reader 2020をチェック
            Regex r2020 = new Regex(@"^Adobe Acrobat Reader 2020.*");
            // Adobe Reader をチェック(世代不明品の可能性)
            Regex r = new Regex(@"^Adobe Acrobat Reader");

            // インストールされているかを調査
            string[] regSubedKeys = RegistryUtil.GetSubKeyNames(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL);
            foreach (string regSubedKey in regSubedKeys)
            {
                if (Util.RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_DISPLAY_NAME))
                {
                    try
                    {
                        // The condition short-circuits. A DC name sets IsDC true. A 2017 or 2020
                        // name leaves IsDC false. Only when neither matches is IsDC set from the
                        // generic "Adobe Acrobat Reader" prefix. IsDC is overwritten for every
                        // entry examined.
                        string name = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_DISPLAY_NAME);
                        // 各ライン製品を先にチェック
                        // なければその他が優先
                        if (!(IsDC = rDC.IsMatch(name)) && !r2017.IsMatch(name) && !r2020.IsMatch(name) && !(IsDC = r.IsMatch(name)))
                        {
                            continue;
                        }

                        // Entries without InstallLocation are skipped, as in the X scan.
                        if (!RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_INSTALL_LOCATION))
                        {
                            continue;
                        }
                        string locationPath = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_INSTALL_LOCATION);
                        // Reader実行ファイルが存在するかどうかを確認します。存在しない場合は取得対象からスキップ。
                        if (!this.IsExecutableFileAdobeReader(locationPath))
                        {
                            // The name matched, but no AcroRd32.exe registered in App Paths sits
                            // under this location.
                            NcLogger.Information(method, "Adobe Reader DCの実行ファイルが存在しないため、スキップします。");
                            continue;
                        }

                        NcLogger.Trace(method, "Adobe Reader DCのDisplayName：{0}", name);
                        // 取得バージョンの情報を格納する
                        // DCの場合はバージョン情報が3つ：メジャー.マイナー.ビルド
                        string version = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_DISPLAY_VERSION);
                        NcLogger.Trace(method, "Adobe Reader DCのVersion：{0}", version);
                        // System.Version needs two to four numeric parts. For example,
                        // "21.1.20145" gives 21.1.20145, while a two-part string gives Build −1.
                        // Non-numeric text throws and is caught below.
                        Version v = new Version(version);
                        ProductVersion info = new ProductVersion
                        {
                            major = v.Major,
                            minor = v.Minor,
                            build = v.Build
                        };
                        return info;
                    }
                    catch (Exception e)
                    {
                        // 例外が発生したカラ、スキップ
                        NcLogger.Warning(method, "収集処理中にエラーになったので、スキップ。エラー=[{0}]", e.Message);
                        // A bad DisplayVersion skips only this entry.
                        continue;
                    }
                }
            }
            // Null with a 64-bit OS leads CollectVersion to the 64-bit search.
            return null;
        }
        /// <summary>DC(64Bit)フォルダ下のインストールの情報収集</summary>
        /// <returns>取得したバージョン情報</returns>
        private ProductVersion GetVersion64BitDC(ref bool Is64BitDC)
        {
            // Reads through Registry64Util rather than RegistryUtil, and accepts only DisplayNames
            // that start with "Adobe Acrobat" and contain "(64-bit)".
            MethodBase method = MethodInfo.GetCurrentMethod();

            // Adobe Reader DC(64bit)をチェック
            Regex r = new Regex(@"^Adobe Acrobat.*\(64-bit\)");

            // インストールされているかを調査
            string[] regSubedKeys = Registry64Util.GetSubKeyNames(Microsoft.Win32.Registry.LocalMachine, REG_KEY_UNINSTALL);
            foreach (string regSubedKey in regSubedKeys)
            {
                // A DisplayName whose value kind comes back as Unknown is treated as absent.
                if (!Registry64Util.GetRegistryValueKind(Microsoft.Win32.Registry.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_DISPLAY_NAME).Equals(RegistryUtil.ValueKind.Unknown))
                {
                    try
                    {
                        string name = Registry64Util.GetString(Microsoft.Win32.Registry.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_DISPLAY_NAME);
                        // Set for each entry, so the flag returned alongside a version reflects
                        // the entry that produced it.
                        if (!(Is64BitDC = r.IsMatch(name)))
                        {
                            continue;
                        }

                        // The SCAPackageLevel check reads a fixed machine-wide key, not the
                        // current subkey. The break therefore ends the whole scan and the method
                        // returns null.
                        if (!Registry64Util.Exists(Microsoft.Win32.Registry.LocalMachine, REG_KEY_DC_INSTALL, REG_ENTRY_SCA_PACKAGE_LEVEL))
                        {
                            NcLogger.Trace(method, @"エントリ：SCAPackageLevelが存在しないため、64bit版Readerは未インストールと判断します。");
                            break;
                        }
                        // Only the value 1 is accepted; any other value also ends the scan.
                        if (1 != Registry64Util.GetDword(Microsoft.Win32.Registry.LocalMachine, REG_KEY_DC_INSTALL, REG_ENTRY_SCA_PACKAGE_LEVEL))
                        {
                            NcLogger.Trace(method, @"エントリ：SCAPackageLevelの値が1ではないため64bit版Readerは未インストールと判断します。");
                            break;
                        }
                        // Entries without InstallLocation are skipped, as in the other scans.
                        if (!Registry64Util.Exists(Microsoft.Win32.Registry.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_INSTALL_LOCATION))
                        {
                            continue;
                        }
                        string locationPath = Registry64Util.GetString(Microsoft.Win32.Registry.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_INSTALL_LOCATION);
                        // Reader実行ファイルが存在するかどうかを確認します。存在しない場合は取得対象からスキップ。
                        if (!this.IsExecutableFileAdobeReader64(locationPath))
                        {
                            // App Paths for Acrobat.exe does not point to an existing file under
                            // this location.
                            NcLogger.Information(method, "Adobe Reader DCの実行ファイルが存在しないため、スキップします。");
                            continue;
                        }

                        NcLogger.Trace(method, "Adobe Reader DCのDisplayName：{0}", name);
                        // 取得バージョンの情報を格納する
                        // DCの場合はバージョン情報が3つ：メジャー.マイナー.ビルド
                        string version;
                        version = Registry64Util.GetString(Microsoft.Win32.Registry.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_DISPLAY_VERSION);
                        NcLogger.Trace(method, "Adobe Reader DCのVersion：{0}", version);
                        // Parsed the same way as the 32-bit DC version; malformed text throws and
                        // skips this entry.
                        Version v = new Version(version);
                        ProductVersion info = new ProductVersion
                        {
                            major = v.Major,
                            minor = v.Minor,
                            build = v.Build
                        };
                        return info;
                    }
                    catch (Exception e)
                    {
                        // 例外が発生したカラ、スキップ
                        NcLogger.Warning(method, "収集処理中にエラーになったので、スキップ。エラー=[{0}]", e.Message);
                        continue;
                    }
                }
            }
            // Null leaves the result with Installed at its default.
            return null;
        }

        /// <summary>除外リストチェック処理</summary>
        /// <param name="name">プロダクト名</param>
        /// <returns>チェック結果</returns>
        private bool ContainsExceptKeyword(string name)
        {
            // Ordinal, case-sensitive substring test. The first keyword found logs the name and
            // returns true.
            MethodBase method = MethodInfo.GetCurrentMethod();
            foreach (string keyword in EXCEPT_KEYWORD)
            {
                if (name.Contains(keyword))
                {
                    NcLogger.Trace(method, "対象外の製品です：{0}", name);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 実行ファイル存在チェック処理
        /// </summary>
        /// <param name="locationPath">インストール主フォルダパス</param>
        /// <returns>チェック結果 存在する場合はtrue 存在しない場合はfalse </returns>
        private bool IsExecutableFileAdobeReader(string locationPath)
        {
            // Checks the registered executable, not locationPath itself. It reads the value named
            // by the empty string (the key's default value) from App Paths\AcroRd32.exe, requires
            // it to contain locationPath, then checks that the file exists.
            MethodBase method = MethodInfo.GetCurrentMethod();
            if (string.IsNullOrEmpty(locationPath))
            {
                NcLogger.Trace(method, "AdobeReaderのLocationPathが存在しない。");
                return false;
            }
            NcLogger.Trace(method, "AdobeReader locationPath={0}", locationPath);

            // Readerがあるか確認
            if (!RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, REG_KEY_ADOBE_READER_EXE_PATH, ""))
            {
                NcLogger.Trace(method, "AdobeReaderのレジストリキーが存在しない。");
                return false;
            }

            string rdExeFile = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, REG_KEY_ADOBE_READER_EXE_PATH, "");

            // Readerのパスがない場合は実行ファイルが存在しない
            if (string.IsNullOrEmpty(rdExeFile))
            {
                NcLogger.Trace(method, "AdobeReaderのPathが存在しない。");
                return false;
            }
            NcLogger.Trace(method, "AdobeReader rdExeFile={0}", rdExeFile);

            // For example, location C:\Program Files (x86)\Adobe\Reader 11.0\ matches C:\Program
            // Files (x86)\Adobe\Reader 11.0\Reader\AcroRd32.exe. IndexOf(string) is
            // case-sensitive, so a difference in case alone fails the match.
            if (rdExeFile.IndexOf(locationPath) < 0)
            {
                NcLogger.Trace(method, "AdobeReaderのLocationPathとrdExeFileが不一致しました。");
                return false;
            }

            // The path must be contained in the location and the file must also exist.
            return FileUtil.ExistFile(rdExeFile);
        }

        /// <summary>
        /// 64BitOS向けReader実行ファイル存在チェック処理
        /// </summary>
        /// <param name="locationPath">インストール主フォルダパス</param>
        /// <returns>チェック結果 存在する場合はtrue 存在しない場合はfalse </returns>
        private bool IsExecutableFileAdobeReader64(string locationPath)
        {
            // Same three-step check as the 32-bit version, but against App Paths\Acrobat.exe,
            // still read through RegistryUtil.
            MethodBase method = MethodInfo.GetCurrentMethod();
            if (string.IsNullOrEmpty(locationPath))
            {
                NcLogger.Trace(method, "AdobeReader64のLocationPathが存在しない。");
                return false;
            }
            NcLogger.Trace(method, "AdobeReader64 locationPath={0}", locationPath);

            // Readerがあるか確認
            if (!RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, REG_KEY_ADOBE_READER64_EXE_PATH, ""))
            {
                NcLogger.Trace(method, "AdobeReader64のレジストリキーが存在しない。");
                return false;
            }

            string rdExeFile = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, REG_KEY_ADOBE_READER64_EXE_PATH, "");

            // Readerのパスがない場合は実行ファイルが存在しない
            if (string.IsNullOrEmpty(rdExeFile))
            {
                NcLogger.Trace(method, "AdobeReader64のPathが存在しない。");
                return false;
            }
            NcLogger.Trace(method, "AdobeReader64 rdExeFile={0}", rdExeFile);

            // The location must appear inside the registered Acrobat.exe path.
            if (rdExeFile.IndexOf(locationPath) < 0)
            {
                NcLogger.Trace(method, "AdobeReaderのLocationPathとrdExeFileが不一致しました。");
                return false;
            }

            return FileUtil.ExistFile(rdExeFile);
        }

        /// <summary>
        /// 64BitOS向対応のAdobeReader9以下向けReader実行ファイル存在チェック処理
        /// </summary>
        /// <param name="installKey">Adobe Readerがインストールされているレジストリキー</param>
        /// <returns>チェック結果 存在する場合はtrue 存在しない場合はfalse </returns>
        private bool IsExecutableFileAdobeReader9(string installKey)
        {
            // For releases 6 to 9, the install folder comes from the Installer key's Path entry,
            // not from an uninstall entry, so a matching uninstall entry has to be found first.
            MethodBase method = MethodInfo.GetCurrentMethod();
            if (!RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, installKey, REG_ENTRY_INSTALL_PATH))
            {
                NcLogger.Trace(method, "AdobeReader9以下のレジストリキーが存在しない。");
                return false;
            }

            string installPath = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, installKey, REG_ENTRY_INSTALL_PATH);

            if (string.IsNullOrEmpty(installPath))
            {
                NcLogger.Trace(method, "AdobeReader9以下のPathが空データです。");
                return false;
            }
            NcLogger.Trace(method, "AdobeReader9 installPath={0}", installPath);

            // Scans every uninstall entry for an InstallLocation that contains installPath, the
            // reverse direction of the App Paths containment test.
            string[] regSubedKeys = RegistryUtil.GetSubKeyNames(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL);
            foreach (string regSubedKey in regSubedKeys)
            {
                if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_INSTALL_LOCATION))
                {
                    string locationPath = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, REG_KEY_UNINSTALL + @"\" + regSubedKey, REG_ENTRY_INSTALL_LOCATION);

                    NcLogger.Trace(method, "LocationPath={0}", locationPath);

                    // The first location that contains installPath and also passes the
                    // AcroRd32.exe check proves the install; the remaining entries are not
                    // examined.
                    if ((-1 < locationPath.IndexOf(installPath)) && this.IsExecutableFileAdobeReader(locationPath))
                    {
                        return true;
                    }
                }
            }

            // No uninstall entry both contained the Path and pointed to a working executable.
            return false;
        }
    }
}
