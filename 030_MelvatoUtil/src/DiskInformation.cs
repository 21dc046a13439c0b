/*
 * Reports disk and drive facts for the local machine in two ways: the .NET DriveInfo and
 * Environment APIs give per-volume format, type, label and sizes, and WMI gives physical-disk
 * data. The WMI methods map a drive letter to a physical disk index, read disk drive properties by
 * index, find a USB drive's letter from a serial number, and read the Unified Write Filter state.
 * Three cached ManagementClass handles (disk drives, drive-to-partition links,
 * logical-disk-to-partition links) are created by the static constructor. The methods that use
 * them call Setup first, which re-creates any handle that is null, so DisposeManagementClass may
 * be called at any time and later calls still work. The DriveInfo methods catch their expected
 * exceptions, log a warning and return null or -1, while GetIndexToDriveLetter reports lookup
 * failures by throwing ManagementException.
 */
namespace Melvato.Util
{
    using System;
    using System.IO;
    using System.Management;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// Disk関連の情報を取得する
    /// </summary>
    public static class DiskInformation
    {
        /// <summary>
        /// Disk情報列挙型
        /// </summary>
        public enum Disk
        {
            /// <summary>キャプション</summary>
            Caption = 0,
            /// <summary>セクターあたりのバイト</summary>
            BytesPerSector = 1,
            /// <summary>説明</summary>
            Description = 2,
            /// <summary>インターフェースタイプ</summary>
            InterfaceType = 3,
            /// <summary>モデル</summary>
            Model = 4,
            /// <summary>パーティション</summary>
            Partitions = 5,
            /// <summary>サイズ</summary>
            Size = 6,
            /// <summary>シリアルNo</summary>
            SerialNumber = 7,
        }

        /// <summary>
        /// UWF_Filter状態列挙型
        /// </summary>
        public enum UWFFilterStatus
        {
            /// <summary>
            /// This value is also returned when the WMI query throws or yields no instance, so it
            /// does not by itself prove that UWF is absent.
            /// </summary>
            NotInatalled = 0,               // UWFは未インストール
            Disabled = 1,                   // UWFは無効
            Enabled = 2,                    // UWFは有効
        }

        /// <summary> ロックオブジェクト </summary>
        private static Object lockObj = new Object();
        /// <summary> DiskDriveクラス </summary>
        private static ManagementClass mcDisk = null;
        // 事情によりDiskDriveToDiskPartitionクラスではなく、Win32_DiskDriveToDiskPartitionクラスを使用
        /// <summary> DiskDriveToDiskPartitionクラス </summary>
        private static ManagementClass mcDPartition = null;
        /// <summary> LogicalDiskToPartitionクラス </summary>
        private static ManagementClass mcLPartition = null;

        /// <summary>
        /// ManagementClassの解放
        /// </summary>
        public static void DisposeManagementClass()
        {
            // Each handle is disposed and then set to null so that the next Setup call builds a
            // fresh one; a second call in a row finds all three null and does nothing.
            if (DiskInformation.mcDisk != null)
            {
                DiskInformation.mcDisk.Dispose();
                DiskInformation.mcDisk = null;
            }
            if (DiskInformation.mcDPartition != null)
            {
                DiskInformation.mcDPartition.Dispose();
                DiskInformation.mcDPartition = null;
            }
            if (DiskInformation.mcLPartition != null)
            {
                DiskInformation.mcLPartition.Dispose();
                DiskInformation.mcLPartition = null;
            }
        }

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static DiskInformation()
        {
            // Setup swallows every exception, so a WMI failure here leaves handles null instead of
            // making the type fail to load; each later Setup call tries again.
            Setup();
        }

        /// <summary>
        /// 初期セットアップ
        /// </summary>
        private static void Setup()
        {
            try
            {
                // The lock covers only creation, and each handle is built only when null, so
                // repeated Setup calls keep the instances that already exist.
                lock (lockObj)
                {
                    if (null == DiskInformation.mcDisk)
                    {
                        // WMI class names are not case-sensitive, so this binds the
                        // Win32_DiskDrive class.
                        DiskInformation.mcDisk = new ManagementClass("Win32_diskDrive");
                    }
                    if (null == DiskInformation.mcDPartition)
                    {
                        DiskInformation.mcDPartition = new ManagementClass("Win32_DiskDriveToDiskPartition");
                    }
                    if (null == DiskInformation.mcLPartition)
                    {
                        DiskInformation.mcLPartition = new ManagementClass("Win32_LogicalDiskToPartition");
                    }
                }
            }
            catch (Exception)
            {                
            }
        }

        /// <summary>
        /// 全ドライブレター取得
        /// </summary>
        /// <param name="delimiter">デリミタ文字</param>
        /// <returns>区切り文字付き全ドライブレター</returns>
        public static String GetAllDriveLetter(String delimiter)
        {
            // A null from the array overload (no drives at all) is passed on as null rather than
            // as an empty string.
            String[] letters = GetAllDriveLetter();

            if (letters == null)
            {
                return null;
            }

            StringBuilder results = new StringBuilder();

            // The delimiter goes only between entries: for {"C:\", "D:\"} and ";" the result is
            // "C:\;D:\", and a single drive gives just "C:\".
            foreach (String str in letters)
            {
                if (0 < results.Length)
                {
                    results.Append(delimiter);
                }
                results.Append(str);
            }

            return results.ToString();
        }

        /// <summary>
        /// 全ドライブレター取得
        /// </summary>
        /// <returns>全ドライブレター</returns>
        public static String[] GetAllDriveLetter()
        {
            MethodBase log = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(log, "DiskInformation.GetAllDriveLetter - 開始");
            // GetDrives lists every mounted drive, ready or not, and the array is sized from it,
            // so every slot of letters gets filled.
            DriveInfo[] drives = DriveInfo.GetDrives();
            String[] letters = new String[drives.Length];
            int i = 0;

            // No drives gives null, not an empty array; the delimiter overload checks for this
            // null.
            if (0 == drives.Length)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetAllDriveLetter - ドライブレターが取得できませんでした。");
                NcUtilLogger.Trace(log, "DiskInformation.GetAllDriveLetter - 終了: null");
                return null;
            }

            foreach (DriveInfo drive in drives)
            {
                // DriveInfo.ToString returns the drive name with its trailing separator, such as
                // "C:\".
                letters[i] = drive.ToString();
                i++;
            }
            NcUtilLogger.Debug(log, "DiskInformation.GetAllDriveLetter - 終了");
            return letters;
        }

        /// <summary>
        /// システムドライブレター取得 (C:\\)
        /// </summary>
        /// <returns>システムドライブレター (C:\\)</returns>
        public static String GetSystemDriveLetter()
        {
            MethodBase log = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(log, "DiskInformation.GetSystemDriveLetter - 開始");
            // A system folder such as C:\Windows\system32 is cut after three characters by
            // Remove(3), giving "C:\".
            String systemDrive = Environment.SystemDirectory;
            // Where the platform has no Windows system folder (Mono gives an empty one), the root of
            // the working folder's file system stands for the system drive.
            if (string.IsNullOrEmpty(systemDrive))
            {
                return Path.GetPathRoot(Environment.CurrentDirectory);
            }
            NcUtilLogger.Debug(log, "DiskInformation.GetSystemDriveLetter - 終了:" + systemDrive.Remove(3));
            return systemDrive.Remove(3);
        }

        /// <summary>
        /// ドライブインフォメーション情報取得
        /// </summary>
        /// <param name="volume">ボリューム</param>
        /// <returns>ドライブインフォメーション情報</returns>
        public static DriveInfo GetDriveInformation(String volume)
        {
            MethodBase log = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(log, "DiskInformation.GetDriveInformation - 開始");

            try
            {
                // The constructor takes "C", "C:" or "C:\" and does not check that the drive
                // exists or is ready; an invalid letter raises ArgumentException, caught below.
                DriveInfo driveInfo = new DriveInfo(volume);
                NcUtilLogger.Debug(log, "DiskInformation.GetDriveInformation - 終了" + driveInfo);
                return driveInfo;
            }
            catch (IOException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveInformation - ディスクの準備が出来ていません。");                
            }
            catch (ArgumentNullException)
            {
                // ArgumentNullException is caught before ArgumentException because it derives from
                // it; the reverse order would not compile.
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveInformation - 引数にnullが指定されています。");
            }
            catch (ArgumentException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveInformation - 引数に大文字または小文字の'a'～'z'以外が指定されています。");
            }
            NcUtilLogger.Debug(log, "DiskInformation.GetDriveInformation - 終了:null");

            // Every caught case falls through to a null result; any other exception type reaches
            // the caller.
            return null;
        }

        /// <summary>
        /// ドライブフォーマット取得
        /// </summary>
        /// <param name="volume">ボリューム</param>
        /// <returns>ドライブフォーマット</returns>
        public static String GetDriveFormat(String volume)
        {
            MethodBase log = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(log, "DiskInformation.GetDriveFormat - 開始");
            try
            {
                // DriveFormat is read first for the log line, so on a drive that is not ready that
                // read throws IOException and the method returns null.
                DriveInfo driveInfo = new DriveInfo(volume);
                NcUtilLogger.Debug(log, "DiskInformation.GetDriveFormat - 終了:" + driveInfo.DriveFormat);
                return driveInfo.DriveFormat;
            }
            catch (IOException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveFormat - ディスクの準備が出来ていません。");
            }
            catch (ArgumentNullException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveFormat - 引数にnullが指定されています。");
            }
            catch (ArgumentException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveFormat - 引数に大文字または小文字の'a'～'z'以外が指定されています。");
            }

            NcUtilLogger.Debug(log, "DiskInformation.GetDriveFormat - 終了 null");
            return null;
        }

        /// <summary>
        /// ドライブタイプ取得
        /// </summary>
        /// <param name="volume">ボリューム</param>
        /// <returns>ドライブタイプ</returns>
        public static String GetDriveType(String volume)
        {
            MethodBase log = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(log, "DiskInformation.GetDriveType - 開始");
            try
            {
                // The DriveType enum is returned by its name, for example "Fixed", "Removable",
                // "Network" or "CDRom".
                DriveInfo driveInfo = new DriveInfo(volume);
                NcUtilLogger.Debug(log, "DiskInformation.GetDriveType - 終了:" + driveInfo.DriveType.ToString());
                return driveInfo.DriveType.ToString();
            }
            catch (IOException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveType - ディスクの準備が出来ていません。");
            }
            catch (ArgumentNullException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveType - 引数にnullが指定されています。");
            }
            catch (ArgumentException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveType - 引数に大文字または小文字の'a'～'z'以外が指定されています。");
            }

            NcUtilLogger.Debug(log, "DiskInformation.GetDriveType - 終了 null");
            return null;
        }

        /// <summary>
        /// ドライブボリュームラベル取得
        /// </summary>
        /// <param name="volume">ボリューム</param>
        /// <returns>ドライブボリュームラベル</returns>
        public static String GetDriveVolumeLabel(String volume)
        {
            MethodBase log = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(log, "DiskInformation.GetDriveVolumeLabel - 開始");
            try
            {
                // An unlabelled volume gives an empty string here, which differs from the null
                // returned on failure.
                DriveInfo driveInfo = new DriveInfo(volume);
                NcUtilLogger.Debug(log, "DiskInformation.GetDriveVolumeLabel - 終了:" + driveInfo.VolumeLabel);
                return driveInfo.VolumeLabel;
            }
            catch (IOException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveVolumeLabel - ディスクの準備が出来ていません。");
            }
            catch (ArgumentNullException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveVolumeLabel - 引数にnullが指定されています。");
            }
            catch (ArgumentException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveVolumeLabel - 引数に大文字または小文字の'a'～'z'以外が指定されています。");
            }

            NcUtilLogger.Debug(log, "DiskInformation.GetDriveVolumeLabel - 終了 null");
            return null;
        }

        /// <summary>
        /// システムドライブの空き容量取得
        /// </summary>
        /// <returns>システムドライブの空き容量</returns>
        public static Int64 GetSystemDriveTotalFreeSpace()
        {
            // GetSystemDriveLetter supplies a root such as "C:\"; if that drive cannot be read,
            // the -1 from GetDriveTotalFreeSpace comes back unchanged.
            return GetDriveTotalFreeSpace(GetSystemDriveLetter());
        }

        /// <summary>
        /// システムドライブの容量取得
        /// </summary>
        /// <returns>容量</returns>
        public static Int64 GetSystemDriveTotalSize()
        {
            // Same path as the free-space variant; -1 means the system drive could not be read.
            return GetDriveTotalSize(GetSystemDriveLetter());
        }

        /// <summary>
        /// ドライブの空き容量取得
        /// </summary>
        /// <param name="volume">ボリューム</param>
        /// <returns>空き容量</returns>
        public static Int64 GetDriveTotalFreeSpace(String volume)
        {
            MethodBase log = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(log, "DiskInformation.GetDriveTotalFreeSpace - 開始");
            try
            {
                DriveInfo driveInfo = new DriveInfo(volume);
                NcUtilLogger.Debug(log, "DiskInformation.GetDriveTotalFreeSpace - 終了:" + driveInfo.TotalFreeSpace);
                // TotalFreeSpace counts all free bytes on the volume, ignoring per-user quotas;
                // real sizes are never negative, so the -1 below marks failure without ambiguity.
                return driveInfo.TotalFreeSpace;
            }
            catch (IOException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveTotalFreeSpace - ディスクの準備が出来ていません。");
            }
            catch (ArgumentNullException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveTotalFreeSpace - 引数にnullが指定されています。");
            }
            catch (ArgumentException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveTotalFreeSpace - 引数に大文字または小文字の'a'～'z'以外が指定されています。");
            }

            NcUtilLogger.Debug(log, "DiskInformation.GetDriveTotalFreeSpace - 終了 -1");
            return -1;
        }

        /// <summary>
        /// ドライブの容量取得
        /// </summary>
        /// <param name="volume">ボリューム</param>
        /// <returns>容量</returns>
        public static Int64 GetDriveTotalSize(String volume)
        {
            MethodBase log = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(log, "DiskInformation.GetDriveTotalSize - 開始");
            try
            {
                DriveInfo driveInfo = new DriveInfo(volume);
                NcUtilLogger.Debug(log, "DiskInformation.GetDriveTotalSize - 終了:" + driveInfo.TotalSize);
                // TotalSize is the full capacity of the volume in bytes; failure yields the same
                // -1 as the free-space method.
                return driveInfo.TotalSize;
            }
            catch (IOException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveTotalSize - ディスクの準備が出来ていません。");
            }
            catch (ArgumentNullException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveTotalSize - 引数にnullが指定されています。");
            }
            catch (ArgumentException)
            {
                NcUtilLogger.Warning(log, "DiskInformation.GetDriveTotalSize - 引数に大文字または小文字の'a'～'z'以外が指定されています。");
            }

            NcUtilLogger.Debug(log, "DiskInformation.GetDriveTotalSize - 終了 -1");
            return -1;
        }

        /// <summary>
        /// ドライブレターに対応するインデックスを返す
        /// <remarks>
        /// ManagementExceptionを発生させる可能性あり
        /// </remarks>
        /// </summary>
        /// <param name="dirChara">ドライブレター</param>
        /// <returns>インデックス番号</returns>
        public static UInt32 GetIndexToDriveLetter(String dirChara)
        {
            MethodBase log = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(log, "DiskInformation.GetIndexToDriveLetter - 開始");
            // Re-creates any handle cleared by DisposeManagementClass before the three collections
            // are requested.
            Setup();

            // All three WMI collections are requested before the argument is checked, so a null or
            // empty argument still runs these queries before throwing.
            ManagementObjectCollection moc1 = mcDisk.GetInstances();
            ManagementObjectCollection moc2 = mcDPartition.GetInstances();
            ManagementObjectCollection moc3 = mcLPartition.GetInstances();

            String lDeviece = null;
            String pDeviece = null;

            // The argument is reduced to one letter: null and empty throw ManagementException, and
            // longer text keeps only its first character, so "d", "D:" and "D:\" all become "D"
            // and then "D:".
            if (null == dirChara)
            {
                NcUtilLogger.Error(log, "DiskInformation.GetIndexToDriveLetter - 引数にnullが指定されています。");
                NcUtilLogger.Trace(log, "DiskInformation.GetIndexToDriveLetter - 終了");
                throw new ManagementException("The arguments are null. ");
            }
            else if (1 < dirChara.Length)
            {
                NcUtilLogger.Trace(log, "DiskInformation.GetIndexToDriveLetter - 2文字以上の文字列:" + dirChara);
                dirChara = dirChara.Remove(1);
                NcUtilLogger.Trace(log, "DiskInformation.GetIndexToDriveLetter - 1文字目を取得:" + dirChara);
            }
            else if (0 == dirChara.Length)
            {
                NcUtilLogger.Error(log, "DiskInformation.GetIndexToDriveLetter - 引数に空文字列が指定されています。");
                NcUtilLogger.Trace(log, "DiskInformation.GetIndexToDriveLetter - 終了");
                throw new ManagementException("The arguments are empty. ");
            }
            // The colon gives the "X:" form that is cut out of the WMI path in the loop below.
            dirChara = dirChara.Insert(1, ":");

            // ドライブレターを調査材料にする
            foreach (ManagementObject mo in moc3)
            {
                String str = null;
                try
                {
                    // Dependent holds the WMI object path of the logical disk, which ends with the
                    // letter, a colon and a closing quote, as in ...DeviceID="E:"; two characters
                    // starting three from the end give "E:". A missing or too short value throws
                    // and that entry is skipped.
                    str = mo.Properties["Dependent"].Value.ToString().Substring(mo.Properties["Dependent"].Value.ToString().Length - 3, 2);
                }
                catch (Exception)
                {
                    // Per-entry problems are logged with WarningL5 and skipped; only the checks
                    // after each loop end the lookup with Error and an exception.
                    NcUtilLogger.WarningL5(log, "DiskInformation.GetIndexToDriveLetter - 論理ディスクパーティション情報：Dependentが取得できませんでした。");
                    continue;
                }
                // ドライブレターを調査材料として検索
                if (str.Equals(dirChara, StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        // Antecedent is the path of the partition that holds this logical disk; it
                        // is matched exactly against the partition paths in the next loop, while
                        // the letter match above ignores case.
                        lDeviece = mo.Properties["Antecedent"].Value.ToString();
                    }
                    catch (Exception)
                    {
                        NcUtilLogger.WarningL5(log, "DiskInformation.GetIndexToDriveLetter - 論理ディスクパーティション情報：Antecedentが取得できませんでした。");
                        continue;
                    }
                    NcUtilLogger.Trace(log, "DiskInformation.GetIndexToDriveLetter - 情報:" + lDeviece);
                    break;
                }
            }
            // Reached when no logical disk has that letter, or when a matching entry's Antecedent
            // could not be read.
            if (null == lDeviece)
            {
                NcUtilLogger.Error(log, "DiskInformation.GetIndexToDriveLetter - ドライブレターに対応する物理ドライブが見つかりませんでした。");
                NcUtilLogger.Trace(log, "DiskInformation.GetIndexToDriveLetter - 終了");
                throw new ManagementException("Unable to find any physical drive for the drive letters. ");
            }

            // 物理ドライブを調査材料にする
            foreach (ManagementObject mo in moc2)
            {
                bool temp = false;
                try
                {
                    // The partition path from the first loop must equal this link's Dependent
                    // exactly, using an ordinal, case-sensitive string comparison.
                    temp = lDeviece.Equals(mo.Properties["Dependent"].Value.ToString());
                }
                catch (Exception)
                {
                    NcUtilLogger.WarningL5(log, "DiskInformation.GetIndexToDriveLetter - ディスクドライブパーティション情報：Dependentが取得できませんでした。");
                    continue;
                }
                if (temp)
                {
                    try
                    {
                        // Antecedent here is the object path of the physical disk drive, keyed by
                        // the drive's DeviceID.
                        pDeviece = mo.Properties["Antecedent"].Value.ToString();
                    }
                    catch (Exception)
                    {
                        NcUtilLogger.WarningL5(log, "DiskInformation.GetIndexToDriveLetter - ディスクドライブパーティション情報：Antecedentが取得できませんでした。");
                        continue;
                    }
                    NcUtilLogger.Trace(log, "DiskInformation.GetIndexToDriveLetter - 情報:" + pDeviece);
                    break;
                }
            }
            if (null == pDeviece)
            {
                NcUtilLogger.Error(log, "DiskInformation.GetIndexToDriveLetter - 物理ドライブに対応するデバイスが見つかりませんでした。");
                NcUtilLogger.Trace(log, "DiskInformation.GetIndexToDriveLetter - 終了");
                throw new ManagementException("Unable to find any device for the physical drive.");
            }

            // デバイス情報
            foreach (ManagementObject mo in moc1)
            {
                String deviece = null;
                try
                {
                    deviece = mo.Properties["DeviceID"].Value.ToString();
                }
                catch (Exception)
                {
                    NcUtilLogger.WarningL5(log, "DiskInformation.GetIndexToDriveLetter - ディスクドライブ情報：DeviceIDが取得できませんでした。");
                    continue;
                }
                // A DeviceID such as \\.\PHYSICALDRIVE1 loses its leading backslashes, dots and
                // commas to become "PHYSICALDRIVE1", which is then searched for, ignoring case,
                // inside the drive path from the partition link.
                deviece = deviece.TrimStart(new char[] { '\\', '.', ',' });
                if (-1 < (pDeviece.IndexOf(deviece, StringComparison.CurrentCultureIgnoreCase)))
                {
                    UInt32 result;
                    try
                    {
                        // Index is unboxed straight to UInt32; a null value makes the unbox throw,
                        // so that drive is skipped and not returned.
                        result = (UInt32)mo.Properties["Index"].Value;
                    }
                    catch (Exception)
                    {
                        NcUtilLogger.WarningL5(log, "DiskInformation.GetIndexToDriveLetter - ディスクドライブ情報：Indexが取得できませんでした。");
                        continue;
                    }
                    NcUtilLogger.Debug(log, "DiskInformation.GetIndexToDriveLetter - インデックス取得成功");
                    NcUtilLogger.Debug(log, "DiskInformation.GetIndexToDriveLetter - 終了:" + result);
                    return result;
                }
            }
            NcUtilLogger.Error(log, "DiskInformation.GetIndexToDriveLetter - デバイスに対応するインデックスが見つかりませんでした。");
            NcUtilLogger.Debug(log, "DiskInformation.GetIndexToDriveLetter - 終了");
            // Reached when no disk drive's trimmed DeviceID occurs in the drive path, or when none
            // of the matches has a readable Index.
            throw new ManagementException("Unable to find any index for the device.");
        }

        /// <summary>
        /// ディスクドライブのインデックス配列を返す
        /// </summary>
        /// <returns>IndexNo配列</returns>
        public static UInt32[] GetDiskDriveIndex()
        {
            MethodBase log = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(log, "DiskInformation.GetDiskDriveIndex - 開始");
            Setup();

            // The array is sized from Count and filled in enumeration order; this method has no
            // per-entry catch, so a null Index throws out to the caller.
            ManagementObjectCollection moc = mcDisk.GetInstances();
            UInt32[] result = new UInt32[moc.Count];
            int i = 0;
            foreach (ManagementObject mo in moc)
            {
                result[i] = (UInt32)mo.Properties["Index"].Value;
                i++;
            }

            NcUtilLogger.Debug(log, "DiskInformation.GetDiskDriveIndex - 終了");
            return result;
        }

        /// <summary>
        /// ドライブのインフォメーション情報を取得
        /// <remarks>
        /// nullを返す可能性あり
        /// </remarks>
        /// </summary>
        /// <param name="index">インデックス番号</param>
        /// <param name="infNum">取得したい情報</param>
        /// <returns>適合情報</returns>
        public static string GetDiskDriveInformation(uint index, Disk infNum)
        {
            MethodBase log = MethodBase.GetCurrentMethod();
            NcUtilLogger.InformationL5(log, "DiskInformation.GetDiskDriveInformation - 開始:index={0}, infNum={1}", index, infNum.ToString());
            Setup();

            // Each disk drive is compared with index, and for a match the property chosen by
            // infNum is converted to a string.
            ManagementObjectCollection moc = mcDisk.GetInstances();
            String result = null;
            try
            { 
                foreach (ManagementObject mo in moc)
                {
                    bool temp = false;
                    try
                    {
                        // A null or non-UInt32 value makes the unbox throw, and that drive is
                        // skipped.
                        temp = (index == (UInt32)mo.Properties["index"].Value);
                    }
                    catch (Exception)
                    {
                        NcUtilLogger.WarningL5(log, "DiskInformation.GetDiskDriveInformation - ディスクドライブ情報：indexが取得できませんでした。");
                        continue;
                    }
                    if (temp)
                    {
                        NcUtilLogger.Trace(log, "DiskInformation.GetDiskDriveInformation - インデックスに対応したドライブを検出:" + index);
                        // Inside this switch, break leaves only the switch, so the outer loop
                        // still goes on over the remaining drives; continue jumps to the next
                        // drive and keeps result as it was. An enum value with no case takes
                        // default and leaves result null.
                        switch (infNum)
                        {
                            case Disk.Caption:
                                try
                                {
                                    // The string properties are cast directly, so a property with
                                    // no value gives a null result without an exception.
                                    result = (String)mo.Properties["Caption"].Value;
                                }
                                catch (Exception)
                                {
                                    NcUtilLogger.WarningL5(log, "DiskInformation.GetDiskDriveInformation - ディスクドライブ情報：Captionが取得できませんでした。");
                                    continue;
                                }
                                break;
                            case Disk.BytesPerSector:
                                bool temp2 = false;
                                try
                                {
                                    // The numeric properties (BytesPerSector, Partitions, Size)
                                    // are checked for null first and then formatted with ToString,
                                    // so a 512-byte sector gives "512" and a missing value gives
                                    // null.
                                    temp2 = (null != mo.Properties["BytesPerSector"].Value);
                                }
                                catch (Exception)
                                {
                                    NcUtilLogger.WarningL5(log, "DiskInformation.GetDiskDriveInformation - ディスクドライブ情報：BytesPerSectorが取得できませんでした。");
                                    continue;
                                }

                                if (false == temp2)
                                {
                                    result = null;
                                }
                                else
                                {
                                    result = mo.Properties["BytesPerSector"].Value.ToString();
                                }
                                break;
                            case Disk.Description:
                                try
                                {
                                    result = (String)mo.Properties["Description"].Value;
                                }
                                catch (Exception)
                                {
                                    NcUtilLogger.WarningL5(log, "DiskInformation.GetDiskDriveInformation - ディスクドライブ情報：Descriptionが取得できませんでした。");
                                    continue;
                                }
                                break;
                            case Disk.InterfaceType:
                                try
                                {
                                    result = (String)mo.Properties["InterfaceType"].Value;
                                }
                                catch (Exception)
                                {
                                    NcUtilLogger.WarningL5(log, "DiskInformation.GetDiskDriveInformation - ディスクドライブ情報：InterfaceTypeが取得できませんでした。");
                                    continue;
                                }
                                break;
                            case Disk.Model:
                                try
                                {
                                    result = (String)mo.Properties["Model"].Value;
                                }
                                catch (Exception)
                                {
                                    NcUtilLogger.WarningL5(log, "DiskInformation.GetDiskDriveInformation - ディスクドライブ情報：Modelが取得できませんでした。");
                                    continue;
                                }
                                break;
                            case Disk.Partitions:
                                bool temp3 = false;
                                try
                                {
                                    temp3 = (null != mo.Properties["Partitions"].Value);
                                }
                                catch (Exception)
                                {
                                    NcUtilLogger.WarningL5(log, "DiskInformation.GetDiskDriveInformation - ディスクドライブ情報：Partitionsが取得できませんでした。");
                                    continue;
                                }

                                if (false == temp3)
                                {
                                    result = null;
                                }
                                else
                                {
                                    result = mo.Properties["Partitions"].Value.ToString();
                                }
                                break;
                            case Disk.Size:
                                bool temp4 = false;
                                try
                                {
                                    temp4 = (null != mo.Properties["Size"].Value);
                                }
                                catch (Exception)
                                {
                                    NcUtilLogger.WarningL5(log, "DiskInformation.GetDiskDriveInformation - ディスクドライブ情報：Sizeが取得できませんでした。");
                                    continue;
                                }

                                if (false == temp4)
                                {
                                    result = null;
                                }
                                else
                                {
                                    result = mo.Properties["Size"].Value.ToString();
                                }
                                break;
                            case Disk.SerialNumber:
                                bool temp5 = false;
                                try
                                {
                                    temp5 = (null != mo.Properties["SerialNumber"].Value);
                                }
                                catch (Exception)
                                {
                                    NcUtilLogger.WarningL5(log, "DiskInformation.GetDiskDriveInformation - ディスクドライブ情報：SerialNumberが取得できませんでした。");
                                    continue;
                                }

                                if (false == temp5)
                                {
                                    NcUtilLogger.WarningL5(log, "DiskInformation.GetDiskDriveInformation SerialNumberの値がnullです。");
                                    result = null;
                                }
                                else
                                {
                                    Byte[] bytes;
                                    int i;
                                    String diskSerial = mo.Properties["SerialNumber"].Value.ToString();
                                    // 実際は20文字で固定だが、念のため40文字か判断しておく
                                    if (diskSerial.Length == 40)
                                    {
                                      // A 40-character value is treated as 40 hex digits, that is
                                      // 20 bytes; any other length is returned as it stands.
                                      int len = diskSerial.Length / 2;
                                      bytes = new Byte[len];
                                      // Each step builds two bytes in swapped order: for i = 0,
                                      // bytes[0] comes from digits 2–3 and bytes[1] from digits
                                      // 0–1; for i = 2, bytes[2] from 6–7 and bytes[3] from 4–5;
                                      // the last step, i = 18, reads digits 36–39, so all 40
                                      // digits are used. A non-hex digit makes Convert.ToByte
                                      // throw into the outer catch.
                                      for (i = 0; i < len; i += 2)
                                      {
                                        bytes[i] = System.Convert.ToByte(diskSerial.Substring((i + 1) * 2, 2), 16);
                                        bytes[i + 1] = System.Convert.ToByte(diskSerial.Substring(i * 2, 2), 16);
                                      }
                                      // The swapped bytes are read as ASCII text, and surrounding
                                      // whitespace is trimmed.
                                      result = Encoding.ASCII.GetString(bytes).Trim();
                                    }
                                    else
                                    {
                                        result = diskSerial;
                                    }
                                    NcUtilLogger.WarningL5(log, "Disk Serial:{0}", result);
                                }
                                break;
                            default:
                                continue;
                        }
                    }
                }

                // A null or empty result only adds a warning; the caller still receives it
                // unchanged.
                if (string.IsNullOrEmpty(result))
                {
                    NcUtilLogger.WarningL5(log, "DiskInformation.GetDiskDriveInformation - PCのシステム情報が取得できませんでした。");
                }
            }
            catch (Exception e)
            {
                // Any exception that escapes the loop is logged and swallowed, and whatever result
                // held at that moment is returned.
                NcUtilLogger.ErrorL5(log, "DiskInformation.GetDiskDriveInformation - 例外が発生");
                NcUtilLogger.WriteL5(e);
            }
            NcUtilLogger.InformationL5(log, "DiskInformation.GetDiskDriveInformation - 終了:" + result);
            return result;
        }

        /// <summary>
        /// ドライブ文字（ドライブレター）取得
        /// </summary>
        /// <remarks>
        /// 該当なしの場合は空文字を返す
        /// </remarks>
        /// <param name="serialNo">シリアル番号</param>
        /// <returns>ドライブ文字（ドライブレター）</returns>
        public static String GetDriveLetter(String serialNo)
        {
            MethodBase log = MethodBase.GetCurrentMethod();

            // A null or empty serial returns the same empty string as "not found", so callers can
            // test the result with string.IsNullOrEmpty.
            if (string.IsNullOrEmpty(serialNo))
            {
                return string.Empty;
            }

            NcUtilLogger.Trace(log, "DiskInformation.GetDriveLetter - 開始:serialNo={0}", serialNo);

            try
            {
                // Only disk drives whose WMI InterfaceType is 'USB' are searched; the walk goes
                // disk → partition → logical disk through two ASSOCIATORS OF queries.
                using (var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_DiskDrive Where InterfaceType='USB'"))
                {
                    // 全てのUSBメモリを列挙
                    foreach (ManagementObject ob1 in searcher.Get())
                    {
                        // USB物理ドライブ
                        var devId = ob1.GetPropertyValue("DeviceID").ToString();
                        NcUtilLogger.Trace(log, "GetDriveLetter() {0}", devId);

                        // USB物理ドライブに関連するパーティション
                        searcher.Query.QueryString = "ASSOCIATORS OF {Win32_DiskDrive.DeviceID='" + devId + "'} WHERE AssocClass = Win32_DiskDriveToDiskPartition";
                        // The same searcher is reused, so each nested Get runs whatever
                        // QueryString was set just before it; a disk with no partitions is
                        // skipped.
                        var mc = searcher.Get();
                        if (mc.Count == 0) continue;

                        // パーティションに関連する論理ディスク
                        foreach (ManagementObject ob2 in mc)
                        {
                            var paId = ob2.GetPropertyValue("DeviceID").ToString();
                            NcUtilLogger.Trace(log, "GetDriveLetter() {0}@@@{1}", devId, paId);
                            // The partition's DeviceID, for example 'Disk #1, Partition #0', is
                            // placed inside single quotes in the query text.
                            searcher.Query.QueryString = "ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + paId + "'} WHERE AssocClass = Win32_LogicalDiskToPartition";
                            var mc2 = searcher.Get();
                            if (mc2.Count == 0) continue;
                            foreach (ManagementObject ob3 in mc2)
                            {
                                var letId = ob3.GetPropertyValue("DeviceID").ToString();
                                // DeviceIDには個体情報(シリアル番号)がない場合があるので、PNPDeviceIDまで遡る
                                var pnpId = ob1.GetPropertyValue("PNPDeviceID").ToString();
                                NcUtilLogger.Trace(log, "GetDriveLetter() {0}@@@{1}@@@{2}@@@{3}", devId, paId, letId, pnpId);
                                // Only the text after the last backslash of the disk's PNPDeviceID
                                // is checked, or the whole value when it has no backslash. A tail
                                // of "AB12&0" matches serialNo "AB12" by case-sensitive Contains,
                                // and the first match returns the logical disk's DeviceID, such as
                                // "E:".
                                int p = pnpId.LastIndexOf('\\');
                                pnpId = pnpId.Substring(p + 1);
                                if (true == pnpId.Contains(serialNo))
                                {
                                    NcUtilLogger.Trace(log, "GetDriveLetter() Return=[{0}]", letId);
                                    return letId;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A WMI error or a null property value ends the whole search; it is logged and the
                // empty string is returned, as for no match.
                NcUtilLogger.Error(log, "GetDriveLetter() Exception occurred. Err={0}", ex.ToString());
            }

            NcUtilLogger.Trace(log, "GetDriveLetter() Return=[{0}]", string.Empty);
            return string.Empty;
        }

        #region UWF_Filter
        /// <summary>
        /// UWFの動作状態
        /// </summary>
        /// <returns>UWF_FilterのCurrentEnabledの値</returns>
        public static UWFFilterStatus GetUWFFilterStatus()
        {
            try
            {
                // UWF_Filter is looked up in the root\standardcimv2\embedded namespace; when that
                // class is not available, creating it or listing its instances throws, and the
                // method returns NotInatalled.
                ManagementClass target = new ManagementClass(@"root\standardcimv2\embedded", "UWF_Filter", new ObjectGetOptions());
                var instance = target.GetInstances();

                var enum1 = instance.GetEnumerator();
                // Only the first instance is read; a query with no instances also ends in
                // NotInatalled.
                if (enum1.MoveNext())
                {
                    // 先頭1のみ取る
                    ManagementObject firstUWFFilter = (ManagementObject)enum1.Current;
                    // CurrentEnabled is unboxed straight to Boolean, so a null value throws and is
                    // treated as not installed.
                    bool currentEnabled = (Boolean)firstUWFFilter.Properties["CurrentEnabled"].Value;

                    NcUtilLogger.InformationL5(MethodBase.GetCurrentMethod(), "UWF_Filter.CurrentEnabled={0}", currentEnabled);

                    // Enabled=2、Disabled=1
                    return (UWFFilterStatus)(currentEnabled ? (int)UWFFilterStatus.Enabled : (int)UWFFilterStatus.Disabled);
                }
            }
            catch (Exception)
            {
                // UWFインストールしていないPCでExceptionが発生する可能性がある
            }

            // UWFが入っていない、又は情報が取れなかったらNotInatalled（無効）を返す
            return UWFFilterStatus.NotInatalled;
        }

        /// <summary>
        /// UWF_FilterのCurrentEnabledがEnableかどうか
        /// </summary>
        /// <returns>UWF_FilterのCurrentEnabledの値</returns>
        public static bool IsUWFFilterEnabled()
        {
            // NotInatalled and Disabled both give false, so false does not tell whether UWF is
            // present.
            var uwfResult = GetUWFFilterStatus();

            return (uwfResult == UWFFilterStatus.Enabled);
        }
        #endregion
    }
}
