/*
 * Reads hardware and firmware details of the local Windows machine through WMI and the Visual
 * Basic ComputerInfo helper, and returns them as strings, numbers or arrays. Seven ManagementClass
 * fields are created lazily by Setup under lockObj. Every WMI getter calls Setup first, so the
 * fields exist again after DisposeManagementClass has cleared them. Most getters enumerate the
 * instances of one class and keep the value from the last instance read, logging a warning and
 * moving on when a property cannot be read. GetComputerSystemInformation and GetBootHddSerial
 * store the results they obtain in the shared hardware dictionary, and later calls return the
 * stored value without querying WMI again.
 */
using Microsoft.VisualBasic.Devices;
using Melvato.Util.Collections;
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Management;
using System.ServiceProcess;

namespace Melvato.Util
{
    /// <summary>
    /// PC情報操作クラス
    /// </summary>
	public static class HardInformation
    {
        /// <summary>
        /// コンピュータシステム情報
        /// </summary>
        public enum ComputerSystem
        {
            /// <summary>PCのメーカ名</summary>
            Manufacturer,
            /// <summary>機種名（PCの製品名）</summary>
            Model,
            /// <summary>型番</summary>
            IdentifyingNumber,
            /// <summary>筐体タイプ</summary>
            ChassisTypes,
            /// <summary>ブートドライブのディスクシリアル番号</summary>
            BootPartitionDiskSerial,

            // Other spellings used by callers.
            /// <summary>シリアル番号（型番と同じ）</summary>
            SerialNumber = IdentifyingNumber,
            /// <summary>PC機種名（モデルと同じ）</summary>
            SystemProduct = Model,
        }

        /// <summary>取得した情報を一時保管するdictionary</summary>
        private static SynchronizedDictionary<ComputerSystem, string> hardware = new SynchronizedDictionary<ComputerSystem, string>();
        /// <summary>WMIインスタンス管理用のオブジェクトロック</summary>
        private static Object lockObj = new Object();

        // システム情報、管理クラスインスタンス
        private static ManagementClass mcCpu = null;
        /// <summary>
        /// Together with mcCpu above, these hold one ManagementClass per WMI class: processor,
        /// computer system, system product, enclosure, BIOS, disk drive and operating system. They
        /// start null and are filled by Setup. DisposeManagementClass disposes them and resets them
        /// to null. Any of them can still be null if its constructor threw during Setup.
        /// </summary>
        private static ManagementClass mcSys = null;
        private static ManagementClass mcSysPrd = null;
        private static ManagementClass mcSysEnc = null;
        private static ManagementClass mcBios = null;
        private static ManagementClass mcDisk = null;
        private static ManagementClass mcOperatingSystem = null;

		/// <summary>
		/// Source of the physical memory figures, created once when the type initializes and read
		/// by the three physical-memory getters. It is not one of the ManagementClass fields, so
		/// DisposeManagementClass leaves it alone.
		/// </summary>
		[Obsolete("Microsoft.VisualBasic.Devices への参照が必要になっている原因になっています。")]
		private static readonly ComputerInfo localMemInfo = new ComputerInfo();

		/// <summary>
		/// メンバ初期化
		/// </summary>
		static HardInformation() {
            // Creating the WMI classes here means the first getter normally finds them ready.
            // Failures are swallowed inside Setup, so a WMI problem does not make type
            // initialization fail.
            Setup();

            // Registers the two texts that the ChassisTypes branch of GetComputerSystemInformation
            // returns, each as a key plus four language variants. Doing this in the static
            // constructor guarantees the keys exist before that branch calls GetMessage.
            NcFixedMessage.AddMessage("HardInformation-Notebook",   "ノートブック",  "Notebook", "筆記型", "笔记型");
            NcFixedMessage.AddMessage("HardInformation-Desktop",    "デスクトップ",  "Desktop",  "桌面",   "桌面");
        }

        /// <summary>
        /// 取得時に作成されたmanagementオブジェクトの破棄
        /// <para>アプリケーション終了時に呼び出して下さい</para>
        /// </summary>
        public static void DisposeManagementClass()
        {
            // Each field is disposed and then set to null, so the next getter's Setup call builds
            // a fresh instance instead of reusing a disposed one.
            if(mcCpu != null)
            {
                mcCpu.Dispose();
                mcCpu = null;
            }
            if (mcSys != null)
            {
                mcSys.Dispose();
                mcSys = null;
            }
            if (mcSysPrd != null)
            {
                mcSysPrd.Dispose();
                mcSysPrd = null;
            }
            if (mcSysEnc != null)
            {
                mcSysEnc.Dispose();
                mcSysEnc = null;
            }
            if (mcBios != null)
            {
                mcBios.Dispose();
                mcBios = null;
            }
            if (mcDisk != null)
            {
                mcDisk.Dispose();
                mcDisk = null;
            }
            if (mcOperatingSystem != null)
            {
                mcOperatingSystem.Dispose();
                mcOperatingSystem = null;
            }
        }

        /// <summary>
        /// Fills only the fields that are still null, so repeated calls cost one lock and seven
        /// null checks. lockObj keeps two threads from creating the same class twice. An exception
        /// from any constructor is swallowed, leaving the failing field and the ones after it null;
        /// the next Setup call tries them again.
        /// </summary>
        private static void Setup()
        {
            try {
                lock (lockObj) {
                    if (mcCpu == null) { mcCpu = new ManagementClass("Win32_Processor"); }
                    if (mcSys == null) { mcSys = new ManagementClass("Win32_ComputerSystem"); }
                    if (mcSysPrd == null) { mcSysPrd = new ManagementClass("Win32_ComputerSystemProduct"); }
                    if (mcSysEnc == null) { mcSysEnc = new ManagementClass("Win32_SystemEnclosure"); }
                    if (mcBios == null) { mcBios = new ManagementClass("Win32_BIOS"); }
                    if(mcDisk == null) { mcDisk = new ManagementClass("Win32_DiskDrive"); }
                    if (mcOperatingSystem == null) { mcOperatingSystem = new ManagementClass("Win32_OperatingSystem"); }
                }
            } catch (Exception) { }
        }

		#region PCのクロック/物理/仮想メモリ情報

		/// <summary>
		/// PC毎のCPUクロックをMHz単位で取得します
		/// </summary>
		/// <returns>CPUクロック情報</returns>
		public static uint[] GetCPUClock()
        {
            // The method descriptor is passed to every log call so that the logger can attribute
            // the entries to this method.
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetCPUClock - 開始");

            Setup();

            // One array slot is reserved per processor instance, so a two-socket machine gives
            // moc.Count 2 and two entries in ret. MaxClockSpeed is reported in MHz.
            ManagementObjectCollection moc = mcCpu.GetInstances();
            uint[] ret = new uint[moc.Count];
            int index = 0;

            // With no processor instances the method returns null, not an empty array, so callers
            // must check for null.
            if (ret.Length == 0) {
                NcUtilLogger.Warning(md, "HardInformation.GetCPUClock - CPUのクロックが取得できませんでした。");
                NcUtilLogger.Trace(md, "HardInformation.GetCPUClock - 終了:null");
                return null;
            }

            foreach (ManagementObject mo in moc)
            {
                try {
                    // Unboxing to uint needs the property to hold a UInt32. Any other type, or a
                    // null value, throws and lands in the catch.
                    ret[index] = (uint)mo.Properties["MaxClockSpeed"].Value;
                }
                catch (Exception) {
                    NcUtilLogger.WarningL5(md, "HardInformation.GetCPUClock - プロセッサ情報：MaxClockSpeedが取得できませんでした。");
                    // index is not advanced after a failed read, so the next processor's clock
                    // fills the same slot and unfilled slots at the end keep their default 0. For
                    // example, three instances with the second failing give [c1, c3, 0].
                    continue;
                }

                index++;
            }

            NcUtilLogger.Trace(md, "HardInformation.GetCPUClock - 終了");

            return ret;
        }

        /// <summary>
        /// PC毎のCPU名をCPU数とあわせて取得します
        /// </summary>
        /// <returns>CPU名情報</returns>
        public static string GetCPUNames()
        {
            // Builds on GetCPUName: the first entry names the processor and the array length
            // counts the instances. For example, ["A", "A"] gives "A x2", a single entry gives
            // just its name, and null or an empty array gives an empty string.
            var cpuNames = GetCPUName();

            if (cpuNames == null || cpuNames.Length == 0) {
                return string.Empty;
            }

            var sb = new StringBuilder();
            sb.Append(cpuNames[0]);

            // Only the first name is printed, so differing processors still appear as that name
            // followed by the count.
            if (cpuNames.Length > 1) {
                sb.Append(" x");
                sb.Append(cpuNames.Length);
                return sb.ToString();
            }

            return sb.ToString();
        }

		/// <summary>
		/// PC毎のCPU名を取得します
		/// </summary>
		/// <returns>CPU名情報</returns>
		public static string[] GetCPUName()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetCPUName - 開始");

            Setup();

            ManagementObjectCollection moc = mcCpu.GetInstances();
            // Slots are filled with the same rule as GetCPUClock: a failed read does not advance
            // index, so slots left unfilled at the end stay null.
            string[] ret = new string[moc.Count];
            int index = 0;

            if (ret.Length == 0) {
                NcUtilLogger.Warning(md, "HardInformation.GetCPUName - CPUの製品名が取得できませんでした。");
                NcUtilLogger.Trace(md, "HardInformation.GetCPUName - 終了:null");
                return null;
            }

            foreach (ManagementObject mo in moc)
            {
                try {
                    ret[index] = (string)mo.Properties["Name"].Value;
                }
                catch (Exception) {
                    NcUtilLogger.WarningL5(md, "HardInformation.GetCPUName - プロセッサ情報：Nameが取得できませんでした。");
                    continue;
                }

                // Strips only leading spaces and tabs. For example, "  A CPU" becomes "A CPU",
                // while trailing blanks stay.
                ret[index] = ret[index].TrimStart((new char[] { ' ', '\t' }));
                index++;
            }

            NcUtilLogger.Trace(md, "HardInformation.GetCPUName - 終了");

            
            return ret;
        }

        /// <summary>
        /// PCの物理メモリ・空き容量（バイト単位）を取得します
        /// </summary>
        /// <returns>PCの物理メモリ・空き容量（バイト単位）</returns>
        public static ulong GetAvailablePhysicalMemory()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetAvailablePhysicalMemory - 開始");
            Setup();

            // The value is in bytes and comes straight from ComputerInfo, with no WMI query.
            ulong ret = localMemInfo.AvailablePhysicalMemory;

            NcUtilLogger.Trace(md, "HardInformation.GetAvailablePhysicalMemory - 終了:{0}", ret);

            return ret;
        }

        /// <summary>
        /// PCの物理メモリ・合計容量（バイト単位）を取得します
        /// </summary>
        /// <returns>PCの物理メモリ・合計容量（バイト単位）</returns>
        public static ulong GetTotalPhysicalMemory()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetTotalPhysicalMemory - 開始");

            Setup();

            ulong ret = localMemInfo.TotalPhysicalMemory;

            NcUtilLogger.Trace(md, "HardInformation.GetTotalPhysicalMemory - 終了:{0}", ret);
            return ret;
        }

        /// <summary>
        /// PCの使用物理メモリ容量（バイト単位）を取得します
        /// </summary>
        /// <returns>PCの使用物理メモリ容量（バイト単位）</returns>
        public static ulong GetUsedPhysicalMemory()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetUsedPhysicalMemory - 開始");

            Setup();

            // Total and available are read as two separate properties and subtracted. For example,
            // 16 GiB total and 10 GiB available give 6 GiB used, in bytes.
            ulong ret = localMemInfo.TotalPhysicalMemory - localMemInfo.AvailablePhysicalMemory;

            NcUtilLogger.Trace(md, "HardInformation.GetUsedPhysicalMemory - 終了:{0}", ret);

            return ret;
        }

        /// <summary>
        /// PCの仮想メモリ・空き容量（バイト単位）を取得します
        /// </summary>
        /// <returns>PCの仮想メモリ・空き容量（バイト単位）</returns>
        public static ulong GetAvailableVirtualMemory()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetAvailableVirtualMemory - 開始");

            Setup();

            ulong ret = 0;

            // If several instances are returned, the loop keeps the last one. FreeVirtualMemory is
            // given in kilobytes, hence the multiplication by 1024: 2,097,152 KB becomes
            // 2,147,483,648 bytes.
            foreach (ManagementObject mo in mcOperatingSystem.GetInstances())
            {
                try
                {
                    // Unboxing to ulong needs a UInt64. If the read fails, ret keeps its earlier
                    // value, which is 0 when nothing was read.
                    ret = (ulong)mo.Properties["FreeVirtualMemory"].Value * 1024;
                }
                catch (Exception)
                {
                    NcUtilLogger.WarningL5(md, "HardInformation.GetAvailableVirtualMemory - OS情報：FreeVirtualMemoryが取得できませんでした。");
                }
            }

            NcUtilLogger.Trace(md, "HardInformation.GetAvailableVirtualMemory - 終了:{0}", ret);

            return ret;
        }

        /// <summary>
        /// PCの仮想メモリ・合計容量（バイト単位）を取得します
        /// </summary>
        /// <returns>PCの仮想メモリ・合計容量（バイト単位）</returns>
        public static ulong GetTotalVirtualMemory()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetTotalVirtualMemory - 開始");

            Setup();

            ulong ret = 0;

            foreach (ManagementObject mo in mcOperatingSystem.GetInstances())
            {
                try
                {
                    // TotalVirtualMemorySize is also in kilobytes and is scaled to bytes the same
                    // way, with the last readable instance winning.
                    ret = (ulong)mo.Properties["TotalVirtualMemorySize"].Value * 1024;
                }
                catch (Exception)
                {
                    NcUtilLogger.WarningL5(md, "HardInformation.GetTotalVirtualMemory - OS情報：TotalVirtualMemorySizeが取得できませんでした。");
                }
            }

            NcUtilLogger.Trace(md, "HardInformation.GetTotalVirtualMemory - 終了:{0}", ret);

            return ret;
        }

        /// <summary>
        /// PCの使用仮想メモリ・容量（バイト単位）を計算し返します
        /// </summary>
        /// <returns>PCの仮想メモリ・使用容量（バイト単位）</returns>
        public static ulong GetUsedVirtualMemory()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetUsedVirtualMemory - 開始");

            Setup();

            ulong ret = 0;

            foreach (ManagementObject mo in mcOperatingSystem.GetInstances())
            {
                // The difference is taken in kilobytes before scaling. For example, 8,000,000 KB
                // total and 3,000,000 KB free give 5,000,000 × 1024 = 5,120,000,000 bytes. There
                // is no try block here, so a missing or differently typed property reaches the
                // caller as an exception, unlike in the two getters above.
                ret = ((ulong)mo.Properties["TotalVirtualMemorySize"].Value - (ulong)mo.Properties["FreeVirtualMemory"].Value) * 1024;
            }

            NcUtilLogger.Trace(md, "HardInformation.GetUsedVirtualMemory - 終了:{0}", ret);

            return ret;
        }

        #endregion

        #region コンピュータシステム情報

        /// <summary>
        /// 製造元、機種、型番、筐体タイプの情報を返します
        /// </summary>
        /// <param name="infNum">情報の種類</param>
        /// <returns>返却情報の文字列</returns>
        public static string GetComputerSystemInformation(ComputerSystem infNum) {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.InformationL5(md, "HardInformation.GetComputerSystemInformation - 開始:infNum={0}", infNum.ToString());

            // The cache is checked before any lock, so a value stored by an earlier call returns
            // without touching WMI. SerialNumber and SystemProduct share the numeric values of
            // IdentifyingNumber and Model, so those aliases read and fill the same cache entries.
            if (hardware.ContainsKey(infNum)) {
                NcUtilLogger.InformationL5(md, "HardInformation.GetComputerSystemInformation - 前回の取得結果:{0}", hardware[infNum]);
                return hardware[infNum];
            }

            Setup();

            // Locking on the cache's SyncRoot serializes this method's WMI queries and the cache
            // writes in the finally block.
            lock (hardware.SyncRoot) {
                ManagementObjectCollection moc = null;
                string value = null;

                try {
                    NcUtilLogger.Trace(md, "HardInformation.GetComputerSystemInformation infNum = {0}", infNum);

                    System.Management.EnumerationOptions eo = new System.Management.EnumerationOptions();
                    // EnumerateDeep makes GetInstances also return instances of subclasses. It is
                    // passed for the computer system and enclosure queries but not for the system
                    // product query.
                    eo.EnumerateDeep = true;

                    switch (infNum) {
                        // BootパーティションのドライブのディスクシリアルNo.を取得
                        // ※別メソッドで行うので抜ける
                        case ComputerSystem.BootPartitionDiskSerial:
                            // This returns from inside the try, so the finally block still runs
                            // with value and moc both null. Nothing is cached here, because
                            // GetBootHddSerial keeps its own cache entry.
                            return GetBootHddSerial();
                        // コンピュータ情報
                        case ComputerSystem.Manufacturer:           if (mcSys == null) { NcUtilLogger.Trace(md, "HardInformation.GetComputerSystemInformation mcSys is null"); return null; }    moc = mcSys.GetInstances(eo);       break;
                        // Manufacturer and Model both query Win32_ComputerSystem. If the class
                        // field is null, the call ends with null before any query runs.
                        case ComputerSystem.Model:                  if (mcSys == null) { NcUtilLogger.Trace(md, "HardInformation.GetComputerSystemInformation mcSys is null"); return null; }    moc = mcSys.GetInstances(eo);       break;
                        case ComputerSystem.IdentifyingNumber:      if (mcSysPrd == null) { NcUtilLogger.Trace(md, "HardInformation.GetComputerSystemInformation mcSysPrd is null"); return null; } moc = mcSysPrd.GetInstances();    break;
                        case ComputerSystem.ChassisTypes:           if (mcSysEnc == null) { NcUtilLogger.Trace(md, "HardInformation.GetComputerSystemInformation mcSysEnc is null"); return null; } moc = mcSysEnc.GetInstances(eo);   break;

                        // Reached only for values outside the named members, such as a cast
                        // integer. moc stays null, so the check below returns null.
                        default:                                    NcUtilLogger.Trace(md, "HardInformation.GetComputerSystemInformation default case");    moc = null;                             break;
                    }

                    if (moc == null) {
                        NcUtilLogger.WarningL5(md, "HardInformation.GetComputerSystemInformation - PCのシステム情報が取得できませんでした。");
                        NcUtilLogger.Trace(md, "HardInformation.GetComputerSystemInformation - 終了 null");
                        return null;
                    }

                    // When several instances exist, value is overwritten on each pass, so the last
                    // readable instance wins.
                    foreach (ManagementObject mo in moc) {
                        if (mo == null) {
                            NcUtilLogger.Trace(md, "HardInformation.GetComputerSystemInformation - mo is null");
                            continue;
                        }

                        switch (infNum) {
                            case ComputerSystem.Manufacturer:
                                try { value = (string)mo.Properties["Manufacturer"].Value; }
                                catch (Exception) {
                                    NcUtilLogger.WarningL5(md, "HardInformation.GetComputerSystemInformation - コンピュータ情報：Manufacturerが取得できませんでした。");
                                    // continue skips this instance and keeps any value taken from
                                    // an earlier one.
                                    continue;
                                }
                                break;

                            case ComputerSystem.Model:
                                var mcModel = mo.Properties["Model"];

                                if (mcModel == null) {
                                    NcUtilLogger.WarningL5(md, "HardInformation.GetComputerSystemInformation Modelの値がnullです。");
                                    // Returns null for the whole call at once instead of trying
                                    // other instances. The finally block still disposes moc.
                                    return null;
                                }

                                value = (string)mcModel.Value;
                                break;

                            case ComputerSystem.IdentifyingNumber:
                                var mcIdentNumber = mo.Properties["IdentifyingNumber"];

                                if (mcIdentNumber == null) {
                                    NcUtilLogger.WarningL5(md, "HardInformation.GetComputerSystemInformation IdentifyingNumberの値がnullです。");
                                    return null;
                                }

                                value = (string)mcIdentNumber.Value;
                                break;

                            case ComputerSystem.ChassisTypes:
                                ushort[] ct;

                                try { ct = (ushort[])mo.Properties["ChassisTypes"].Value; }
                                catch (Exception) {
                                    NcUtilLogger.WarningL5(md, "HardInformation.GetComputerSystemInformation - 物理システム情報：ChassisTypesが取得できませんでした。");
                                    continue;
                                }

                                // Only the first ChassisTypes entry is checked. Codes 8, 9, 10, 14,
                                // 30, 31 and 32 count as notebook, and every other code, or an unknown
                                // one, falls back to desktop. An empty array makes ct[0] throw
                                // IndexOutOfRange. That is not inside the inner try, so the outer
                                // catch logs it and returns null.
                                if (ct[0] == 8 || ct[0] == 9 || ct[0] == 10 || ct[0] == 14 || ct[0] == 30 || ct[0] == 31 || ct[0] == 32) {
                                    // The string GetMessage gives for the key at this moment is
                                    // what gets returned and cached, so later calls receive the
                                    // same text from the cache.
                                    value = NcFixedMessage.GetMessage("HardInformation-Notebook");
                                }
                                else {
                                    value = NcFixedMessage.GetMessage("HardInformation-Desktop");
                                }
                                break;

                            default:
                                value = null;
                                break;
                        }
                    }

                    // A null or an empty value both reach the caller as null.
                    if (string.IsNullOrEmpty(value)) {
                        NcUtilLogger.WarningL5(md, "HardInformation.GetComputerSystemInformation - PCのシステム情報が取得できませんでした。");
                        NcUtilLogger.InformationL5(md, "HardInformation.GetComputerSystemInformation - 終了 null");
                        return null;
                    }

                    NcUtilLogger.InformationL5(md, "HardInformation.GetComputerSystemInformation - 終了:{0}", value);
                    return value; // 取得情報格納変数を返却

                } catch (Exception ex) {
                    // Any exception in the block is logged and turned into null, including ct[0]
                    // on an empty array and a failing GetInstances.
                    NcUtilLogger.ErrorL5(md, "HardInformation.GetComputerSystemInformation - 例外が発生");
                    NcUtilLogger.WriteL5(ex);
                    return null;

                } finally {
                    // The finally block runs on every exit, including the early returns, and it
                    // caches only a non-null value. Overwriting an existing key covers a value
                    // that another path stored first.
                    if (value != null) {
                        if (hardware.ContainsKey(infNum)) {
                            hardware[infNum] = value;
                        }
                        else {
                            hardware.Add(infNum, value);
                        }
                        NcUtilLogger.Trace(md, "HardInformation.GetComputerSystemInformation - 取得結果:{0} を格納", value);
                    }

                    // moc is disposed once a query has produced it, whichever way the method
                    // leaves.
                    if (moc != null) {
                        moc.Dispose();
                    }
                }
            }
        }

        #endregion

        #region BIOS情報

        /// <summary>
        /// 機能一覧を16進数で返します
        /// </summary>
        /// <returns></returns>
        public static string GetBiosCharacteristics()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetBiosCharacteristics - 開始");

            Setup();

            string retValue = "";

            // The last BIOS instance whose property could be read wins, and "" is returned when
            // none succeed. FormatBiosCharacteristics is called outside the try, so an exception
            // it throws reaches the caller.
            foreach (ManagementObject mo in mcBios.GetInstances())
            {
                ushort[] bc;

                try {
                    // Each element is a characteristic code number, which
                    // FormatBiosCharacteristics turns into one bit of a bit set.
                    bc = (ushort[])mo.Properties["BiosCharacteristics"].Value;
                }
                catch (Exception) {
                    NcUtilLogger.WarningL5(md, "HardInformation.GetBiosCharacteristics - BIOS情報：BiosCharacteristicsが取得できませんでした。");
                    continue;
                }

                // 指定されたビット番号のビットを1にした時の 8 バイトの配列から 16 進数の String に変換
                retValue = FormatBiosCharacteristics(bc);
            }

            NcUtilLogger.Trace(md, "HardInformation.GetBiosCharacteristics - 終了");

            return retValue;
        }

        /// <summary>
        /// BIOSの説明を返します
        /// </summary>
        /// <returns></returns>
        public static string GetBiosDescription()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetBiosDescription - 開始");

            string retValue = "";

            Setup();

            foreach (ManagementObject mo in mcBios.GetInstances())
            {
                try
                {
                    // Value.ToString throws when the property is null. The catch logs the failure
                    // and keeps the previous retValue, so the method returns "" when no instance
                    // supplies a description. The BIOS string getters below follow the same
                    // pattern.
                    retValue = mo.Properties["Description"].Value.ToString();
                }
                catch (Exception)
                {
                    NcUtilLogger.WarningL5(md, "HardInformation.GetBiosDescription - BIOS情報：Descriptionが取得できませんでした。");
                }
            }

            NcUtilLogger.Trace(md, "HardInformation.GetBiosDescription - 終了");
            return retValue;
        }

        /// <summary>
        /// BIOSのメーカーを返します
        /// </summary>
        /// <returns></returns>
        public static string GetBiosManufacturer()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetBiosManufacturer - 開始");

            string retValue = "";

            Setup();

            foreach (ManagementObject mo in mcBios.GetInstances())
            {
                try
                {
                    // This is the manufacturer from Win32_BIOS, separate from the
                    // Win32_ComputerSystem manufacturer that GetComputerSystemInformation returns.
                    retValue = mo.Properties["Manufacturer"].Value.ToString();
                }
                catch (Exception)
                {
                    NcUtilLogger.WarningL5(md, "HardInformation.GetBiosManufacturer - BIOS情報：Manufacturerが取得できませんでした。");
                }
            }

            NcUtilLogger.Trace(md, "HardInformation.GetBiosManufacturer - 終了");
            return retValue;
        }

        /// <summary>
        /// バージョン情報で指定されたBIOSの名前を返します
        /// </summary>
        /// <returns></returns>
        public static string GetBiosName()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetBiosName - 開始");

            string retValue = "";

            Setup();

            foreach (ManagementObject mo in mcBios.GetInstances())
            {
                try
                {
                    // The same last-instance-wins rule applies; an instance whose Name cannot be
                    // read leaves the earlier result in place.
                    retValue = mo.Properties["Name"].Value.ToString();
                }
                catch (Exception)
                {
                    NcUtilLogger.WarningL5(md, "HardInformation.GetBiosName - BIOS情報：Nameが取得できませんでした。");
                }
            }

            NcUtilLogger.Trace(md, "HardInformation.GetBiosName - 終了");
            return retValue;
        }

        /// <summary>
        /// BIOS がリリースされた日付を返します
        /// </summary>
        /// <returns></returns>
        public static string GetBiosReleaseDate()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetBiosReleaseDate - 開始");

            string retValue = "";

            Setup();

            foreach (ManagementObject mo in mcBios.GetInstances())
            {
                try
                {
                    // ReleaseDate is a WMI datetime, so the text is returned in its raw DMTF form
                    // and is not converted to a DateTime.
                    retValue = mo.Properties["ReleaseDate"].Value.ToString();
                }
                catch (Exception)
                {
                    NcUtilLogger.WarningL5(md, "HardInformation.GetBiosReleaseDate - BIOS情報：ReleaseDateが取得できませんでした。");
                }
            }
            NcUtilLogger.Trace(md, "HardInformation.GetBiosReleaseDate - 終了");
            return retValue;
        }

        /// <summary>
        /// BIOS のシリアル番号を返します
        /// </summary>
        /// <returns></returns>
        public static string GetBiosSerialNumber()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetBiosSerialNumber - 開始");

            string retValue = "";

            Setup();

            foreach (ManagementObject mo in mcBios.GetInstances())
            {
                try
                {
                    // This serial comes from Win32_BIOS and is separate from the IdentifyingNumber
                    // read by GetComputerSystemInformation and from the disk serial read by
                    // GetBootHddSerial.
                    retValue = mo.Properties["SerialNumber"].Value.ToString();
                }
                catch (Exception)
                {
                    NcUtilLogger.WarningL5(md, "HardInformation.GetBiosSerialNumber - BIOS情報：SerialNumberが取得できませんでした。");
                }
            }

            NcUtilLogger.Trace(md, "HardInformation.GetBiosSerialNumber - 終了");
            return retValue;
        }

        /// <summary>
        /// SMBIOS のファームウェアのバージョン番号を返します
        /// </summary>
        /// <returns></returns>
        public static string GetSMBIOSBIOSVersion()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetSMBIOSBIOSVersion - 開始");

            string retValue = "";

            Setup();

            foreach (ManagementObject mo in mcBios.GetInstances())
            {
                try
                {
                    retValue = mo.Properties["SMBIOSBIOSVersion"].Value.ToString();
                }
                catch (Exception)
                {
                    NcUtilLogger.WarningL5(md, "HardInformation.GetSMBIOSBIOSVersion - BIOS情報：SMBIOSBIOSVersionが取得できませんでした。");
                }
            }

            NcUtilLogger.Trace(md, "HardInformation.GetSMBIOSBIOSVersion - 終了");
            return retValue;
        }

        /// <summary>
        /// システム管理 BIOS (SMBIOS) のメジャー リリース番号を返します
        /// </summary>
        /// <returns></returns>
        public static string GetSMBIOSMajorVersion()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetSMBIOSMajorVersion - 開始");

            Setup();

            string retValue = "";

            foreach (ManagementObject mo in mcBios.GetInstances())
            {
                try
                {
                    // SMBIOSMajorVersion is numeric, so ToString yields decimal digits; for
                    // example, 3 becomes "3".
                    retValue = mo.Properties["SMBIOSMajorVersion"].Value.ToString();
                }
                catch (Exception)
                {
                    NcUtilLogger.WarningL5(md, "HardInformation.GetSMBIOSMajorVersion - BIOS情報：SMBIOSMajorVersionが取得できませんでした。");
                }
            }

            NcUtilLogger.Trace(md, "HardInformation.GetSMBIOSMajorVersion - 終了");
            return retValue;
        }

        /// <summary>
        /// システム管理 BIOS (SMBIOS) のマイナー リリース番号を返します
        /// </summary>
        /// <returns></returns>
        public static string GetSMBIOSMinorVersion()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetSMBIOSMinorVersion - 開始");

            Setup();

            string retValue = "";

            foreach (ManagementObject mo in mcBios.GetInstances())
            {
                try
                {
                    // The minor number comes back as its own string, so major 2 and minor 7 arrive
                    // as "2" and "7", and callers join them.
                    retValue = mo.Properties["SMBIOSMinorVersion"].Value.ToString();
                }
                catch (Exception)
                {
                    NcUtilLogger.WarningL5(md, "HardInformation.GetSMBIOSMinorVersion - BIOS情報：SMBIOSMinorVersionが取得できませんでした。");
                }
            }

            NcUtilLogger.Trace(md, "HardInformation.GetSMBIOSMinorVersion - 終了");
            return retValue;
        }

        /// <summary>
        /// ソフトウェア要素 ID を返します
        /// </summary>
        /// <returns></returns>
        public static string GetBiosSoftwareElementID()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetBiosSoftwareElementID - 開始");

            Setup();

            string retValue = "";

            foreach (ManagementObject mo in mcBios.GetInstances())
            {
                try
                {
                    retValue = mo.Properties["SoftwareElementID"].Value.ToString();
                }
                catch (Exception)
                {
                    NcUtilLogger.WarningL5(md, "HardInformation.GetBiosSoftwareElementID - BIOS情報：SoftwareElementIDが取得できませんでした。");
                }
            }

            NcUtilLogger.Trace(md, "HardInformation.GetBiosSoftwareElementID - 終了");
            return retValue;
        }

        /// <summary>
        /// ソフトウェア要素の状態を返します
        /// </summary>
        /// <returns></returns>
        public static string GetBiosSoftwareElementState()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetBiosSoftwareElementState - 開始");

            Setup();

            string retValue = "";

            foreach (ManagementObject mo in mcBios.GetInstances())
            {
                try
                {
                    // SoftwareElementState is a numeric code and is returned as decimal text,
                    // without being mapped to a name.
                    retValue = mo.Properties["SoftwareElementState"].Value.ToString();
                }
                catch (Exception)
                {
                    NcUtilLogger.WarningL5(md, "HardInformation.GetBiosSoftwareElementState - BIOS情報：SoftwareElementStateが取得できませんでした。");
                }
            }

            NcUtilLogger.Trace(md, "HardInformation.GetBiosSoftwareElementState - 終了");
            return retValue;
        }

        /// <summary>
        /// BIOSのバージョン情報を返します
        /// </summary>
        /// <returns></returns>
        public static string GetBiosVersion()
        {
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetBiosVersion - 開始");

            Setup();

            string retValue = "";

            foreach (ManagementObject mo in mcBios.GetInstances())
            {
                try
                {
                    // Unlike the SMBIOS getters above, this reads Version and turns it into text
                    // with ToString, keeping the last instance that could be read.
                    retValue = mo.Properties["Version"].Value.ToString();
                }
                catch (Exception)
                {
                    NcUtilLogger.WarningL5(md, "HardInformation.GetBiosVersion - BIOS情報：Versionが取得できませんでした。");
                }
            }

            NcUtilLogger.Trace(md, "HardInformation.GetBiosVersion - 終了");
            return retValue;
        }

        /// <summary>
        /// Win32_BIOSのBiosCharacteristics
        /// 指定されたビット番号のビットを1にした時の 8 バイトの配列から 16 進数の String に変換
        /// </summary>
        /// <param name="biosCharacteristics">変換元となるBiosCharacteristicsの配列</param>
        /// <returns></returns>
        private static string FormatBiosCharacteristics(ushort[] biosCharacteristics)
        {
            // Builds a 256-bit set in 32 bytes, with byte 0 the most significant. Code n sets bit
            // n−1, counted from the lowest bit of the last byte.
            byte[] tmpArr = new byte[32];

            for (int tmpLoop = 0; tmpLoop < 32; tmpLoop++)
            {
                tmpArr[tmpLoop] = 0;
            }

            int tmpData = 0, bufIndex = 0, shifter = 0;

            for(int bcIndex = 0; bcIndex < biosCharacteristics.Length; bcIndex++)
            {
                tmpData = biosCharacteristics[bcIndex];

                // Worked cases: code 3 gives bufIndex 31 and shifter 3, so tmpArr[31] |= 0x04;
                // code 8 gives bufIndex 30 and shifter 0, so tmpArr[31] |= 0x80; code 9 gives
                // bufIndex 30 and shifter 1, so tmpArr[30] |= 0x01.
                bufIndex = 31 - (tmpData / 8);

                shifter = tmpData % 8;

                // A shifter of 0 means the code is a multiple of 8, and its bit is the top bit of
                // the next byte to the right. Codes 1 to 256 stay in range. Code 0 would index
                // tmpArr[32], and codes from 257 upward give a negative index, so both throw
                // IndexOutOfRangeException.
                if(shifter==0)
                {
                    tmpArr[bufIndex + 1] |= 0x80;
                }
                else
                {
                    tmpArr[bufIndex] |= (byte)(1 << (shifter-1));
                }
            }
            StringBuilder boigBuf = new StringBuilder();

            // The output is 64 uppercase hex digits, with a space after bytes 7, 15 and 23, giving
            // four groups of 16 digits. With only code 3 set, the last group ends in "04".
            for (int vpIndex = 0; vpIndex < tmpArr.Length; vpIndex++)
            {
                boigBuf.AppendFormat("{0:X2}", tmpArr[vpIndex]);

                if((vpIndex==7)|(vpIndex==15)|(vpIndex==23))
                {
                    boigBuf.Append(" ");
                }
            }

            return boigBuf.ToString();
        }

        /// <summary>
        /// Bootパティションドライブのディスクシリアル番号を返却します（SSD容量低減のために一時的に対応）
        /// </summary>
        /// <returns>Bootパーティションドライブのディスクシリアル番号</returns>
        public static string GetBootHddSerial()
        {
            // When called directly, this runs outside GetComputerSystemInformation's lock. The
            // cache is checked first, as there.
            var md = MethodBase.GetCurrentMethod();
            NcUtilLogger.Trace(md, "HardInformation.GetHddSerial - 開始");

            if (hardware.ContainsKey(ComputerSystem.BootPartitionDiskSerial)) {
                NcUtilLogger.Trace(md, "HardInformation.GetHddSerial - 前回の取得結果:{0}", hardware[ComputerSystem.BootPartitionDiskSerial]);
                return hardware[ComputerSystem.BootPartitionDiskSerial];
            }

            Setup();

            // 指定したディスクの Serial No を返す
            string ret = null;
            try {

                // For each physical disk, the code first checks whether it holds the boot
                // partition and then reads the serial of its physical media. The first disk that
                // yields an acceptable serial ends the search.
                foreach (ManagementObject disk in mcDisk.GetInstances()) {
                    //物理ディスクのループ
                    object deviceId = disk["DeviceID"];

                    if (deviceId != null) {
                        // Single quotes are escaped with a backslash so that the DeviceID can sit
                        // inside the quoted WQL object path below.
                        string scsi = deviceId.ToString().Trim();
                        bool hddBootFlag = false;

                        //ブートパーティションであるか調査
                        System.Management.ManagementObjectSearcher findPartition = new System.Management.ManagementObjectSearcher(
                            "REFERENCES OF " + @"{Win32_DiskDrive.DeviceID='" + scsi.Replace("'", "\\'") + @"'} "
                            + "WHERE ResultClass=Win32_DiskDriveToDiskPartition");

                        // Each result is a Win32_DiskDriveToDiskPartition association whose
                        // Dependent holds the partition's object path. Opening a ManagementObject
                        // on that path exposes BootPartition.
                        foreach (ManagementObject partition in findPartition.Get()) {
                            ManagementObject partitionObject;

                            try {
                                partitionObject = new ManagementObject(partition["Dependent"].ToString());
                            }
                            catch (Exception) {
                                NcUtilLogger.WarningL5(md, "HardInformation.GetHddSerial - パーティション情報：Dependentを取得できませんでした");
                                continue;
                            }

                            object bootFlag = partitionObject["BootPartition"];

                            if (bootFlag != null) {
                                try {
                                    // Text such as "True" parses to true and ends the partition
                                    // loop. Unparsable text is ignored, and the next partition is
                                    // checked.
                                    hddBootFlag = Boolean.Parse(bootFlag.ToString().Trim());

                                    if (hddBootFlag) {
                                        break; //見つかったらクエリー終了
                                    }
                                }
                                catch (FormatException) {
                                    // Boolへのparse失敗。
                                    // とくに何もしない
                                }
                            }
                        }

                        // Only a disk found to hold the boot partition goes on to the media query;
                        // other disks are skipped.
                        if (hddBootFlag) {
                            //ドライブ番号取得
                            System.Management.ManagementObjectSearcher findDrive = new System.Management.ManagementObjectSearcher(
                            "REFERENCES OF " + @"{Win32_DiskDrive.DeviceID='" + scsi.Replace("'", "\\'") + @"'} "
                                + "WHERE ResultClass=Win32_DiskDrivePhysicalMedia");

                            // The Antecedent of each Win32_DiskDrivePhysicalMedia association is
                            // the physical media path whose SerialNumber is read.
                            foreach (ManagementObject drive in findDrive.Get()) {
                                ManagementObject driveObject;

                                try {
                                    driveObject = new ManagementObject(drive["Antecedent"].ToString());
                                }
                                catch (Exception) {
                                    NcUtilLogger.WarningL5(md, "HardInformation.GetHddSerial - ディスクドライブ情報：Antecedentを取得できませんでした");
                                    continue;
                                }

                                object serialNo = driveObject["SerialNumber"];

                                if (serialNo != null) {
                                    // Trim removes surrounding whitespace first, so only control
                                    // characters that remain afterwards cause a rejection.
                                    string noString = serialNo.ToString().Trim();

                                    if (IsInvalidSerialNo(noString)) {
                                        // 制御コードが入って取れるので無視
                                        NcUtilLogger.Information(md, "HardInformation.GetHddSerial - 制御コードが含まれるため無視");
                                    }
                                    else {
                                        ret = noString;
                                        break; //クエリー終了
                                    }
                                }
                            }

                            // The break above leaves only the media loop; this one also ends the
                            // disk loop once a serial has been found.
                            if (!string.IsNullOrEmpty(ret)) {
                                NcUtilLogger.Trace(md, "HardInformation.GetHddSerial - HDDシリアル番号を取得したためループ終了");
                                break; //ループ終了
                            }
                        }
                    }
                }
            }
            catch {
                // Any failure, including a null mcDisk, returns null without caching anything, so
                // the next call searches again.
                NcUtilLogger.Trace(md, "HardInformation.GetHddSerial - 例外が発生");
                return null;
            }

            NcUtilLogger.Trace(md, "HardInformation.GetHddSerial - 終了");

            // Only a non-empty serial is cached; after a null result, the next call runs the whole
            // search again.
            if (!string.IsNullOrEmpty(ret)) {
                if (hardware.ContainsKey(ComputerSystem.BootPartitionDiskSerial)) {
                    hardware[ComputerSystem.BootPartitionDiskSerial] = ret;
                }
                else {
                    hardware.Add(ComputerSystem.BootPartitionDiskSerial, ret);
                }
                NcUtilLogger.Trace(md, "HardInformation.GetHddSerial - 取得結果:{0}", hardware[ComputerSystem.BootPartitionDiskSerial]);
            }

            return ret;
        }

        /// <summary>
        /// HDDのシリアルに想定外の（制御コード）が含まれるかを判定する
        /// </summary>
        /// <param name="value">判定対象文字列</param>
        /// <returns></returns>
        private static bool IsInvalidSerialNo(string value)
        {
            foreach (int ch in value.ToCharArray()) {
                // 制御コードは無視する
                if (0 <= ch && ch <= 31) {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
