/*
 * Wraps a native configuration library that is loaded at run time and exposes its exported
 * functions as instance methods returning the library's own result codes. LoadDllLibrary loads the
 * module, resolves and runs its initialization export, and keeps the module handle in bzConfig.
 * Each SC_ wrapper either reads that shared handle or forwards to one that does, and
 * FreeDllLibrary runs the termination export, unloads the module and clears the handle. A wrapper
 * returns -92 (false for the boolean ones) while no handle is held. Otherwise it looks its export
 * up by name on every call, returns -91 if the lookup fails, or else wraps the function pointer in
 * a typed delegate, calls it and passes the result back unchanged. Wrappers that exchange arrays
 * allocate unmanaged buffers, copy their contents into managed lists or byte arrays and free them,
 * while the ZC_ methods at the end bypass the library and forward to BzConfigFunction.
 */
namespace Melvato.BzProduct.Process.Agent.BzConfig {
    using Melvato.Common;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Runtime.InteropServices.ComTypes;
    using System.Reflection;

    /// <summary>
    /// The class has no finalizer and does not implement IDisposable, so a module loaded by
    /// LoadDllLibrary stays mapped until FreeDllLibrary is called on the same instance. The handle
    /// field and the three Kernel32 imports are protected, so a derived class shares the same
    /// handle and can reuse the imports.
    /// </summary>
    public class UseBzConfig
    {
        /// <summary>
        /// Module handle returned by LoadLibrary, where IntPtr.Zero means nothing is loaded. Within
        /// this class it is assigned only in LoadDllLibrary and cleared on each of its failure
        /// paths and in FreeDllLibrary. So once LoadDllLibrary has returned, a nonzero value means
        /// the initialization export returned 0.
        /// </summary>
        protected IntPtr bzConfig;

        //==============================================================================
        // Win32API
        //==============================================================================
        /// <summary>
        /// ライブラリのロード
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [DllImport("Kernel32.dll", SetLastError = true)]
        protected static extern IntPtr LoadLibrary(string fileName);

        /// <summary>
        /// ライブラリの解放
        /// </summary>
        /// <param name="module"></param>
        /// <returns></returns>
        [DllImport("Kernel32.dll", SetLastError = true)]
        protected static extern bool FreeLibrary(IntPtr module);

        /// <summary>
        /// 関数のアドレス取得
        /// </summary>
        /// <param name="module"></param>
        /// <param name="procName"></param>
        /// <returns></returns>
        [DllImport("Kernel32.dll", SetLastError = true)]
        protected static extern IntPtr GetProcAddress(IntPtr module, string procName);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UseBzConfig()
        {
            // The constructor does no native work. A new instance answers -92 (or false) from
            // every SC_ wrapper until LoadDllLibrary succeeds.
            this.bzConfig = IntPtr.Zero;
        }

        /// <summary>
        /// DLLロード
        /// </summary>
        /// <returns></returns>
        public bool LoadDllLibrary()
        {
            // The current MethodBase is captured only so NcLogger can tag each message with the
            // method that wrote it; every wrapper below opens the same way.
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // A second call while a handle is held logs a trace and reports success without
            // calling LoadLibrary again. The module's load count therefore rises once per instance
            // however often this is called, which keeps it in step with the single FreeLibrary in
            // FreeDllLibrary.
            if (bzConfig != IntPtr.Zero) {
                NcLogger.Trace(me, "既にDLLがロードされています。");
                return true;
            }

            //DLLロード
            bzConfig = LoadLibrary("SKCONFIG.DLL");
            // LoadLibrary returns NULL when the file cannot be found or mapped. The handle then
            // stays at zero, so the method can simply be called again later with no cleanup
            // needed.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Error(me, "DLLのロードに失敗しました。");
                return false;
            }

            //初期化
            IntPtr ptr = GetProcAddress(bzConfig, "SC_Initialize");
            // Without the initialization export the module is not used at all. It is unloaded and
            // the handle reset before false is returned, so no wrapper can later call into a
            // library that was never initialized.
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                FreeLibrary(bzConfig);
                bzConfig = IntPtr.Zero;
                return false;
            }

            int ret;
            // GetDelegateForFunctionPointer turns the raw export address into a callable delegate.
            // None of the delegate types in this class carries an UnmanagedFunctionPointer
            // attribute, so each call uses the platform's default unmanaged calling convention.
            SC_Initialize_Delegate initialize = (SC_Initialize_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_Initialize_Delegate));
            ret = initialize();
            // Only 0 counts as success; any other result, positive or negative, is treated as
            // failure. For example, an initialization result of 1 logs an error, unloads the
            // module, sets bzConfig back to IntPtr.Zero and returns false.
            if (ret != 0) {
                NcLogger.Error(me, "初期化処理に失敗しました。");
                FreeLibrary(bzConfig);
                bzConfig = IntPtr.Zero;
                return false;
            }

            // Success leaves the handle set, and that handle is the state every SC_ wrapper tests
            // before calling into the library.
            return true;
        }
        /// <summary>
        /// DLLアンロード
        /// </summary>
        public void FreeDllLibrary()
        {
            // Unlike LoadDllLibrary, this logs at information level rather than error when nothing
            // is loaded.
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // With no handle the method only logs and returns, so calling it twice, or before any
            // successful load, has no native effect.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return;
            }

            //終了処理
            IntPtr ptr = GetProcAddress(bzConfig, "SC_Terminate");
            // The termination export is optional. If it is missing the library is still unloaded,
            // and when it exists its Int32 result is not examined, so unloading goes ahead
            // whatever it reports.
            if (ptr != IntPtr.Zero) {
                SC_Terminate_Delegate terminate = (SC_Terminate_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_Terminate_Delegate));
                terminate();
            }

            //DLLアンロード
            FreeLibrary(bzConfig);
            // Clearing the handle makes later wrappers return -92 instead of calling into an
            // unmapped module, and lets a later LoadDllLibrary call load and initialize the
            // library afresh.
            bzConfig = IntPtr.Zero;
        }

        /// <summary>
        /// Signature of the initialization export: no arguments and an Int32 result, of which
        /// LoadDllLibrary accepts only 0.
        /// </summary>
        private delegate Int32 SC_Initialize_Delegate();
        /// <summary>
        /// 終了処理
        /// </summary>
        /// <returns></returns>
        private delegate Int32 SC_Terminate_Delegate();

        /// <summary>
        /// No-argument export whose Int32 result is returned unchanged. The wrapper itself produces
        /// only -92 and -91; every other value is the library's.
        /// </summary>
        private delegate Int32 SC_CheckFileDeletionError_Delegate();
        /// <summary>
        /// 削除失敗(再起動時に削除)ファイル確認
        /// </summary>
        /// <returns></returns>
        public Int32 SC_CheckFileDeletionError()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // This check runs before any lookup, so after FreeDllLibrary the method returns -92
            // rather than touching freed memory.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_CheckFileDeletionError");
            // The export address is not cached between calls, so each call pays for one
            // GetProcAddress lookup. It also means a module reloaded by LoadDllLibrary is resolved
            // afresh.
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_CheckFileDeletionError_Delegate checkFileDeletionError = (SC_CheckFileDeletionError_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_CheckFileDeletionError_Delegate));
            // No logging happens on a nonzero library result; the caller sees the raw value and
            // must interpret it.
            ret = checkFileDeletionError();
            return ret;
        }

        /// <summary>
        /// Native signature: three pointers to caller-allocated arrays (disk numbers,
        /// boot-partition numbers and fixed-width UTF-16 messages), followed by eight Int32 values
        /// passed by reference. The library can read and overwrite those eight values in the
        /// caller's own variables.
        /// </summary>
        private delegate Int32 SC_GetBootPartitionInfo_Delegate(
            IntPtr disk,
            IntPtr bootPartition,
            IntPtr message,
            ref Int32 dlg,
            ref Int32 timeout,
            ref Int32 defaultDisk,
            ref Int32 defaultBootPartition,
            ref Int32 oneTimeDisk,
            ref Int32 oneTimeBootPartition,
            ref Int32 currentDisk,
            ref Int32 currentPartition);
        /// <summary>
        /// 複数OS起動情報取得
        /// </summary>
        /// <param name="diskList"></param>
        /// <param name="bootPartitionList"></param>
        /// <param name="messageList"></param>
        /// <param name="dlg"></param>
        /// <param name="timeout"></param>
        /// <param name="defaultDisk"></param>
        /// <param name="defaultBootPartition"></param>
        /// <param name="oneTimeDisk"></param>
        /// <param name="oneTimeBootPartition"></param>
        /// <param name="currentDisk"></param>
        /// <param name="currentPartition"></param>
        /// <returns></returns>
        public Int32 SC_GetBootPartitionInfo(
            out List<Int32> diskList,
            out List<Int32> bootPartitionList,
            out List<string> messageList,
            ref Int32 dlg,
            ref Int32 timeout,
            ref Int32 defaultDisk,
            ref Int32 defaultBootPartition,
            ref Int32 oneTimeDisk,
            ref Int32 oneTimeBootPartition,
            ref Int32 currentDisk,
            ref Int32 currentPartition)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();
            // All three out lists start as null. The -92 and -91 paths hand back null lists, while
            // any path that reaches the native call hands back lists of exactly eight entries
            // each.
            diskList          = null;
            bootPartitionList = null;
            messageList       = null;

            // On this early return the eight ref values reach neither the library nor any
            // assignment, so the caller's variables keep what they held.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            // This initial 0 is overwritten by the native call; every path that returns ret makes
            // that call first.
            Int32 ret = 0;

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetBootPartitionInfo");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            // Slot count for all three arrays. Each buffer below is sized from it, and the
            // read-back loop visits exactly this many slots.
            Int32 COMMON_GET_BOOT_PARTITION_MAX = 8;//起動パーティション情報最大取得数
            // Width of one message slot in UTF-16 code units: 32 + 32 + 1 = 65, so the whole
            // message block is 65 × 2 bytes × 8 slots = 1040 bytes.
            Int32 WLC_USEINFO_MSG_MAX           = 32 + 32 + 1; //文字列の最大要素数

            // Each numeric array holds eight 4-byte Int32 slots, 4 × 8 = 32 bytes. The library
            // receives only the address, so it must stay within these sizes.
            IntPtr disk          = Marshal.AllocHGlobal(4 * COMMON_GET_BOOT_PARTITION_MAX);
            IntPtr bootPartition = Marshal.AllocHGlobal(4 * COMMON_GET_BOOT_PARTITION_MAX);
            // The 1040-byte message block holds the eight fixed-width slots back to back, with
            // slot i starting at byte 130 × i.
            IntPtr message       = Marshal.AllocHGlobal(WLC_USEINFO_MSG_MAX * 2 * COMMON_GET_BOOT_PARTITION_MAX);

            SC_GetBootPartitionInfo_Delegate getBootPartitionInfo = (SC_GetBootPartitionInfo_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetBootPartitionInfo_Delegate));
            // dlg, timeout and the six disk and partition numbers are forwarded by reference.
            // Values the library writes to them land directly in the caller's variables.
            ret = getBootPartitionInfo(
                disk,
                bootPartition,
                message,
                ref dlg,
                ref timeout,
                ref defaultDisk,
                ref defaultBootPartition,
                ref oneTimeDisk,
                ref oneTimeBootPartition,
                ref currentDisk,
                ref currentPartition);


            // The lists are built after the call whether ret is zero or not, so their contents on
            // a nonzero result are whatever the buffers hold at that point.
            diskList = new List<Int32>();
            bootPartitionList = new List<Int32>();
            messageList = new List<string>();

            //メッセージをまとめて読み込み
            Byte[] binMessage = new Byte[WLC_USEINFO_MSG_MAX * 2 * COMMON_GET_BOOT_PARTITION_MAX];
            // The whole message block is copied in one pass and decoded as UTF-16 little-endian
            // via Encoding.Unicode. This gives a 520-character string in which slot i starts at
            // character 65 × i.
            Marshal.Copy(message, binMessage, 0, (WLC_USEINFO_MSG_MAX * 2) * COMMON_GET_BOOT_PARTITION_MAX);
            string stringMessage = System.Text.Encoding.Unicode.GetString(binMessage);


            // For slot i the loop reads the Int32 at byte offset 4 × i of each numeric array. For
            // example, i = 3 reads bytes 12–15 of disk and of bootPartition, so both lists keep
            // the same slot order as the native arrays.
            for (Int32 i = 0; i < COMMON_GET_BOOT_PARTITION_MAX; i++)
            {
                Int32 tempDisk = Marshal.ReadInt32(disk, i * 4);
                diskList.Add(tempDisk);

                Int32 tempBootPartition = Marshal.ReadInt32(bootPartition, i * 4);
                bootPartitionList.Add(tempBootPartition);

                //文字列の区切りが判らないので、末尾の空白を削る。
                string tempMessage = stringMessage.Substring(WLC_USEINFO_MSG_MAX * i, WLC_USEINFO_MSG_MAX).TrimEnd('\0');
                // Substring(65 × i, 65) cuts out slot i, which for i = 2 is characters 130 through
                // 194. TrimEnd('\0') strips only trailing NULs, so a slot holding "ABC" followed
                // by 62 NULs becomes "ABC", and an all-NUL slot becomes an empty string.
                messageList.Add(tempMessage);
            }

            // The three unmanaged buffers are released only after every managed copy has been
            // taken, so the lists no longer refer to native memory.
            Marshal.FreeHGlobal(disk);
            Marshal.FreeHGlobal(bootPartition);
            Marshal.FreeHGlobal(message);

            // The native result comes back last, after the lists are built. Callers need to check
            // it before trusting the list contents.
            return ret;
        }

        /// <summary>
        /// Both values go to the library by value, so nothing is written back to the caller.
        /// </summary>
        private delegate Int32 SC_SetOneTimeBootPartition_Delegate(Int32 disk, Int32 bootPartition);
        /// <summary>
        /// 複数OSワンタイムブート情報設定
        /// </summary>
        /// <param name="disk"></param>
        /// <param name="bootPartition"></param>
        /// <returns></returns>
        public Int32 SC_SetOneTimeBootPartition(Int32 disk, Int32 bootPartition)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // On this path the disk and partition numbers never reach the library.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetOneTimeBootPartition");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetOneTimeBootPartition_Delegate setOneTimeBootPartition = (SC_SetOneTimeBootPartition_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetOneTimeBootPartition_Delegate));
            // disk and bootPartition are forwarded without range checks, so any validation of them
            // happens in the library.
            ret = setOneTimeBootPartition(disk, bootPartition);

            return ret;
        }

        /// <summary>
        /// path is marshaled as a NUL-terminated UTF-16 copy that lives only for the duration of
        /// the call. The library therefore cannot keep a pointer to it.
        /// </summary>
        private delegate Int32 SC_GetClientEnv_Delegate([MarshalAs(UnmanagedType.LPWStr)] string path);
        /// <summary>
        /// クライアント設定情報取得
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public Int32 SC_GetClientEnv(string path)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // An unloaded library leaves the given path unused and returns -92.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetClientEnv");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetClientEnv_Delegate getClientEnv = (SC_GetClientEnv_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetClientEnv_Delegate));
            // Only the path goes in. Whatever the library does with it shows up here only as the
            // Int32 result.
            ret = getClientEnv(path);
            return ret;
        }

        /// <summary>
        /// Same one-way UTF-16 marshaling and the same native shape as the get variant above; the
        /// two differ only in the export name resolved.
        /// </summary>
        private delegate Int32 SC_SetClientEnv_Delegate([MarshalAs(UnmanagedType.LPWStr)] string path);
        /// <summary>
        /// クライアント設定情報設定
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public Int32 SC_SetClientEnv(string path)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The path is not examined before this check, so an empty or null path still yields
            // -92 when nothing is loaded.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetClientEnv");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetClientEnv_Delegate setClientEnv = (SC_SetClientEnv_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetClientEnv_Delegate));
            // The result is passed back as is, without the path being logged or recorded.
            ret = setClientEnv(path);
            return ret;
        }

        /// <summary>
        /// No-argument export whose whole answer is its Int32 return value.
        /// </summary>
        private delegate Int32 SC_GetObjectMode_Delegate();
        /// <summary>
        /// オブジェクトモード取得
        /// </summary>
        /// <returns></returns>
        public Int32 SC_GetObjectMode()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // When this returns -92 or -91, those values share the same Int32 range as any mode
            // value the library returns.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetObjectMode");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetObjectMode_Delegate getObjectMode = (SC_GetObjectMode_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetObjectMode_Delegate));
            // The return value doubles as the mode, so callers must treat -92 and -91 as this
            // wrapper's failure codes when reading it.
            ret = getObjectMode();
            return ret;
        }

        /// <summary>
        /// No-argument export; no confirmation or bookkeeping happens on the managed side.
        /// </summary>
        private delegate Int32 SC_ClientUninstall_Delegate();
        /// <summary>
        /// クライアントアンインストール
        /// </summary>
        /// <returns></returns>
        public Int32 SC_ClientUninstall()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // With no library loaded nothing is attempted and -92 is returned, so callers can rely
            // on the code to see whether the call was made.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_ClientUninstall");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_ClientUninstall_Delegate clientUninstall = (SC_ClientUninstall_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_ClientUninstall_Delegate));
            // The export is invoked as soon as it is resolved, and its Int32 result is the only
            // feedback.
            ret = clientUninstall();
            return ret;
        }

        /// <summary>
        /// No-argument setter; the matching delete call below resolves a different export with the
        /// same shape.
        /// </summary>
        private delegate Int32 SC_SetAgRuleUninstallFlg_Delegate();
        /// <summary>
        /// 規則対象外フラグ設定
        /// </summary>
        /// <returns></returns>
        public Int32 SC_SetAgRuleUninstallFlg()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // Returns before any native effect, so a -92 here means the flag was not touched by
            // this call.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetAgRuleUninstallFlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetAgRuleUninstallFlg_Delegate setAgRuleUninstallFlg = (SC_SetAgRuleUninstallFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetAgRuleUninstallFlg_Delegate));
            // The library decides what setting means; this side returns only its code.
            ret = setAgRuleUninstallFlg();
            return ret;
        }

        /// <summary>
        /// No-argument counterpart to SC_SetAgRuleUninstallFlg, resolved under its own export name.
        /// </summary>
        private delegate Int32 SC_DeleteAgRuleUninstallFlg_Delegate();
        /// <summary>
        /// 規則対象外フラグ削除
        /// </summary>
        /// <returns></returns>
        public Int32 SC_DeleteAgRuleUninstallFlg()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // As with the setter, -92 here means the call never reached the library.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_DeleteAgRuleUninstallFlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_DeleteAgRuleUninstallFlg_Delegate deleteAgRuleUninstallFlg = (SC_DeleteAgRuleUninstallFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_DeleteAgRuleUninstallFlg_Delegate));
            // The result is forwarded unchanged, so no check is made of whether the flag existed
            // before.
            ret = deleteAgRuleUninstallFlg();
            return ret;
        }

        /// <summary>
        /// No-argument export that the library treats as one combined set operation; only one
        /// native call is made.
        /// </summary>
        private delegate Int32 SC_SetAgRuleAndDeleteRegUninstallFlg_Delegate();
        /// <summary>
        /// 規則対象外フラグ、アンインストール時レジストリ削除フラグ設定
        /// </summary>
        /// <returns></returns>
        public Int32 SC_SetAgRuleAndDeleteRegUninstallFlg()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // Nothing is set on the -92 path, and no partial state arises because there is only
            // the one native call.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetAgRuleAndDeleteRegUninstallFlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetAgRuleAndDeleteRegUninstallFlg_Delegate setAgRuleAndDeleteRegUninstallFlg = (SC_SetAgRuleAndDeleteRegUninstallFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetAgRuleAndDeleteRegUninstallFlg_Delegate));
            // One call covers both flags named in the export; the wrapper cannot report on them
            // separately.
            ret = setAgRuleAndDeleteRegUninstallFlg();
            return ret;
        }

        /// <summary>
        /// No-argument counterpart of the combined set above.
        /// </summary>
        private delegate Int32 SC_DeleteAgRuleAndDeleteRegUninstallFlg_Delegate();
        /// <summary>
        /// 規則対象外フラグ、アンインストール時レジストリ削除フラグ削除
        /// </summary>
        /// <returns></returns>
        public Int32 SC_DeleteAgRuleAndDeleteRegUninstallFlg()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // Returns -92 with no native call made.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_DeleteAgRuleAndDeleteRegUninstallFlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_DeleteAgRuleAndDeleteRegUninstallFlg_Delegate deleteAgRuleAndDeleteRegUninstallFlg = (SC_DeleteAgRuleAndDeleteRegUninstallFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_DeleteAgRuleAndDeleteRegUninstallFlg_Delegate));
            // A single native call clears the combined flags, and its result is returned
            // unchanged.
            ret = deleteAgRuleAndDeleteRegUninstallFlg();
            return ret;
        }

        /// <summary>
        /// Another combined no-argument setter; the export name alone picks which flags the library
        /// sets.
        /// </summary>
        private delegate Int32 SC_SetAgRuleAndDlgUninstallFlg_Delegate();
        /// <summary>
        /// 規則対象外フラグ、アンインストール時ダイアログ非表示フラグ設定
        /// </summary>
        /// <returns></returns>
        public Int32 SC_SetAgRuleAndDlgUninstallFlg()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The -92 path makes no native call.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetAgRuleAndDlgUninstallFlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetAgRuleAndDlgUninstallFlg_Delegate setAgRuleAndDlgUninstallFlg = (SC_SetAgRuleAndDlgUninstallFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetAgRuleAndDlgUninstallFlg_Delegate));
            // The result of the single combined call is returned unchanged.
            ret = setAgRuleAndDlgUninstallFlg();
            return ret;
        }

        /// <summary>
        /// No-argument counterpart of SC_SetAgRuleAndDlgUninstallFlg.
        /// </summary>
        private delegate Int32 SC_DeleteAgRuleAndDlgUninstallFlg_Delegate();
        /// <summary>
        /// 規則対象外フラグ、アンインストール時ダイアログ非表示フラグ削除
        /// </summary>
        /// <returns></returns>
        public Int32 SC_DeleteAgRuleAndDlgUninstallFlg()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_DeleteAgRuleAndDlgUninstallFlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_DeleteAgRuleAndDlgUninstallFlg_Delegate deleteAgRuleAndDlgUninstallFlg = (SC_DeleteAgRuleAndDlgUninstallFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_DeleteAgRuleAndDlgUninstallFlg_Delegate));
            // Returned unchanged; callers cannot tell from this side which of the flags was
            // affected.
            ret = deleteAgRuleAndDlgUninstallFlg();
            return ret;
        }

        /// <summary>
        /// The export returns a boolean. With default marshaling a delegate's bool return is read
        /// as a 4-byte Win32 BOOL, so any nonzero value becomes true.
        /// </summary>
        private delegate Boolean SC_IsSkgina_Delegate();
        /// <summary>
        /// スキーナインストールOS確認
        /// </summary>
        /// <returns></returns>
        public Boolean SC_IsSkgina()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // Unlike the Int32 wrappers, an unloaded library yields false. A false result alone
            // therefore does not show whether the library was consulted; only the log entry does.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return false;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_IsSkgina");
            // A missing export also maps to false rather than to a distinct code.
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return false;
            }

            //関数実行
            SC_IsSkgina_Delegate isSkginaDelegate = (SC_IsSkgina_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_IsSkgina_Delegate));
            // A true result can come only from the library, since both early exits return false.
            bool isSkgina = isSkginaDelegate();

            return isSkgina;
        }

        /// <summary>
        /// No-argument export whose OS number comes back as the return value.
        /// </summary>
        private delegate Int32 SC_GetCurrentOsNo_Delegate();
        /// <summary>
        /// 現在OS番号取得
        /// </summary>
        /// <returns></returns>
        public Int32 SC_GetCurrentOsNo()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 here occupies the same Int32 range as an OS number, so callers must test for it
            // explicitly.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetCurrentOsNo");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetCurrentOsNo_Delegate setEnvDlg = (SC_GetCurrentOsNo_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetCurrentOsNo_Delegate));
            // The value returned by the SC_GetCurrentOsNo export is passed straight through as the
            // OS number.
            Int32 ret = setEnvDlg();

            return ret;
        }

        /// <summary>
        /// next travels by value, so the library cannot change the caller's variable.
        /// </summary>
        private delegate Int32 SC_SetEnvDlg_Delegate(Int32 next);
        /// <summary>
        /// 遠隔管理環境設定ダイアログ設定
        /// </summary>
        /// <param name="next"></param>
        /// <returns></returns>
        public Int32 SC_SetEnvDlg(Int32 next)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // With no library loaded the value of next is ignored and -92 returned.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetEnvDlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetEnvDlg_Delegate setEnvDlg = (SC_SetEnvDlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetEnvDlg_Delegate));
            // next is forwarded without checks, so any allowed range is enforced by the library.
            Int32 ret = setEnvDlg(next);

            return ret;
        }

        /// <summary>
        /// seq is passed as a pointer to one byte, so the library can read the caller's current
        /// value and overwrite it.
        /// </summary>
        private delegate Int32 SC_GetResapplySequence_Delegate(ref Byte seq);
        /// <summary>
        /// 再適用命令用シーケンス番号取得
        /// </summary>
        /// <param name="seq"></param>
        /// <returns></returns>
        public Int32 SC_GetResapplySequence(ref Byte seq)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // On this path, and on the -91 path, the caller's seq byte is left exactly as it was.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetResapplySequence");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetResapplySequence_Delegate getResapplySequence = (SC_GetResapplySequence_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetResapplySequence_Delegate));
            // Any byte the library writes becomes visible in the caller's variable once the call
            // returns.
            Int32 ret = getResapplySequence(ref seq);

            return ret;
        }

        /// <summary>
        /// The setter takes the sequence byte by value, so it can carry only 0–255.
        /// </summary>
        private delegate Int32 SC_SetResapplySequence_Delegate(Byte seq);
        /// <summary>
        /// 再適用命令用シーケンス番号設定
        /// </summary>
        /// <param name="seq"></param>
        /// <returns></returns>
        public Int32 SC_SetResapplySequence(Byte seq)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call; the sequence byte is not recorded anywhere on the
            // managed side.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetResapplySequence");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetResapplySequence_Delegate setResapplySequence = (SC_SetResapplySequence_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetResapplySequence_Delegate));
            // seq is forwarded unchecked and the library's code returned.
            Int32 ret = setResapplySequence(seq);

            return ret;
        }

        /// <summary>
        /// test is passed by reference as a single byte that the library may overwrite.
        /// </summary>
        private delegate Int32 SC_GetResapplyTestmode_Delegate(ref Byte test);
        /// <summary>
        /// 指令テストモードフラグ取得
        /// </summary>
        /// <param name="test"></param>
        /// <returns></returns>
        public Int32 SC_GetResapplyTestmode(ref Byte test)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // Early exits leave the caller's test byte unchanged, so callers should check the
            // result before reading it.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetResapplyTestmode");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetResapplyTestmode_Delegate getResapplyTestmode = (SC_GetResapplyTestmode_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetResapplyTestmode_Delegate));
            // The flag comes back through the reference, while the return value reports the call's
            // outcome.
            Int32 ret = getResapplyTestmode(ref test);

            return ret;
        }

        /// <summary>
        /// By-value byte; nothing is written back to the caller.
        /// </summary>
        private delegate Int32 SC_SetResapplyTestmode_Delegate(Byte test);
        /// <summary>
        /// 指令テストモードフラグ設定
        /// </summary>
        /// <param name="test"></param>
        /// <returns></returns>
        public Int32 SC_SetResapplyTestmode(Byte test)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 with no native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetResapplyTestmode");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetResapplyTestmode_Delegate setResapplyTestmode = (SC_SetResapplyTestmode_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetResapplyTestmode_Delegate));
            // The flag byte is forwarded unchecked.
            Int32 ret = setResapplyTestmode(test);

            return ret;
        }

        /// <summary>
        /// mode is a single by-reference byte that the library can read and overwrite.
        /// </summary>
        private delegate Int32 SC_GetModeBackupData_Delegate(ref Byte mode);
        /// <summary>
        /// 採取対象モード情報取得
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public Int32 SC_GetModeBackupData(ref Byte mode)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // On -92 or -91 the caller's mode byte keeps its previous value.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetModeBackupData");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_GetModeBackupData_Delegate getModeBackupData = (SC_GetModeBackupData_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetModeBackupData_Delegate));
            // The mode read by the library comes back through the reference, while the return
            // value carries the outcome.
            Int32 ret = getModeBackupData(ref mode);

            return ret;
        }

        /// <summary>
        /// By-value byte counterpart of the getter above.
        /// </summary>
        private delegate Int32 SC_SetModeBackupData_Delegate(Byte mode);
        /// <summary>
        /// 採取対象モード情報設定
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public Int32 SC_SetModeBackupData(Byte mode)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetModeBackupData");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_SetModeBackupData_Delegate setModeBackupData = (SC_SetModeBackupData_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetModeBackupData_Delegate));
            // mode is forwarded unchecked and the library's result returned.
            Int32 ret = setModeBackupData(mode);

            return ret;
        }

        /// <summary>
        /// status is written back through a pointer. data is marshaled as a UTF-16 output buffer
        /// whose native size comes from the builder's capacity, and the third argument carries that
        /// size in characters.
        /// </summary>
        private delegate Int32 SC_GetSkErrorStatus_Delegate(ref uint status, [MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder data, uint size);
        /// <summary>
        /// サブシステム共通エラー情報取得
        /// </summary>
        /// <param name="status"></param>
        /// <param name="data"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public Int32 SC_GetSkErrorStatus(ref uint status, System.Text.StringBuilder data, uint size)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // On the early paths neither status nor data is touched, and the builder's capacity is
            // left as given.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetSkErrorStatus");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }
            // The buffer is widened to at least 510 characters before the call, and data.Capacity
            // is what the library receives as the size. A builder created with capacity 16 reaches
            // the library as a 510-character buffer with 510 as its size, while one of 1000 stays
            // at 1000. A null data throws NullReferenceException here, after the handle and export
            // checks.
            if (data.Capacity < 510) {
                data.Capacity = 510;
            }

            Int32 ret;
            SC_GetSkErrorStatus_Delegate getSkErrorStatus = (SC_GetSkErrorStatus_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetSkErrorStatus_Delegate));
            // The text the library writes appears in data after the call, and status is updated
            // through its reference.
            ret = getSkErrorStatus(ref status, data, (uint)data.Capacity);
            return ret;
        }

        /// <summary>
        /// status goes by value and data as a one-way NUL-terminated UTF-16 copy.
        /// </summary>
        private delegate Int32 SC_SetSkErrorStatus_Delegate(uint status, [MarshalAs(UnmanagedType.LPWStr)] string data);
        /// <summary>
        /// サブシステム共通エラー情報設定
        /// </summary>
        /// <param name="status"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetSkErrorStatus(uint status, string data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call; neither value is stored.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetSkErrorStatus");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetSkErrorStatus_Delegate setSkErrorStatus = (SC_SetSkErrorStatus_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetSkErrorStatus_Delegate));
            // Both values are forwarded unchecked.
            ret = setSkErrorStatus(status, data);
            return ret;
        }

        /// <summary>
        /// status is a by-reference Int32 that the library fills.
        /// </summary>
        private delegate Int32 SC_CheckSubSystemStatus_Delegate(ref Int32 status);
        /// <summary>
        /// サブシステム備状態メモリ情報・遠隔オフラインディスク情報取得
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public Int32 SC_CheckSubSystemStatus(ref Int32 status)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The caller's status is untouched on both early paths.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_CheckSubSystemStatus");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_CheckSubSystemStatus_Delegate checkSubSystemStatus = (SC_CheckSubSystemStatus_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_CheckSubSystemStatus_Delegate));
            // The status comes back through the reference and the outcome through the return
            // value.
            ret = checkSubSystemStatus(ref status);
            return ret;
        }

        /// <summary>
        /// mode goes by value. sector (64-bit) and time (a FILETIME, two 32-bit halves of a
        /// 100-nanosecond count) go by reference, so the library can read and overwrite both.
        /// </summary>
        private delegate Int32 SC_CheckDiskIOError_Delegate(Int32 mode, ref UInt64 sector, ref System.Runtime.InteropServices.ComTypes.FILETIME time);
        /// <summary>
        /// ディスクI/Oエラー情報取得・更新
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="sector"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public Int32 SC_CheckDiskIOError(Int32 mode, ref UInt64 sector, ref System.Runtime.InteropServices.ComTypes.FILETIME time)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The caller's sector and time values are left unchanged when this returns -92.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_CheckDiskIOError");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_CheckDiskIOError_Delegate checkDiskIOError = (SC_CheckDiskIOError_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_CheckDiskIOError_Delegate));
            // Both sector and time are round-tripped through their references. What the library
            // does with each mode value is not visible here.
            ret = checkDiskIOError(mode, ref sector, ref time);

            return ret;
        }

        /// <summary>
        /// By-value sequence byte; nothing is written back.
        /// </summary>
        private delegate Int32 SC_SetInstSequence_Delegate(Byte seq);
        /// <summary>
        /// サブシステムインストールシーケンス番号設定
        /// </summary>
        /// <param name="seq"></param>
        /// <returns></returns>
        public Int32 SC_SetInstSequence(Byte seq)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetInstSequence");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;

            SC_SetInstSequence_Delegate setInstSequence = (SC_SetInstSequence_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetInstSequence_Delegate));
            // seq is forwarded unchecked.
            ret = setInstSequence(seq);

            return ret;
        }

        /// <summary>
        /// err (unsigned) and three Int32 statuses are all passed by reference, and the library can
        /// overwrite each.
        /// </summary>
        private delegate Int32 SC_GetDriverStatus_Delegate(ref uint err, ref Int32 status1, ref Int32 status2, ref Int32 status3);
        /// <summary>
        /// ドライバ起動フラグ・原因情報取得
        /// </summary>
        /// <param name="err"></param>
        /// <param name="status1"></param>
        /// <param name="status2"></param>
        /// <param name="status3"></param>
        /// <returns></returns>
        public Int32 SC_GetDriverStatus(ref uint err, ref Int32 status1, ref Int32 status2, ref Int32 status3)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // All four caller values stay as they were on -92 and -91.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetDriverStatus");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_GetDriverStatus_Delegate getDriverStatus = (SC_GetDriverStatus_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetDriverStatus_Delegate));
            // The four values come back through their references, separately from the Int32
            // outcome.
            Int32 ret = getDriverStatus(ref err, ref status1, ref status2, ref status3);

            return ret;
        }

        /// <summary>
        /// mode goes by value, while size and reserve go by reference and can be read and rewritten
        /// by the library.
        /// </summary>
        private delegate Int32 SC_DiskSpaceThreshold_Delegate(Int32 mode, ref Int32 size, ref Int32 reserve);
        /// <summary>
        /// 起動ディスク空き容量不足リセット時取得起動ドライブ
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="size"></param>
        /// <param name="reserve"></param>
        /// <returns></returns>
        public Int32 SC_DiskSpaceThreshold(Int32 mode, ref Int32 size, ref Int32 reserve)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // size and reserve are left untouched on the early paths.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_DiskSpaceThreshold");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_DiskSpaceThreshold_Delegate diskSpaceThreshold = (SC_DiskSpaceThreshold_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_DiskSpaceThreshold_Delegate));
            // Which of size and reserve the library reads or writes for a given mode is not
            // visible here, because both are always sent by reference.
            Int32 ret = diskSpaceThreshold(mode, ref size, ref reserve);

            return ret;
        }

        /// <summary>
        /// No-argument export; the wrapper does no file work of its own.
        /// </summary>
        private delegate Int32 SC_CleanupWorkFolder_Delegate();
        /// <summary>
        /// 一時フォルダ解放
        /// </summary>
        /// <returns></returns>
        public Int32 SC_CleanupWorkFolder()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 means no native cleanup was attempted.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_CleanupWorkFolder");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_CleanupWorkFolder_Delegate cleanupWorkFolder = (SC_CleanupWorkFolder_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_CleanupWorkFolder_Delegate));
            // The result is returned unchanged and no managed state is updated.
            Int32 ret = cleanupWorkFolder();

            return ret;
        }

        /// <summary>
        /// No-argument export, resolved separately from SC_ParmExAllocate and SC_ParmExFree further
        /// down.
        /// </summary>
        private delegate Int32 SC_ParmExAllClear_Delegate();
        /// <summary>
        /// バックアップ・リストアの引数一時格納領域解放
        /// </summary>
        /// <returns></returns>
        public Int32 SC_ParmExAllClear()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_ParmExAllClear");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_ParmExAllClear_Delegate ParmExAllClear = (SC_ParmExAllClear_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_ParmExAllClear_Delegate));
            // Returned unchanged; the class tracks no allocation state between these calls.
            Int32 ret = ParmExAllClear();

            return ret;
        }

        /// <summary>
        /// type goes by value, while time and text are each marshaled as NUL-terminated UTF-16
        /// copies for the length of the call.
        /// </summary>
        private delegate Int32 SC_AddNewEvent_Delegate(Int32 type, [MarshalAs(UnmanagedType.LPWStr)] string time, [MarshalAs(UnmanagedType.LPWStr)] string text);
        /// <summary>
        /// 使用情報追記
        /// </summary>
        /// <param name="type"></param>
        /// <param name="time"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public Int32 SC_AddNewEvent(Int32 type, string time, string text)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // Nothing is appended when this returns -92.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_AddNewEvent");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_AddNewEvent_Delegate addNewEvent = (SC_AddNewEvent_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_AddNewEvent_Delegate));
            // The strings are passed as given. Any length limit is the library's, although the
            // USEINFO record below has room for only 14 and 32 UTF-16 units.
            Int32 ret = addNewEvent(type, time, text);

            return ret;
        }

        /// <summary>
        /// size and overflow are by-reference Int32 values filled in by the library.
        /// </summary>
        private delegate Int32 SC_GetEventSize_Delegate(ref Int32 size, ref Int32 overflow);
        /// <summary>
        /// 使用情報数取得
        /// </summary>
        /// <param name="size"></param>
        /// <param name="overflow"></param>
        /// <returns></returns>
        public Int32 SC_GetEventSize(ref Int32 size, ref Int32 overflow)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // Both caller values stay unchanged on the early paths.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetEventSize");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_GetEventSize_Delegate GetEventSize = (SC_GetEventSize_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetEventSize_Delegate));
            // The two counts come back through their references, while the return value carries
            // the outcome.
            Int32 ret = GetEventSize(ref size, ref overflow);

            return ret;
        }

        /// <summary>
        /// Sequential layout with Unicode strings mirrors a native record: a 4-byte flag, then 14
        /// UTF-16 units of time text and 32 of event text stored inline. That comes to 4 + 28 + 64
        /// = 96 bytes with no padding. When marshaled to native, ByValTStr keeps the last unit for
        /// the terminator, so at most 13 and 31 characters of a managed string are written.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct USEINFO
        {
            /// <summary>
            /// First 4 bytes of the record.
            /// </summary>
            public  Int32 nFlg;
            /// <summary>
            /// Inline 14-unit UTF-16 field, not a pointer, so the record can be copied as one
            /// block.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
            public  string wcTime;
            /// <summary>
            /// Inline 32-unit UTF-16 field that follows the time text directly, at byte offset 32.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public  string wcEvent;
        };

        /// <summary>
        /// info is passed by reference. The runtime copies the whole 96-byte record to native
        /// memory, lets the library fill it, and copies it back into the caller's struct.
        /// </summary>
        private delegate Int32 SC_GetEventAt_Delegate(Int32 index, ref USEINFO info);
        /// <summary>
        /// 使用情報取得
        /// </summary>
        /// <param name="index"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public Int32 SC_GetEventAt(Int32 index, ref USEINFO info)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // On -92 and -91 the caller's info struct keeps its previous contents.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetEventAt");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_GetEventAt_Delegate GetEventAt = (SC_GetEventAt_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetEventAt_Delegate));
            // index is forwarded without bounds checks. The outcome is the return value, while the
            // record arrives through info.
            Int32 ret = GetEventAt(index, ref info);

            return ret;
        }

        /// <summary>
        /// No-argument export; nothing is cleared on the managed side.
        /// </summary>
        private delegate Int32 SC_ClearEvent_Delegate();
        /// <summary>
        /// 使用情報クリア
        /// </summary>
        /// <returns></returns>
        public Int32 SC_ClearEvent()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 means the library was not asked to clear anything.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_ClearEvent");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_ClearEvent_Delegate ClearEvent = (SC_ClearEvent_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_ClearEvent_Delegate));
            // Returned unchanged.
            Int32 ret = ClearEvent();

            return ret;
        }

        /// <summary>
        /// name is a UTF-16 output buffer sized from its capacity, and size is sent exactly as the
        /// caller gives it. Unlike SC_GetSkErrorStatus, no minimum capacity is enforced here, so
        /// the caller must keep the two in agreement.
        /// </summary>
        private delegate Int32 SC_GetPrevComputerName_Delegate([MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder name, uint size);
        /// <summary>
        /// 変更前コンピュータ名取得
        /// </summary>
        /// <param name="name"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public Int32 SC_GetPrevComputerName(System.Text.StringBuilder name, uint size)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // Neither the builder nor size is examined on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetPrevComputerName");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetPrevComputerName_Delegate getPrevComputerName = (SC_GetPrevComputerName_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetPrevComputerName_Delegate));
            // Text the library writes appears in name after the call.
            ret = getPrevComputerName(name ,size);
            return ret;
        }

        /// <summary>
        /// One-way NUL-terminated UTF-16 copy of name.
        /// </summary>
        private delegate Int32 SC_SetPrevComputerName_Delegate([MarshalAs(UnmanagedType.LPWStr)] string name);
        /// <summary>
        /// 変更前コンピュータ名設定
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Int32 SC_SetPrevComputerName(string name)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetPrevComputerName");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetPrevComputerName_Delegate setPrevComputerName = (SC_SetPrevComputerName_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetPrevComputerName_Delegate));
            // name is forwarded as given, with no check for null or length.
            ret = setPrevComputerName(name);
            return ret;
        }

        /// <summary>
        /// time is an output buffer sized from its capacity, and size is forwarded as given; the
        /// two should match.
        /// </summary>
        private delegate Int32 SC_GetPrevPowerEventTime_Delegate([MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder time, uint size);
        /// <summary>
        /// 変更前電源イベント時刻取得
        /// </summary>
        /// <param name="time"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public Int32 SC_GetPrevPowerEventTime(System.Text.StringBuilder time, uint size)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The builder is left untouched on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetPrevPowerEventTime");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetPrevPowerEventTime_Delegate getPrevPowerEventTime = (SC_GetPrevPowerEventTime_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetPrevPowerEventTime_Delegate));
            // Text the library writes appears in time after the call.
            ret = getPrevPowerEventTime(time, size);
            return ret;
        }

        /// <summary>
        /// One-way UTF-16 copy of the time text.
        /// </summary>
        private delegate Int32 SC_SetPrevPowerEventTime_Delegate([MarshalAs(UnmanagedType.LPWStr)] string time);
        /// <summary>
        /// 変更前電源イベント時刻設定
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public Int32 SC_SetPrevPowerEventTime(string time)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetPrevPowerEventTime");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetPrevPowerEventTime_Delegate setPrevPowerEventTime = (SC_SetPrevPowerEventTime_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetPrevPowerEventTime_Delegate));
            // The text is forwarded unchecked, so its format is whatever the library accepts.
            ret = setPrevPowerEventTime(time);
            return ret;
        }

        /// <summary>
        /// Two output buffers, each with its own size, plus mode passed by reference. The library
        /// can fill start and end and rewrite mode.
        /// </summary>
        private delegate Int32 SC_GetDriverPowerEvent_Delegate([MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder start, uint startSize, [MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder end ,uint endSize, ref Int32 mode);
        /// <summary>
        /// 電源管理イベント時刻取得
        /// </summary>
        /// <param name="start"></param>
        /// <param name="startSize"></param>
        /// <param name="end"></param>
        /// <param name="endSize"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public Int32 SC_GetDriverPowerEvent(System.Text.StringBuilder start, uint startSize, System.Text.StringBuilder end, uint endSize, ref Int32 mode)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // On -92 and -91 both builders and mode keep their previous contents.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetDriverPowerEvent");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetDriverPowerEvent_Delegate getDriverPowerEvent = (SC_GetDriverPowerEvent_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetDriverPowerEvent_Delegate));
            // startSize and endSize are forwarded as given, so each must agree with its builder's
            // capacity.
            ret = getDriverPowerEvent(start, startSize, end, endSize, ref mode);
            return ret;
        }

        /// <summary>
        /// No-argument export; the class records nothing about whether it was called.
        /// </summary>
        private delegate Int32 SC_EventLock_Delegate();
        /// <summary>
        /// データアクセス排他開始（イベントログ）
        /// </summary>
        /// <returns></returns>
        public Int32 SC_EventLock()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // A -92 here means no native lock call was made.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_EventLock");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_EventLock_Delegate eventLock = (SC_EventLock_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_EventLock_Delegate));
            // This wrapper and SC_EventUnlock are independent calls, and no pairing is tracked, so
            // callers must match them themselves, including on their own error paths.
            ret = eventLock();
            return ret;
        }

        /// <summary>
        /// No-argument counterpart of SC_EventLock, resolved under its own export name.
        /// </summary>
        private delegate Int32 SC_EventUnlock_Delegate();
        /// <summary>
        /// データアクセス排他終了（イベントログ）
        /// </summary>
        /// <returns></returns>
        public Int32 SC_EventUnlock()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_EventUnlock");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_EventUnlock_Delegate eventUnlock = (SC_EventUnlock_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_EventUnlock_Delegate));
            // Returned unchanged; an unlock call is forwarded even if no lock call preceded it.
            ret = eventUnlock();
            return ret;
        }

        /// <summary>
        /// flg is a by-reference byte that the library fills.
        /// </summary>
        private delegate Int32 SC_GetUseinfoExecuteFlg_Delegate(ref Byte flg);
        /// <summary>
        /// アンインストール時ＰＣ使用情報報告書ファイルの情報を保存する／しない
        /// </summary>
        /// <param name="flg"></param>
        /// <returns></returns>
        public Int32 SC_GetUseinfoExecuteFlg(ref Byte flg)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The caller's flg stays as it was on both early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetUseinfoExecuteFlg");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetUseinfoExecuteFlg_Delegate getUseinfoExecuteFlg = (SC_GetUseinfoExecuteFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetUseinfoExecuteFlg_Delegate));
            // The flag comes back through the reference, while the return value carries the
            // outcome.
            ret = getUseinfoExecuteFlg(ref flg);
            return ret;
        }

        /// <summary>
        /// By-value flag byte for the setter.
        /// </summary>
        private delegate Int32 SC_SetUseinfoExecuteFlg_Delegate(Byte flg);
        /// <summary>
        /// アンインストール時ＰＣ使用情報報告書ファイルの情報を保存する／しない
        /// </summary>
        /// <param name="flg"></param>
        /// <returns></returns>
        public Int32 SC_SetUseinfoExecuteFlg(Byte flg)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetUseinfoExecuteFlg");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetUseinfoExecuteFlg_Delegate setUseinfoExecuteFlg = (SC_SetUseinfoExecuteFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetUseinfoExecuteFlg_Delegate));
            // flg is forwarded unchecked.
            ret = setUseinfoExecuteFlg(flg);
            return ret;
        }

        /// <summary>
        /// data is a by-reference byte through which the library reports its answer.
        /// </summary>
        private delegate Int32 SC_IsMBDefaultBootOS_Delegate(ref Byte data);
        /// <summary>
        /// BIOS または UEFI または unknown
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_IsMBDefaultBootOS(ref Byte data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The caller's data byte stays unchanged when this returns -92 or -91.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_IsMBDefaultBootOS");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_IsMBDefaultBootOS_Delegate isMBDefaultBootOS = (SC_IsMBDefaultBootOS_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_IsMBDefaultBootOS_Delegate));
            // The answer arrives in data and the outcome in the return value, so both must be
            // read.
            ret = isMBDefaultBootOS(ref data);
            return ret;
        }

        /// <summary>
        /// flg is a by-reference byte.
        /// </summary>
        private delegate Int32 SC_GetJobForceFlg_Delegate(ref Byte flg);
        /// <summary>
        /// 遠隔管理Ｅ重要操作確認画面の[遠隔処理待ち]ボタン使用時の強制実行フラグ取得
        /// </summary>
        /// <param name="flg"></param>
        /// <returns></returns>
        public Int32 SC_GetJobForceFlg(ref Byte flg)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // flg is untouched on the early paths.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetJobForceFlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetJobForceFlg_Delegate getJobForceFlg = (SC_GetJobForceFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetJobForceFlg_Delegate));
            // The flag comes back through the reference.
            ret = getJobForceFlg(ref flg);
            return ret;
        }

        /// <summary>
        /// By-value flag byte.
        /// </summary>
        private delegate Int32 SC_SetJobForceFlg_Delegate(Byte flg);
        /// <summary>
        /// 遠隔管理Ｅ重要操作確認画面の[遠隔処理待ち]ボタン使用時の強制実行フラグ設定
        /// </summary>
        /// <param name="flg"></param>
        /// <returns></returns>
        public Int32 SC_SetJobForceFlg(Byte flg)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetJobForceFlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetJobForceFlg_Delegate setJobForceFlg = (SC_SetJobForceFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetJobForceFlg_Delegate));
            // Forwarded unchecked.
            ret = setJobForceFlg(flg);
            return ret;
        }

        /// <summary>
        /// flg is a by-reference byte.
        /// </summary>
        private delegate Int32 SC_GetJobForceSchIDFlg_Delegate(ref Byte flg);
        /// <summary>
        /// 遠隔管理Ｅ重要操作確認画面の起動後スケジュール自動起動中の強制実行フラグ取得
        /// </summary>
        /// <param name="flg"></param>
        /// <returns></returns>
        public Int32 SC_GetJobForceSchIDFlg(ref Byte flg)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // flg stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetJobForceSchIDFlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetJobForceSchIDFlg_Delegate getJobForceSchIDFlg = (SC_GetJobForceSchIDFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetJobForceSchIDFlg_Delegate));
            // The flag comes back through the reference.
            ret = getJobForceSchIDFlg(ref flg);
            return ret;
        }

        /// <summary>
        /// By-value flag byte.
        /// </summary>
        private delegate Int32 SC_SetJobForceSchIDFlg_Delegate(Byte flg);
        /// <summary>
        /// 遠隔管理Ｅ重要操作確認画面の起動後スケジュール自動起動中の強制実行フラグ設定
        /// </summary>
        /// <param name="flg"></param>
        /// <returns></returns>
        public Int32 SC_SetJobForceSchIDFlg(Byte flg)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetJobForceSchIDFlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetJobForceSchIDFlg_Delegate setJobForceSchIDFlg = (SC_SetJobForceSchIDFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetJobForceSchIDFlg_Delegate));
            // Forwarded unchecked.
            ret = setJobForceSchIDFlg(flg);
            return ret;
        }

        /// <summary>
        /// id is a by-reference Int32 filled by the library.
        /// </summary>
        private delegate Int32 SC_GetJobForceSchID_Delegate(ref Int32 id);
        /// <summary>
        /// 遠隔管理Ｅ重要操作確認画面の起動後スケジュール自動起動中の強制実行時のスケジュールＩＤ取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Int32 SC_GetJobForceSchID(ref Int32 id)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The caller's id keeps its value on the early paths.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetJobForceSchID");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetJobForceSchID_Delegate getJobForceSchID = (SC_GetJobForceSchID_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetJobForceSchID_Delegate));
            // The schedule id comes back through the reference, while the return value carries the
            // outcome.
            ret = getJobForceSchID(ref id);
            return ret;
        }

        /// <summary>
        /// By-value Int32 id.
        /// </summary>
        private delegate Int32 SC_SetJobForceSchID_Delegate(Int32 id);
        /// <summary>
        /// 遠隔管理Ｅ重要操作確認画面の起動後スケジュール自動起動中の強制実行時のスケジュールＩＤ設定
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Int32 SC_SetJobForceSchID(Int32 id)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetJobForceSchID");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetJobForceSchID_Delegate setJobForceSchID = (SC_SetJobForceSchID_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetJobForceSchID_Delegate));
            // id is forwarded without validation.
            ret = setJobForceSchID(id);
            return ret;
        }

        /// <summary>
        /// flg is a by-reference byte.
        /// </summary>
        private delegate Int32 SC_GetJobForceInvisibleFlg_Delegate(ref Byte flg);
        /// <summary>
        /// 遠隔管理Ｅ重要操作確認画面の停止後スケジュール自動起動中のスケジュール強制非表示実行フラグ取得
        /// </summary>
        /// <param name="flg"></param>
        /// <returns></returns>
        public Int32 SC_GetJobForceInvisibleFlg(ref Byte flg)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // flg stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetJobForceInvisibleFlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetJobForceInvisibleFlg_Delegate getJobForceInvisibleFlg = (SC_GetJobForceInvisibleFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetJobForceInvisibleFlg_Delegate));
            // The flag comes back through the reference.
            ret = getJobForceInvisibleFlg(ref flg);
            return ret;
        }

        /// <summary>
        /// By-value flag byte.
        /// </summary>
        private delegate Int32 SC_SetJobForceInvisibleFlg_Delegate(Byte flg);
        /// <summary>
        /// 遠隔管理Ｅ重要操作確認画面の停止後スケジュール自動起動中のスケジュール強制非表示実行フラグ設定
        /// </summary>
        /// <param name="flg"></param>
        /// <returns></returns>
        public Int32 SC_SetJobForceInvisibleFlg(Byte flg)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetJobForceInvisibleFlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetJobForceInvisibleFlg_Delegate setJobForceInvisibleFlg = (SC_SetJobForceInvisibleFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetJobForceInvisibleFlg_Delegate));
            // Forwarded unchecked.
            ret = setJobForceInvisibleFlg(flg);
            return ret;
        }

        /// <summary>
        /// flg is a by-reference byte filled by the library.
        /// </summary>
        private delegate Int32 SC_GetUninstallEx_Delegate(ref Byte flg);
        /// <summary>
        /// 遠隔管理Ｅアンインストールフラグ取得
        /// </summary>
        /// <param name="flg"></param>
        /// <returns></returns>
        public Int32 SC_GetUninstallEx(ref Byte flg)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // flg stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetUninstallEx");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetUninstallEx_Delegate getUninstallEx = (SC_GetUninstallEx_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetUninstallEx_Delegate));
            // The flag comes back through the reference.
            ret = getUninstallEx(ref flg);
            return ret;
        }

        /// <summary>
        /// By-value flag byte.
        /// </summary>
        private delegate Int32 SC_SetUninstallEx_Delegate(Byte flg);
        /// <summary>
        /// 遠隔管理Ｅアンインストールフラグ設定
        /// </summary>
        /// <param name="flg"></param>
        /// <returns></returns>
        public Int32 SC_SetUninstallEx(Byte flg)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetUninstallEx");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetUninstallEx_Delegate setUninstallEx = (SC_SetUninstallEx_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetUninstallEx_Delegate));
            // Forwarded unchecked.
            ret = setUninstallEx(flg);
            return ret;
        }

        /// <summary>
        /// flg is a by-reference byte.
        /// </summary>
        private delegate Int32 SC_GetPowerPolicyFlg_Delegate(ref Byte flg);
        /// <summary>
        /// 省電力連動管理・電源管理ポリシー変更フラグ取得
        /// </summary>
        /// <param name="flg"></param>
        /// <returns></returns>
        public Int32 SC_GetPowerPolicyFlg(ref Byte flg)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // flg stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetPowerPolicyFlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetPowerPolicyFlg_Delegate getPowerPolicyFlg = (SC_GetPowerPolicyFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetPowerPolicyFlg_Delegate));
            // The flag comes back through the reference.
            ret = getPowerPolicyFlg(ref flg);
            return ret;
        }

        /// <summary>
        /// By-value flag byte.
        /// </summary>
        private delegate Int32 SC_SetPowerPolicyFlg_Delegate(Byte flg);
        /// <summary>
        /// 省電力連動管理・電源管理ポリシー変更フラグ設定
        /// </summary>
        /// <param name="flg"></param>
        /// <returns></returns>
        public Int32 SC_SetPowerPolicyFlg(Byte flg)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetPowerPolicyFlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetPowerPolicyFlg_Delegate setPowerPolicyFlg = (SC_SetPowerPolicyFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetPowerPolicyFlg_Delegate));
            // Forwarded unchecked.
            ret = setPowerPolicyFlg(flg);
            return ret;
        }

        /// <summary>
        /// apply is a by-value Int32; nothing is written back.
        /// </summary>
        private delegate Int32 SC_ApplyPowerPolicy_Delegate(Int32 apply);
        /// <summary>
        /// 省電力設定反映
        /// </summary>
        /// <param name="apply"></param>
        /// <returns></returns>
        public Int32 SC_ApplyPowerPolicy(Int32 apply)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call, so nothing is applied.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_ApplyPowerPolicy");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_ApplyPowerPolicy_Delegate applyPowerPolicy = (SC_ApplyPowerPolicy_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_ApplyPowerPolicy_Delegate));
            // apply is forwarded unchecked, and the library's result is returned.
            ret = applyPowerPolicy(apply);
            return ret;
        }

        /// <summary>
        /// No-argument export whose answer is its return value.
        /// </summary>
        private delegate Int32 SC_IsCurrentPPShutdownSetting_Delegate();
        /// <summary>
        /// 電源管理ポリシーシャットダウン設定確認
        /// </summary>
        /// <returns></returns>
        public Int32 SC_IsCurrentPPShutdownSetting()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 shares the Int32 range with the library's answer, so callers must test for it.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_IsCurrentPPShutdownSetting");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_IsCurrentPPShutdownSetting_Delegate isCurrentPPShutdownSetting = (SC_IsCurrentPPShutdownSetting_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_IsCurrentPPShutdownSetting_Delegate));
            // The return value is both the answer and the outcome.
            ret = isCurrentPPShutdownSetting();
            return ret;
        }

        /// <summary>
        /// mode goes by value, and testMode goes by reference for the library to fill.
        /// </summary>
        private delegate Int32 SC_TestWriteMode_Delegate(Int32 mode, ref Int32 testMode);
        /// <summary>
        /// テスト書き込みモード取得
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="testMode"></param>
        /// <returns></returns>
        public Int32 SC_TestWriteMode(Int32 mode, ref Int32 testMode)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // testMode keeps the caller's value on the early paths.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_TestWriteMode");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_TestWriteMode_Delegate testWriteMode = (SC_TestWriteMode_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_TestWriteMode_Delegate));
            // testMode comes back through the reference.
            ret = testWriteMode(mode, ref testMode);
            return ret;
        }

        /// <summary>
        /// Boolean export read through default marshaling as a 4-byte Win32 BOOL.
        /// </summary>
        private delegate bool SC_IsInstall_Delegate();
        /// <summary>
        /// インストール済チェック
        /// </summary>
        /// <returns></returns>
        public bool SC_IsInstall()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // An unloaded library gives false, the same value as a genuine negative answer.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return false;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_IsInstall");
            // A missing export also gives false.
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return false;
            }

            SC_IsInstall_Delegate isInstall = (SC_IsInstall_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_IsInstall_Delegate));

            // The delegate is invoked directly in the return statement, and true can come only
            // from the library.
            return isInstall();
        }

        /// <summary>
        /// Native signature: four pointers to caller-allocated arrays for drive letters, types,
        /// totals and free amounts, with no sizes passed.
        /// </summary>
        private delegate Int32 SC_GetDriveInfo_Delegate(IntPtr drive, IntPtr type, IntPtr total, IntPtr free);
        /// <summary>
        /// ドライブ情報取得
        /// </summary>
        /// <param name="driveList"></param>
        /// <param name="typeList"></param>
        /// <param name="totalList"></param>
        /// <param name="freeList"></param>
        /// <returns></returns>
        public Int32 SC_GetDriveInfo(
            out List<string> driveList,
            out List<Int32> typeList,
            out List<UInt64> totalList,
            out List<UInt64> freeList)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();
            // All four out lists start as null. They stay null on -92 and -91 and hold eight
            // entries each once the native call has been made.
            driveList          = null;
            typeList = null;
            totalList = null;
            freeList = null;

            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            // This initial 0 is replaced by the native call's result before any return that uses
            // it.
            Int32 ret = 0;

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetDriveInfo");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            // Eight entries are read back from each array.
            Int32 DRIVE_STATUS_MAX = 8;

            //ドライブ
            IntPtr driveInfo = Marshal.AllocHGlobal(2 * DRIVE_STATUS_MAX);

            //タイプ
            IntPtr typeInfo = Marshal.AllocHGlobal(4 * DRIVE_STATUS_MAX);

            //トータル
            Int32 LLMax = 128;
            // The total and free arrays get 128 slots of 8 bytes each (1024 bytes), the type array
            // gets 4 × 8 = 32 bytes, and the drive array 2 × 8 = 16 bytes, one UTF-16 unit per
            // drive. The loop reads eight slots of each.
            IntPtr totalInfo = Marshal.AllocHGlobal(8 * LLMax);

            //フリー
            IntPtr freeInfo = Marshal.AllocHGlobal(8 * LLMax);


            SC_GetDriveInfo_Delegate getDriveInfo = (SC_GetDriveInfo_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetDriveInfo_Delegate));
            // Only addresses are passed, so the library has to stay within the sizes allocated
            // above.
            ret = getDriveInfo(driveInfo, typeInfo, totalInfo, freeInfo);


            // The lists are built whatever ret is, so on a nonzero result they hold whatever the
            // buffers contain.
            driveList = new List<string>();
            typeList = new List<Int32>();
            totalList = new List<UInt64>();
            freeList = new List<UInt64>();

            //ドライブ・メッセージをまとめて読み込み
            Byte[] binMessage = new Byte[2 * DRIVE_STATUS_MAX];
            // The 16-byte drive array is decoded as eight UTF-16 characters, one per entry.
            Marshal.Copy(driveInfo, binMessage, 0, 2 * DRIVE_STATUS_MAX);
            string stringMessage = System.Text.Encoding.Unicode.GetString(binMessage);

            // Entry i takes character i of the drive string, the Int32 at byte 4 × i and the
            // 64-bit values at byte 8 × i. For example, i = 2 reads character 2, type bytes 8–11
            // and total/free bytes 16–23, so all four lists share one index.
            for (Int32 i = 0; i < DRIVE_STATUS_MAX; i++)
            {
                //ドライブ
                string tempDrive = stringMessage.Substring(i, 1).TrimEnd('\0');
                // Trimming NUL from a one-character substring gives either a one-letter string or
                // an empty one: 'C' becomes "C" and '\0' becomes "".
                driveList.Add(tempDrive);

                //タイプ
                Int32 tempType = Marshal.ReadInt32(typeInfo, i * 4);
                // The drive type is kept as the raw Int32; no mapping to names is done here.
                typeList.Add(tempType);

                //トータル
                UInt64 tempTotal = (UInt64)Marshal.ReadInt64(totalInfo, i * 8);
                // ReadInt64 yields a signed value, which is cast to UInt64 for the list.
                totalList.Add(tempTotal);

                //フリー
                UInt64 tempFree = (UInt64)Marshal.ReadInt64(freeInfo, i * 8);
                // Free amounts are read at the same 8-byte stride as the totals.
                freeList.Add(tempFree);
            }


            //後始末
            Marshal.FreeHGlobal(driveInfo);
            // The buffers are released after all copies are taken.
            Marshal.FreeHGlobal(typeInfo);
            Marshal.FreeHGlobal(totalInfo);
            Marshal.FreeHGlobal(freeInfo);

            // The native result is returned last, after the lists are built.
            return ret;
        }

        /// <summary>
        /// data is a by-reference UInt32 that the library fills.
        /// </summary>
        private delegate Int32 SC_GetLCMState_Delegate(ref UInt32 data);
        /// <summary>
        /// Log Control Module の状態取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_GetLCMState(ref UInt32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // data keeps the caller's value on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetLCMState");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetLCMState_Delegate getLCMState = (SC_GetLCMState_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetLCMState_Delegate));
            // The state comes back through the reference.
            ret = getLCMState(ref data);

            return ret;
        }

        /// <summary>
        /// By-value UInt32 for the setter.
        /// </summary>
        private delegate Int32 SC_SetLCMState_Delegate(UInt32 data);
        /// <summary>
        /// Log Control Module の状態設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetLCMState(UInt32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetLCMState");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetLCMState_Delegate setLCMState = (SC_SetLCMState_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetLCMState_Delegate));
            // Forwarded unchecked.
            ret = setLCMState(data);

            return ret;
        }

        /// <summary>
        /// data is a by-reference UInt32.
        /// </summary>
        private delegate Int32 SC_GetLCMError_Delegate(ref UInt32 data);
        /// <summary>
        /// Log Control Module のエラー情報取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_GetLCMError(ref UInt32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // data stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetLCMError");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetLCMError_Delegate getLCMError = (SC_GetLCMError_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetLCMError_Delegate));
            // The error value comes back through the reference.
            ret = getLCMError(ref data);

            return ret;
        }

        /// <summary>
        /// By-value UInt32.
        /// </summary>
        private delegate Int32 SC_SetLCMError_Delegate(UInt32 data);
        /// <summary>
        /// Log Control Module のエラー情報設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetLCMError(UInt32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetLCMError");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetLCMError_Delegate setLCMError = (SC_SetLCMError_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetLCMError_Delegate));
            // Forwarded unchecked.
            ret = setLCMError(data);

            return ret;
        }

        /// <summary>
        /// data is a by-reference UInt32.
        /// </summary>
        private delegate Int32 SC_GetLCMMaxno_Delegate(ref UInt32 data);
        /// <summary>
        /// Log Control Module の データ最大格納数取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_GetLCMMaxno(ref UInt32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // data stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetLCMMaxno");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetLCMMaxno_Delegate getLCMMaxno = (SC_GetLCMMaxno_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetLCMMaxno_Delegate));
            // The maximum comes back through the reference.
            ret = getLCMMaxno(ref data);

            return ret;
        }

        /// <summary>
        /// By-value UInt32 setter.
        /// </summary>
        private delegate Int32 SC_SetLCMMaxno_Delegate(UInt32 data);
        /// <summary>
        /// Log Control Module の データ最大格納数設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetLCMMaxno(UInt32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetLCMMaxno");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetLCMMaxno_Delegate setLCMMaxno = (SC_SetLCMMaxno_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetLCMMaxno_Delegate));
            // Forwarded without range checks.
            ret = setLCMMaxno(data);

            return ret;
        }

        /// <summary>
        /// data is a by-reference UInt32.
        /// </summary>
        private delegate Int32 SC_GetLCMIndex_Delegate(ref UInt32 data);
        /// <summary>
        /// Log Control Module の データ格納開始位置 取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_GetLCMIndex(ref UInt32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // data stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetLCMIndex");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetLCMIndex_Delegate getLCMIndex = (SC_GetLCMIndex_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetLCMIndex_Delegate));
            // The index comes back through the reference.
            ret = getLCMIndex(ref data);

            return ret;
        }

        /// <summary>
        /// By-value UInt32 setter.
        /// </summary>
        private delegate Int32 SC_SetLCMIndex_Delegate(UInt32 data);
        /// <summary>
       /// Log Control Module の データ格納開始位置 設定
       /// </summary>
       /// <param name="data"></param>
       /// <returns></returns>
        public Int32 SC_SetLCMIndex(UInt32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetLCMIndex");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetLCMIndex_Delegate setLCMIndex = (SC_SetLCMIndex_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetLCMIndex_Delegate));
            // Forwarded unchecked; no range is checked against the maximum on this side.
            ret = setLCMIndex(data);

            return ret;
        }

        /// <summary>
        /// A single UTF-16 output buffer with no size argument, so the builder's capacity alone
        /// sets the space the library gets.
        /// </summary>
        private delegate Int32 SC_GetLCMData_Delegate([MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder str);
        /// <summary>
        /// Log Control Module のデータ取得
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public Int32 SC_GetLCMData(ref System.Text.StringBuilder str)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The builder is left unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetLCMData");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }


            Int32 ret;
            SC_GetLCMData_Delegate getLCMData = (SC_GetLCMData_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetLCMData_Delegate));
            // Text the library writes appears in str after the call. Callers must give the builder
            // enough capacity beforehand, since no minimum is enforced here.
            ret = getLCMData(str);
            return ret;
        }

        /// <summary>
        /// One-way UTF-16 copy of str.
        /// </summary>
        private delegate Int32 SC_SetLCMData_Delegate([MarshalAs(UnmanagedType.LPWStr)] string str);
        /// <summary>
        /// Log Control Module のデータ設定
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public Int32 SC_SetLCMData(string str)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetLCMData");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetLCMData_Delegate setLCMData = (SC_SetLCMData_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetLCMData_Delegate));
            // The string is forwarded as given.
            ret = setLCMData(str);

            return ret;
        }

        /// <summary>
        /// One-way UTF-16 copy of path, with the same shape as SC_GetClientEnv.
        /// </summary>
        private delegate Int32 SC_GetLCMSetting_Delegate([MarshalAs(UnmanagedType.LPWStr)] string path);
        /// <summary>
        /// Log Control Module 用設定ファイル情報取得
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public Int32 SC_GetLCMSetting(string path)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetLCMSetting");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetLCMSetting_Delegate getClientEnv = (SC_GetLCMSetting_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetLCMSetting_Delegate));
            // Only the path goes in, and the Int32 result comes back.
            ret = getClientEnv(path);
            return ret;
        }

        /// <summary>
        /// Same native shape as the get variant, resolved under its own export name.
        /// </summary>
        private delegate Int32 SC_SetLCMSetting_Delegate([MarshalAs(UnmanagedType.LPWStr)] string path);
        /// <summary>
        /// Log Control Module 用設定ファイル情報設定
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public Int32 SC_SetLCMSetting(string path)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetLCMSetting");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetLCMSetting_Delegate setClientEnv = (SC_SetLCMSetting_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetLCMSetting_Delegate));
            // Forwarded as given.
            ret = setClientEnv(path);
            return ret;
        }

        /// <summary>
        /// Output buffer with no size argument, sized only by the builder's capacity.
        /// </summary>
        private delegate Int32 SC_GetLCMBackupDate_Delegate([MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder date);
        /// <summary>
        /// Log Control Module バックアップ時刻取得
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public Int32 SC_GetLCMBackupDate(System.Text.StringBuilder date)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The builder is untouched on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetLCMBackupDate");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetLCMBackupDate_Delegate getLCMBackupDate = (SC_GetLCMBackupDate_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetLCMBackupDate_Delegate));
            // Text the library writes appears in date after the call.
            ret = getLCMBackupDate(date);

            return ret;
        }

        /// <summary>
        /// One-way UTF-16 copy of the date text.
        /// </summary>
        private delegate Int32 SC_SetLCMBackupDate_Delegate([MarshalAs(UnmanagedType.LPWStr)] string date);
        /// <summary>
        /// Log Control Module バックアップ時刻設定
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public Int32 SC_SetLCMBackupDate(string date)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetLCMBackupDate");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetLCMBackupDate_Delegate setLCMBackupDate = (SC_SetLCMBackupDate_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetLCMBackupDate_Delegate));
            // Forwarded unchecked; the text format is whatever the library accepts.
            ret = setLCMBackupDate(date);

            return ret;
        }

        /// <summary>
        /// No-argument export; no file handling happens on the managed side.
        /// </summary>
        private delegate Int32 SC_DeleteSecondMirrorFile_Delegate();
        /// <summary>
        /// ミラードライバ用ファイル削除
        /// </summary>
        /// <returns></returns>
        public Int32 SC_DeleteSecondMirrorFile()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 means nothing was deleted by this call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_DeleteSecondMirrorFile");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_DeleteSecondMirrorFile_Delegate deleteSecondMirrorFile = (SC_DeleteSecondMirrorFile_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_DeleteSecondMirrorFile_Delegate));
            // The result is returned unchanged.
            ret = deleteSecondMirrorFile();

            return ret;
        }

        /// <summary>
        /// type goes by value and userdoc as a one-way UTF-16 copy.
        /// </summary>
        private delegate Int32 SC_SetLCMUserdocPath_Delegate(Int32 type, [MarshalAs(UnmanagedType.LPWStr)] string userdoc);
        /// <summary>
        /// Log Control Module ユーザファイルパス設定
        /// </summary>
        /// <param name="type"></param>
        /// <param name="userdoc"></param>
        /// <returns></returns>
        public Int32 SC_SetLCMUserdocPath(Int32 type, string userdoc)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetLCMUserdocPath");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetLCMUserdocPath_Delegate setLCMUserdocPath = (SC_SetLCMUserdocPath_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetLCMUserdocPath_Delegate));
            // Both values are forwarded unchecked.
            ret = setLCMUserdocPath(type, userdoc);

            return ret;
        }

        /// <summary>
        /// Native shape shared by both SC_GetClientEnv_Direct overloads: a UTF-16 output buffer
        /// plus its size in characters.
        /// </summary>
        private delegate Int32 SC_GetClientEnv_Direct_Delegate([MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder data, uint size);
        
        /// <summary>
        /// クライアント設定情報取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_GetClientEnv_Direct(BzClientData data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // On -92 and -91 data.Read is never called, so the BzClientData object keeps its
            // previous contents.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetClientEnv_Direct");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }


            // This overload owns the buffer and parses the result into the caller's BzClientData.
            SC_GetClientEnv_Direct_Delegate getClientEnv_Direct = (SC_GetClientEnv_Direct_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetClientEnv_Direct_Delegate));

            // A 1,048,576-character builder is created for each call, which is 2 MiB of UTF-16
            // before the native copy the marshaler makes. The same count is passed as the size, so
            // buffer and size always agree.
            uint LEN = 1048576;
            System.Text.StringBuilder strTmp = new System.Text.StringBuilder((int)LEN);
            Int32 ret = getClientEnv_Direct(strTmp, LEN);

            // data.Read runs with true as its second argument on whatever text the builder holds,
            // even after a nonzero result, and only then is the code returned.
            data.Read(strTmp.ToString(), true);
            return ret;
        }

        /// <summary>
        /// Native shape shared by both SC_SetClientEnv_Direct overloads: one UTF-16 string.
        /// </summary>
        private delegate Int32 SC_SetClientEnv_Direct_Delegate([MarshalAs(UnmanagedType.LPWStr)] string data);

        /// <summary>
        /// クライアント設定情報設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetClientEnv_Direct(BzClientData data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // On this path the BzClientData object is not serialized.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetClientEnv_Direct");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            // The settings text is built from data only after both checks pass.
            SC_SetClientEnv_Direct_Delegate setClientEnv_Direct = (SC_SetClientEnv_Direct_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetClientEnv_Direct_Delegate));
            StringBuilder data_SB = new StringBuilder();       
            // data.Write fills the builder through a reference, with true as its second argument.
            // The whole text is then sent as one NUL-terminated UTF-16 string.
            data.Write(ref data_SB, true);
            Int32 ret = setClientEnv_Direct(data_SB.ToString());
            // Only the library's result comes back; data is not changed by the send.
            return ret;
        }

        /// <summary>
        /// Same buffer-plus-size shape as the client settings getter, used by both
        /// SC_GetLCMSetting_Direct overloads.
        /// </summary>
        private delegate Int32 SC_GetLCMSetting_Direct_Delegate([MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder data, uint size);

        /// <summary>
        /// Log Control Module 用設定ファイル情報取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_GetLCMSetting_Direct(LcmSettingData data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // data.Read is skipped on the early paths, so the LcmSettingData keeps its previous
            // contents.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetLCMSetting_Direct");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_GetLCMSetting_Direct_Delegate getClientEnv = (SC_GetLCMSetting_Direct_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetLCMSetting_Direct_Delegate));
            // A 1,048,576-character buffer again, with the same count passed as its size.
            uint LEN = 1048576;
            System.Text.StringBuilder strTmp = new System.Text.StringBuilder((int)LEN);
            Int32 ret = getClientEnv(strTmp, LEN);
            // Parsing happens whatever the result code, before the code is returned.
            data.Read(strTmp.ToString(), true);
            return ret;
        }

        /// <summary>
        /// One-way UTF-16 string shape used by both setter overloads.
        /// </summary>
        private delegate Int32 SC_SetLCMSetting_Direct_Delegate([MarshalAs(UnmanagedType.LPWStr)] string data);
        /// <summary>
        /// Log Control Module 用設定ファイル情報設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetLCMSetting_Direct(LcmSettingData data)
        {
            // Unlike the other wrappers, this overload serializes the settings before the handle
            // check. Write therefore runs even when the call then returns -92 or -91.
            StringBuilder lssSB = new StringBuilder();
            data.Write(ref lssSB, true);
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetLCMSetting_Direct");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_SetLCMSetting_Direct_Delegate setClientEnv = (SC_SetLCMSetting_Direct_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetLCMSetting_Direct_Delegate));
            // The text built at the top of the method is what the library receives.
            Int32 ret = setClientEnv(lssSB.ToString());
            return ret;
        }

        /// <summary>
        /// クライアント設定情報取得
        /// </summary>
        /// <param name="data"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public Int32 SC_GetClientEnv_Direct(System.Text.StringBuilder data, uint size)
        {
            // Raw overload: the caller supplies both the buffer and its size, and no parsing is
            // done.
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The caller's builder is untouched on the early paths.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetClientEnv_Direct");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_GetClientEnv_Direct_Delegate getClientEnv_Direct = (SC_GetClientEnv_Direct_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetClientEnv_Direct_Delegate));
            // size is forwarded as given, so it must match the builder's capacity.
            Int32 ret = getClientEnv_Direct(data, size);
            return ret;
        }

        /// <summary>
        /// クライアント設定情報設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetClientEnv_Direct(string data)
        {
            // Raw overload that sends the caller's string as is, without a BzClientData object.
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetClientEnv_Direct");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_SetClientEnv_Direct_Delegate setClientEnv_Direct = (SC_SetClientEnv_Direct_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetClientEnv_Direct_Delegate));
            // The text is forwarded unchecked.
            Int32 ret = setClientEnv_Direct(data);
            return ret;
        }

        /// <summary>
        /// Log Control Module 用設定ファイル情報取得
        /// </summary>
        /// <param name="data"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public Int32 SC_GetLCMSetting_Direct(System.Text.StringBuilder data, uint size)
        {
            // Raw overload taking a caller-owned buffer and size, with no parsing.
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The builder is untouched on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetLCMSetting_Direct");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_GetLCMSetting_Direct_Delegate getClientEnv = (SC_GetLCMSetting_Direct_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetLCMSetting_Direct_Delegate));
            // size is forwarded as given and must match the builder's capacity.
            Int32 ret = getClientEnv(data, size);
            return ret;
        }

        /// <summary>
        /// Log Control Module 用設定ファイル情報設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetLCMSetting_Direct(string data)
        {
            // Raw overload that sends the caller's text unchanged.
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetLCMSetting_Direct");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_SetLCMSetting_Direct_Delegate setClientEnv = (SC_SetLCMSetting_Direct_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetLCMSetting_Direct_Delegate));
            // Forwarded unchecked.
            Int32 ret = setClientEnv(data);
            return ret;
        }

        /// <summary>
        /// seq and seqEx are two separate by-reference bytes, and the library can overwrite both.
        /// </summary>
        private delegate Int32 SC_GetWUSequence_Delegate(ref Byte seq, ref Byte seqEx);
        /// <summary>
        /// Windows Update用シーケンス番号取得
        /// </summary>
        /// <param name="seq"></param>
        /// <param name="seqEx"></param>
        /// <returns></returns>
        public Int32 SC_GetWUSequence(ref Byte seq, ref Byte seqEx)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // Both caller bytes stay unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWUSequence");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWUSequence_Delegate getWUSequence = (SC_GetWUSequence_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWUSequence_Delegate));
            // Both values come back through their references in one call.
            Int32 ret = getWUSequence(ref seq, ref seqEx);

            return ret;
        }

        /// <summary>
        /// The two bytes go by value, in the same order as the getter.
        /// </summary>
        private delegate Int32 SC_SetWUSequence_Delegate(Byte seq, Byte seqEx);
        /// <summary>
        /// Windows Update用シーケンス番号設定
        /// </summary>
        /// <param name="seq"></param>
        /// <param name="seqEx"></param>
        /// <returns></returns>
        public Int32 SC_SetWUSequence(Byte seq, Byte seqEx)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWUSequence");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWUSequence_Delegate setWUSequence = (SC_SetWUSequence_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWUSequence_Delegate));
            // Both bytes are forwarded unchecked in one call.
            Int32 ret = setWUSequence(seq, seqEx);

            return ret;
        }

        /// <summary>
        /// err is a by-reference byte.
        /// </summary>
        private delegate Int32 SC_GetWUError_Delegate(ref Byte err);
        /// <summary>
        /// Windows Update用エラー情報取得
        /// </summary>
        /// <param name="err"></param>
        /// <returns></returns>
        public Int32 SC_GetWUError(ref Byte err)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // err stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWUError");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWUError_Delegate getWUError = (SC_GetWUError_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWUError_Delegate));
            // The error byte comes back through the reference.
            Int32 ret = getWUError(ref err);

            return ret;
        }

        /// <summary>
        /// By-value error byte.
        /// </summary>
        private delegate Int32 SC_SetWUError_Delegate(Byte err);
        /// <summary>
        /// Windows Update用エラー情報設定
        /// </summary>
        /// <param name="err"></param>
        /// <returns></returns>
        public Int32 SC_SetWUError(Byte err)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWUError");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWUError_Delegate setWUError = (SC_SetWUError_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWUError_Delegate));
            // Forwarded unchecked.
            Int32 ret = setWUError(err);

            return ret;
        }

        /// <summary>
        /// type is a by-reference Int32.
        /// </summary>
        private delegate Int32 SC_GetWURepairType_Delegate(ref Int32 type);
        /// <summary>
        /// Windows Update用インストールモード取得
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Int32 SC_GetWURepairType(ref Int32 type)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // type stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWURepairType");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWURepairType_Delegate getWURepairType = (SC_GetWURepairType_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWURepairType_Delegate));
            // The mode comes back through the reference.
            Int32 ret = getWURepairType(ref type);

            return ret;
        }

        /// <summary>
        /// By-value Int32 setter.
        /// </summary>
        private delegate Int32 SC_SetWURepairType_Delegate(Int32 type);
        /// <summary>
        /// Windows Update用インストールモード設定
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Int32 SC_SetWURepairType(Int32 type)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWURepairType");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWURepairType_Delegate setWURepairType = (SC_SetWURepairType_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWURepairType_Delegate));
            // Forwarded unchecked.
            Int32 ret = setWURepairType(type);

            return ret;
        }

        /// <summary>
        /// Output buffer without a size argument, so the builder's capacity alone bounds it.
        /// </summary>
        private delegate Int32 SC_GetWUInstStartTime_Delegate([MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder time);
        /// <summary>
        /// Windows Update用サブシステムインストール開始時刻取得
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public Int32 SC_GetWUInstStartTime(System.Text.StringBuilder time)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The builder is untouched on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWUInstStartTime");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWUInstStartTime_Delegate getWUInstStartTime = (SC_GetWUInstStartTime_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWUInstStartTime_Delegate));
            // Text the library writes appears in time after the call.
            Int32 ret = getWUInstStartTime(time);

            return ret;
        }

        /// <summary>
        /// One-way UTF-16 copy of the time text.
        /// </summary>
        private delegate Int32 SC_SetWUInstStartTime_Delegate([MarshalAs(UnmanagedType.LPWStr)] string time);
        /// <summary>
        /// Windows Update用サブシステムインストール開始時刻設定
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public Int32 SC_SetWUInstStartTime(string time)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWUInstStartTime");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWUInstStartTime_Delegate setWUInstStartTime = (SC_SetWUInstStartTime_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWUInstStartTime_Delegate));
            // Forwarded as given.
            Int32 ret = setWUInstStartTime(time);

            return ret;
        }

        /// <summary>
        /// Output buffer without a size argument, bounded only by capacity.
        /// </summary>
        private delegate Int32 SC_GetWULoggingStartTime_Delegate([MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder time);
        /// <summary>
        /// Windows Update用ログ採取OFF時刻取得
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public Int32 SC_GetWULoggingStartTime(System.Text.StringBuilder time)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The builder is untouched on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWULoggingStartTime");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWULoggingStartTime_Delegate getWULoggingStartTime = (SC_GetWULoggingStartTime_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWULoggingStartTime_Delegate));
            // Text the library writes appears in time after the call.
            Int32 ret = getWULoggingStartTime(time);

            return ret;
        }

        /// <summary>
        /// One-way UTF-16 copy.
        /// </summary>
        private delegate Int32 SC_SetWULoggingStartTime_Delegate([MarshalAs(UnmanagedType.LPWStr)] string time);
        /// <summary>
        /// Windows Update用ログ採取OFF時刻設定
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public Int32 SC_SetWULoggingStartTime(string time)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWULoggingStartTime");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWULoggingStartTime_Delegate setWULoggingStartTime = (SC_SetWULoggingStartTime_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWULoggingStartTime_Delegate));
            // Forwarded as given.
            Int32 ret = setWULoggingStartTime(time);

            return ret;
        }

        /// <summary>
        /// type is a by-reference byte.
        /// </summary>
        private delegate Int32 SC_GetWUServerChoice_Delegate(ref Byte type);
        /// <summary>
        /// Windows Update用接続サーバ情報取得
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Int32 SC_GetWUServerChoice(ref Byte type)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // type stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWUServerChoice");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWUServerChoice_Delegate getWUServerChoice = (SC_GetWUServerChoice_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWUServerChoice_Delegate));
            // The choice comes back through the reference.
            Int32 ret = getWUServerChoice(ref type);

            return ret;
        }

        /// <summary>
        /// By-value byte setter.
        /// </summary>
        private delegate Int32 SC_SetWUServerChoice_Delegate(Byte type);
        /// <summary>
        /// Windows Update用接続サーバ情報設定
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Int32 SC_SetWUServerChoice(Byte type)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWUServerChoice");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWUServerChoice_Delegate setWUServerChoice = (SC_SetWUServerChoice_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWUServerChoice_Delegate));
            // Forwarded unchecked.
            Int32 ret = setWUServerChoice(type);

            return ret;
        }

        /// <summary>
        /// os is a by-reference byte.
        /// </summary>
        private delegate Int32 SC_GetWUOSVersion_Delegate(ref Byte os);
        /// <summary>
        /// Windows Update用OSバージョン取得
        /// </summary>
        /// <param name="os"></param>
        /// <returns></returns>
        public Int32 SC_GetWUOSVersion(ref Byte os)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // os stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWUOSVersion");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWUOSVersion_Delegate getWUOSVersion = (SC_GetWUOSVersion_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWUOSVersion_Delegate));
            // The version byte comes back through the reference.
            Int32 ret = getWUOSVersion(ref os);

            return ret;
        }

        /// <summary>
        /// By-value byte setter.
        /// </summary>
        private delegate Int32 SC_SetWUOSVersion_Delegate(Byte os);
        /// <summary>
        /// Windows Update用OSバージョン設定
        /// </summary>
        /// <param name="os"></param>
        /// <returns></returns>
        public Int32 SC_SetWUOSVersion(Byte os)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWUOSVersion");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWUOSVersion_Delegate setWUOSVersion = (SC_SetWUOSVersion_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWUOSVersion_Delegate));
            // Forwarded unchecked.
            Int32 ret = setWUOSVersion(os);

            return ret;
        }

        /// <summary>
        /// data is a by-reference byte.
        /// </summary>
        private delegate Int32 SC_GetWUScreenSaver_Delegate(ref Byte data);
        /// <summary>
        /// Windows Update用スクリーンセーバ情報取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_GetWUScreenSaver(ref Byte data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // data stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWUScreenSaver");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWUScreenSaver_Delegate getWUScreenSaver = (SC_GetWUScreenSaver_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWUScreenSaver_Delegate));
            // The value comes back through the reference.
            Int32 ret = getWUScreenSaver(ref data);

            return ret;
        }

        /// <summary>
        /// By-value byte setter.
        /// </summary>
        private delegate Int32 SC_SetWUScreenSaver_Delegate(Byte data);
        /// <summary>
        /// Windows Update用スクリーンセーバ情報設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetWUScreenSaver(Byte data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWUScreenSaver");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWUScreenSaver_Delegate setWUScreenSaver = (SC_SetWUScreenSaver_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWUScreenSaver_Delegate));
            // Forwarded unchecked.
            Int32 ret = setWUScreenSaver(data);

            return ret;
        }

        /// <summary>
        /// count is a by-reference Int32.
        /// </summary>
        private delegate Int32 SC_GetWUInstalledPatchCount_Delegate(ref Int32 count);
        /// <summary>
        /// Windows Update用インストール済パッチ確認件数情報取得
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public Int32 SC_GetWUInstalledPatchCount(ref Int32 count)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // count stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWUInstalledPatchCount");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWUInstalledPatchCount_Delegate getWUInstalledPatchCount = (SC_GetWUInstalledPatchCount_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWUInstalledPatchCount_Delegate));
            // The count comes back through the reference, while the return value carries the
            // outcome.
            Int32 ret = getWUInstalledPatchCount(ref count);

            return ret;
        }

        /// <summary>
        /// By-value Int32 count.
        /// </summary>
        private delegate Int32 SC_SetWUInstalledPatchCount_Delegate(Int32 count);
        /// <summary>
        /// Windows Update用インストール済パッチ確認件数情報設定
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public Int32 SC_SetWUInstalledPatchCount(Int32 count)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWUInstalledPatchCount");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWUInstalledPatchCount_Delegate setWUInstalledPatchCount = (SC_SetWUInstalledPatchCount_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWUInstalledPatchCount_Delegate));
            // Forwarded without range checks, so a negative count reaches the library as is.
            Int32 ret = setWUInstalledPatchCount(count);

            return ret;
        }

        /// <summary>
        /// count is a by-reference Int32.
        /// </summary>
        private delegate Int32 SC_GetWUSearchFindedPatchCount_Delegate(ref Int32 count);
        /// <summary>
        /// Windows Update用発見パッチ件数情報取得
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public Int32 SC_GetWUSearchFindedPatchCount(ref Int32 count)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // count stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWUSearchFindedPatchCount");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWUSearchFindedPatchCount_Delegate getWUSearchFindedPatchCount = (SC_GetWUSearchFindedPatchCount_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWUSearchFindedPatchCount_Delegate));
            // The count comes back through the reference.
            Int32 ret = getWUSearchFindedPatchCount(ref count);

            return ret;
        }

        /// <summary>
        /// By-value Int32 count.
        /// </summary>
        private delegate Int32 SC_SetWUSearchFindedPatchCount_Delegate(Int32 count);
        /// <summary>
        /// Windows Update用発見パッチ件数情報設定
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public Int32 SC_SetWUSearchFindedPatchCount(Int32 count)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWUSearchFindedPatchCount");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWUSearchFindedPatchCount_Delegate setWUSearchFindedPatchCount = (SC_SetWUSearchFindedPatchCount_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWUSearchFindedPatchCount_Delegate));
            // Forwarded unchecked.
            Int32 ret = setWUSearchFindedPatchCount(count);

            return ret;
        }

        /// <summary>
        /// count is a by-reference Int32.
        /// </summary>
        private delegate Int32 SC_GetWURepeatSearchCount_Delegate(ref Int32 count);
        /// <summary>
        /// Windows Update用再検索パッチ件数情報取得
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public Int32 SC_GetWURepeatSearchCount(ref Int32 count)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // count stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWURepeatSearchCount");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWURepeatSearchCount_Delegate getWURepeatSearchCount = (SC_GetWURepeatSearchCount_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWURepeatSearchCount_Delegate));
            // The count comes back through the reference.
            Int32 ret = getWURepeatSearchCount(ref count);

            return ret;
        }

        /// <summary>
        /// By-value Int32 count.
        /// </summary>
        private delegate Int32 SC_SetWURepeatSearchCount_Delegate(Int32 count);
        /// <summary>
        /// Windows Update用再検索パッチ件数情報設定
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public Int32 SC_SetWURepeatSearchCount(Int32 count)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWURepeatSearchCount");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWURepeatSearchCount_Delegate setWURepeatSearchCount = (SC_SetWURepeatSearchCount_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWURepeatSearchCount_Delegate));
            // Forwarded unchecked.
            Int32 ret = setWURepeatSearchCount(count);

            return ret;
        }

        /// <summary>
        /// id is a by-reference UInt32.
        /// </summary>
        private delegate Int32 SC_GetWUThreadID_Delegate(ref UInt32 id);
        /// <summary>
        /// Windows Update用スレッドID情報取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Int32 SC_GetWUThreadID(ref UInt32 id)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // id stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWUThreadID");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWUThreadID_Delegate getWUThreadID = (SC_GetWUThreadID_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWUThreadID_Delegate));
            // The thread id comes back through the reference.
            Int32 ret = getWUThreadID(ref id);

            return ret;
        }

        /// <summary>
        /// By-value UInt32 id.
        /// </summary>
        private delegate Int32 SC_SetWUThreadID_Delegate(UInt32 id);
        /// <summary>
        /// Windows Update用スレッドID情報設定
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Int32 SC_SetWUThreadID(UInt32 id)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWUThreadID");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWUThreadID_Delegate setWUThreadID = (SC_SetWUThreadID_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWUThreadID_Delegate));
            // Forwarded unchecked; nothing checks that the id names a live thread.
            Int32 ret = setWUThreadID(id);

            return ret;
        }

        /// <summary>
        /// sch is a by-reference Int32.
        /// </summary>
        private delegate Int32 SC_GetWURepairSchedule_Delegate(ref Int32 sch);
        /// <summary>
        /// Windows Update用インストール予定パッチ取得
        /// </summary>
        /// <param name="sch"></param>
        /// <returns></returns>
        public Int32 SC_GetWURepairSchedule(ref Int32 sch)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // sch stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWURepairSchedule");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWURepairSchedule_Delegate getWURepairSchedule = (SC_GetWURepairSchedule_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWURepairSchedule_Delegate));
            // The value comes back through the reference.
            Int32 ret = getWURepairSchedule(ref sch);

            return ret;
        }

        /// <summary>
        /// By-value Int32.
        /// </summary>
        private delegate Int32 SC_SetWURepairSchedule_Delegate(Int32 sch);
        /// <summary>
        /// Windows Update用インストール予定パッチ設定
        /// </summary>
        /// <param name="sch"></param>
        /// <returns></returns>
        public Int32 SC_SetWURepairSchedule(Int32 sch)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWURepairSchedule");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWURepairSchedule_Delegate setWURepairSchedule = (SC_SetWURepairSchedule_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWURepairSchedule_Delegate));
            // Forwarded unchecked.
            Int32 ret = setWURepairSchedule(sch);

            return ret;
        }

        /// <summary>
        /// data is a by-reference Int32 holding the wait time.
        /// </summary>
        private delegate Int32 SC_GetWUShutdownWaitTime_Delegate(ref Int32 data);
        /// <summary>
        /// Windows Update用シャットダウン待ち時間取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_GetWUShutdownWaitTime(ref Int32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // data stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWUShutdownWaitTime");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWUShutdownWaitTime_Delegate get = (SC_GetWUShutdownWaitTime_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWUShutdownWaitTime_Delegate));
            // The wait time comes back through the reference; its unit is set by the library.
            Int32 ret = get(ref data);

            return ret;
        }

        /// <summary>
        /// By-value Int32 wait time.
        /// </summary>
        private delegate Int32 SC_SetWUShutdownWaitTime_Delegate(Int32 data);
        /// <summary>
        /// Windows Update用シャットダウン待ち時間設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetWUShutdownWaitTime(Int32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWUShutdownWaitTime");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWUShutdownWaitTime_Delegate set = (SC_SetWUShutdownWaitTime_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWUShutdownWaitTime_Delegate));
            // Forwarded without range checks.
            Int32 ret = set(data);

            return ret;
        }

        /// <summary>
        /// data is a by-reference Int32.
        /// </summary>
        private delegate Int32 SC_GetWURebootWaitTime_Delegate(ref Int32 data);
        /// <summary>
        /// Windows Update用再起動待ち時間取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_GetWURebootWaitTime(ref Int32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // data stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWURebootWaitTime");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWURebootWaitTime_Delegate get = (SC_GetWURebootWaitTime_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWURebootWaitTime_Delegate));
            // The wait time comes back through the reference.
            Int32 ret = get(ref data);

            return ret;
        }

        /// <summary>
        /// By-value Int32.
        /// </summary>
        private delegate Int32 SC_SetWURebootWaitTime_Delegate(Int32 data);
        /// <summary>
        /// Windows Update用再起動待ち時間設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetWURebootWaitTime(Int32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWURebootWaitTime");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWURebootWaitTime_Delegate set = (SC_SetWURebootWaitTime_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWURebootWaitTime_Delegate));
            // Forwarded unchecked.
            Int32 ret = set(data);

            return ret;
        }

        /// <summary>
        /// data is a by-reference byte.
        /// </summary>
        private delegate Int32 SC_GetWULocalExec_Delegate(ref Byte data);
        /// <summary>
        /// Windows Update用Localからのパッチ発見取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_GetWULocalExec(ref Byte data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // data stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWULocalExec");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWULocalExec_Delegate get = (SC_GetWULocalExec_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWULocalExec_Delegate));
            // The flag comes back through the reference.
            Int32 ret = get(ref data);

            return ret;
        }

        /// <summary>
        /// By-value byte.
        /// </summary>
        private delegate Int32 SC_SetWULocalExec_Delegate(Byte data);
        /// <summary>
        /// Windows Update用Localからのパッチ発見設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetWULocalExec(Byte data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWULocalExec");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWULocalExec_Delegate set = (SC_SetWULocalExec_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWULocalExec_Delegate));
            // Forwarded unchecked.
            Int32 ret = set(data);

            return ret;
        }

        /// <summary>
        /// data is a by-reference Int32, unlike the byte-sized flags around it.
        /// </summary>
        private delegate Int32 SC_GetWUMoveFileExRetryFlg_Delegate(ref Int32 data);
        /// <summary>
        /// MoveFileExのリトライフラグ取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_GetWUMoveFileExRetryFlg(ref Int32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // data stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWUMoveFileExRetryFlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWUMoveFileExRetryFlg_Delegate get = (SC_GetWUMoveFileExRetryFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWUMoveFileExRetryFlg_Delegate));
            // The flag comes back through the reference.
            Int32 ret = get(ref data);

            return ret;
        }

        /// <summary>
        /// By-value Int32 flag.
        /// </summary>
        private delegate Int32 SC_SetWUMoveFileExRetryFlg_Delegate(Int32 data);
        /// <summary>
        /// MoveFileExのリトライフラグ設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetWUMoveFileExRetryFlg(Int32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWUMoveFileExRetryFlg");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWUMoveFileExRetryFlg_Delegate set = (SC_SetWUMoveFileExRetryFlg_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWUMoveFileExRetryFlg_Delegate));
            // Forwarded unchecked.
            Int32 ret = set(data);

            return ret;
        }

        /// <summary>
        /// data is a by-reference byte.
        /// </summary>
        private delegate Int32 SC_GetWULocalPatchFound_Delegate(ref Byte data);
        /// <summary>
        /// Windows Update用インストール対象にパッチあり取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_GetWULocalPatchFound(ref Byte data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // data stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWULocalPatchFound");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWULocalPatchFound_Delegate get = (SC_GetWULocalPatchFound_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWULocalPatchFound_Delegate));
            // The flag comes back through the reference.
            Int32 ret = get(ref data);

            return ret;
        }

        /// <summary>
        /// By-value byte.
        /// </summary>
        private delegate Int32 SC_SetWULocalPatchFound_Delegate(Byte data);
        /// <summary>
        /// Windows Update用インストール対象にパッチあり設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetWULocalPatchFound(Byte data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWULocalPatchFound");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWULocalPatchFound_Delegate set = (SC_SetWULocalPatchFound_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWULocalPatchFound_Delegate));
            // Forwarded unchecked.
            Int32 ret = set(data);

            return ret;
        }

        /// <summary>
        /// Output buffer without a size argument, bounded only by the builder's capacity.
        /// </summary>
        private delegate Int32 SC_GetWULocalPatchSearchDateTime_Delegate([MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder time);
        /// <summary>
        /// Windows Update用Localからのパッチ検索日時取得
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public Int32 SC_GetWULocalPatchSearchDateTime(System.Text.StringBuilder time)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The builder is untouched on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetWULocalPatchSearchDateTime");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetWULocalPatchSearchDateTime_Delegate get = (SC_GetWULocalPatchSearchDateTime_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetWULocalPatchSearchDateTime_Delegate));
            // Text the library writes appears in time after the call.
            Int32 ret = get(time);

            return ret;
        }

        /// <summary>
        /// One-way UTF-16 copy.
        /// </summary>
        private delegate Int32 SC_SetWULocalPatchSearchDateTime_Delegate([MarshalAs(UnmanagedType.LPWStr)] string time);
        /// <summary>
        /// Windows Update用Localからのパッチ検索日時設定
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public Int32 SC_SetWULocalPatchSearchDateTime(string time)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetWULocalPatchSearchDateTime");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetWULocalPatchSearchDateTime_Delegate set = (SC_SetWULocalPatchSearchDateTime_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetWULocalPatchSearchDateTime_Delegate));
            // Forwarded as given.
            Int32 ret = set(time);

            return ret;
        }

        /// <summary>
        /// data is a by-reference Int32 interval.
        /// </summary>
        private delegate Int32 SC_GetRTTimeInterval_Delegate(ref Int32 data);
        /// <summary>
        /// RT時刻通知監視用インターバルの取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_GetRTTimeInterval(ref Int32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // data stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetRTTimeInterval");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetRTTimeInterval_Delegate get = (SC_GetRTTimeInterval_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetRTTimeInterval_Delegate));
            // The interval comes back through the reference.
            Int32 ret = get(ref data);

            return ret;
        }

        /// <summary>
        /// By-value Int32 interval.
        /// </summary>
        private delegate Int32 SC_SetRTTimeInterval_Delegate(Int32 data);
        /// <summary>
        /// RT時刻通知監視用インターバルの設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetRTTimeInterval(Int32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetRTTimeInterval");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetRTTimeInterval_Delegate set = (SC_SetRTTimeInterval_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetRTTimeInterval_Delegate));
            // Forwarded without range checks.
            Int32 ret = set(data);

            return ret;
        }

        /// <summary>
        /// data is a by-reference byte flag.
        /// </summary>
        private delegate Int32 SC_GetRTSettingNotify_Delegate(ref Byte data);
        /// <summary>
        /// RT設定情報監視用フラグの取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_GetRTSettingNotify(ref Byte data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // data stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetRTSettingNotify");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetRTSettingNotify_Delegate get = (SC_GetRTSettingNotify_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetRTSettingNotify_Delegate));
            // The flag comes back through the reference.
            Int32 ret = get(ref data);

            return ret;
        }

        /// <summary>
        /// By-value byte flag.
        /// </summary>
        private delegate Int32 SC_SetRTSettingNotify_Delegate(Byte data);
        /// <summary>
        /// RT設定情報監視用フラグの設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetRTSettingNotify(Byte data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetRTSettingNotify");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetRTSettingNotify_Delegate set = (SC_SetRTSettingNotify_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetRTSettingNotify_Delegate));
            // Forwarded unchecked.
            Int32 ret = set(data);

            return ret;
        }

        /// <summary>
        /// data is a by-reference Int32 interval.
        /// </summary>
        private delegate Int32 SC_GetRTConnectRetryInterval_Delegate(ref Int32 data);
        /// <summary>
        /// RT再接続用インターバルの取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_GetRTConnectRetryInterval(ref Int32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // data stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetRTConnectRetryInterval");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetRTConnectRetryInterval_Delegate get = (SC_GetRTConnectRetryInterval_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetRTConnectRetryInterval_Delegate));
            // The interval comes back through the reference.
            Int32 ret = get(ref data);

            return ret;
        }

        /// <summary>
        /// By-value Int32 interval.
        /// </summary>
        private delegate Int32 SC_SetRTConnectRetryInterval_Delegate(Int32 data);
        /// <summary>
        /// RT再接続用インターバルの設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetRTConnectRetryInterval(Int32 data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetRTConnectRetryInterval");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetRTConnectRetryInterval_Delegate set = (SC_SetRTConnectRetryInterval_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetRTConnectRetryInterval_Delegate));
            // Forwarded unchecked.
            Int32 ret = set(data);

            return ret;
        }

        /// <summary>
        /// data is a by-reference byte flag.
        /// </summary>
        private delegate Int32 SC_GetRTForceApply_Delegate(ref Byte data);
        /// <summary>
        /// RT使用中は設定変更中止も設定変更する用フラグの取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_GetRTForceApply(ref Byte data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // data stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetRTForceApply");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_GetRTForceApply_Delegate get = (SC_GetRTForceApply_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetRTForceApply_Delegate));
            // The flag comes back through the reference.
            Int32 ret = get(ref data);

            return ret;
        }

        /// <summary>
        /// By-value byte flag.
        /// </summary>
        private delegate Int32 SC_SetRTForceApply_Delegate(Byte data);
        /// <summary>
        /// RT使用中は設定変更中止も設定変更する用フラグの設定
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Int32 SC_SetRTForceApply(Byte data)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetRTForceApply");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetRTForceApply_Delegate set = (SC_SetRTForceApply_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetRTForceApply_Delegate));
            // Forwarded unchecked.
            Int32 ret = set(data);

            return ret;
        }

        /// <summary>
        /// pos and size go by value together with a pointer to a caller-allocated buffer of size
        /// bytes that the library fills.
        /// </summary>
        private delegate Int32 SC_GetNFWData_Delegate(Int32 pos, IntPtr data, Int32 size);
        /// <summary>
        /// NFWデータ取得
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="dataList"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public Int32 SC_GetNFWData(Int32 pos, out byte[] dataList, Int32 size)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();
            // dataList is null on -92 and -91, and a new array of size bytes once the native call
            // has been made.
            dataList = null;

            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            Int32 ret = 0;

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetNFWData");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            // Exactly size bytes are allocated and the same count is sent to the library, so the
            // library is told the buffer's true length.
            IntPtr nfw = Marshal.AllocHGlobal(size);

            SC_GetNFWData_Delegate getNfwData = (SC_GetNFWData_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetNFWData_Delegate));
            // pos is forwarded unchecked, so any offset rules live in the library.
            ret = getNfwData(
                pos,
                nfw,
                size);

            // The array is created after the call whatever the result, and holds exactly size
            // bytes. For example, size 16 gives a 16-element array copied from offsets 0–15.
            dataList = new byte[size];

            // Bytes are copied one at a time by offset, preserving their order.
            for (int i = 0; i < size; i++) {
                Byte t = Marshal.ReadByte(nfw, i);
                dataList[i] = t;
            }

            // The native buffer is freed after the copy, so dataList does not depend on it.
            Marshal.FreeHGlobal(nfw);

            return ret;
        }

        /// <summary>
        /// NFWデータ取得 (サイズを UInt32 で渡す呼び出し元向け)
        /// </summary>
        public Int32 SC_GetNFWData(Int32 pos, out byte[] dataList, UInt32 size)
        {
            // Overload for callers holding an unsigned size: it casts to Int32 and forwards, so
            // every check and code is those of the Int32 version.
            return SC_GetNFWData(pos, out dataList, (Int32)size);
        }

        /// <summary>
        /// pos and size go by value together with a pointer to a buffer the managed side has
        /// already filled.
        /// </summary>
        private delegate Int32 SC_SetNFWData_Delegate(Int32 pos, IntPtr data, Int32 size);
        /// <summary>
        /// NFWデータ設定
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="dataList"></param>
        /// <returns></returns>
        public Int32 SC_SetNFWData(Int32 pos, byte[] dataList)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // On this path no unmanaged memory has been allocated yet, so nothing needs freeing.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            // This initial 0 is replaced by the native result before the method returns it.
            Int32 ret = 0;

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetNFWData");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            // The native copy is exactly dataList.Length bytes, and that length is what is sent as
            // size. A null dataList throws NullReferenceException here, after both checks.
            IntPtr nfw = Marshal.AllocHGlobal(dataList.Length);
            // Bytes are written in array order, so byte i of dataList lands at offset i.
            for (int i = 0; i < dataList.Length; ++i) {
                Marshal.WriteByte(nfw, i, dataList[i]);
            }

           SC_SetNFWData_Delegate setNfwData = (SC_SetNFWData_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetNFWData_Delegate));
            // size is taken from the array itself, so the length the library is told always
            // matches the buffer.
            ret = setNfwData(
                pos,
                nfw,
                dataList.Length);

            // The buffer is freed once the call returns.
            Marshal.FreeHGlobal(nfw);

            return ret;
        }

        /// <summary>
        /// Three UTF-16 output buffers with no sizes, so each builder's capacity alone sets how
        /// much the library may write into it.
        /// </summary>
        private delegate Int32 SC_COM_GetSecretString_Delegate([MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder data1, [MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder data2, [MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder data3);
        /// <summary>
        /// シークレット文字列を取得する
        /// </summary>
        /// <param name="data1"></param>
        /// <param name="data2"></param>
        /// <param name="data3"></param>
        /// <returns></returns>
        public Int32 SC_COM_GetSecretString(System.Text.StringBuilder data1, System.Text.StringBuilder data2, System.Text.StringBuilder data3)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // All three builders are untouched on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_COM_GetSecretString");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_COM_GetSecretString_Delegate com_GetSecretString = (SC_COM_GetSecretString_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_COM_GetSecretString_Delegate));
            // Text the library writes appears in the three builders after the call.
            Int32 ret = com_GetSecretString(data1, data2, data3);

            return ret;
        }

        /// <summary>
        /// Three one-way UTF-16 string copies.
        /// </summary>
        private delegate Int32 SC_COM_SetSecretString_Delegate([MarshalAs(UnmanagedType.LPWStr)] string data1, [MarshalAs(UnmanagedType.LPWStr)] string data2, [MarshalAs(UnmanagedType.LPWStr)] string data3);
        /// <summary>
        /// シークレット文字列を設定する
        /// </summary>
        /// <param name="data1"></param>
        /// <param name="data2"></param>
        /// <param name="data3"></param>
        /// <returns></returns>
        public Int32 SC_COM_SetSecretString(string data1, string data2, string data3)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call; none of the strings is stored or logged.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_COM_SetSecretString");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_COM_SetSecretString_Delegate com_SetSecretString = (SC_COM_SetSecretString_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_COM_SetSecretString_Delegate));
            // The three strings are forwarded in order without checks.
            Int32 ret = com_SetSecretString(data1, data2, data3);

            return ret;
        }

        /// <summary>
        /// No-argument export resolved separately from SC_ParmExFree and SC_ParmExAllClear.
        /// </summary>
        private delegate Int32 SC_ParmExAllocate_Delegate();
        /// <summary>
        /// バックアップ・リストアの引数一時格納領域取得
        /// </summary>
        /// <returns></returns>
        public Int32 SC_ParmExAllocate()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_ParmExAllocate");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_ParmExAllocate_Delegate parmExAllocate = (SC_ParmExAllocate_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_ParmExAllocate_Delegate));
            // The class records nothing about this call, so matching it with a free is left to
            // callers.
            Int32 ret = parmExAllocate();

            return ret;
        }

        /// <summary>
        /// No-argument export, the counterpart named to SC_ParmExAllocate.
        /// </summary>
        private delegate Int32 SC_ParmExFree_Delegate();
        /// <summary>
        /// バックアップ・リストアの引数一時格納領域解放
        /// </summary>
        /// <returns></returns>
        public Int32 SC_ParmExFree()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_ParmExFree");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_ParmExFree_Delegate parmExFree = (SC_ParmExFree_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_ParmExFree_Delegate));
            // Forwarded in whatever order callers make it; no allocation state is checked here.
            Int32 ret = parmExFree();

            return ret;
        }

        /// <summary>
        /// path goes as a one-way UTF-16 copy, and the answer is the return value.
        /// </summary>
        private delegate Int32 SC_IsVirtualHardDiskDrive_Delegate([MarshalAs(UnmanagedType.LPWStr)] string path);
        /// <summary>
        /// 仮想HDDファイルがあるドライブかどうか取得
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public Int32 SC_IsVirtualHardDiskDrive(string path)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 shares the Int32 range with the answer, so callers must test for it.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_IsVirtualHardDiskDrive");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_IsVirtualHardDiskDrive_Delegate isVirtualHardDiskDrive = (SC_IsVirtualHardDiskDrive_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_IsVirtualHardDiskDrive_Delegate));
            // The return value is both answer and outcome.
            Int32 ret = isVirtualHardDiskDrive(path);

            return ret;
        }

        /// <summary>
        /// mode goes by value.
        /// </summary>
        private delegate Int32 SC_PreInstall_Delegate(int mode);
        /// <summary>
        /// サブシステムインストール前処理
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public Int32 SC_PreInstall(int mode)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_PreInstall");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_PreInstall_Delegate preInstall = (SC_PreInstall_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_PreInstall_Delegate));
            // mode is forwarded unchecked.
            Int32 ret = preInstall(mode);

            return ret;
        }

        /// <summary>
        /// drive is a by-reference char that the library can overwrite.
        /// </summary>
        private delegate Int32 SC_GetJobOfflineDrive_Delegate(ref char drive);
        /// <summary>
        /// 遠隔オフラインドライブ情報取得
        /// </summary>
        /// <param name="drive"></param>
        /// <returns></returns>
        public Int32 SC_GetJobOfflineDrive(ref char drive)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The caller's drive char stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetJobOfflineDrive");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetJobOfflineDrive_Delegate getJobOfflineDrive = (SC_GetJobOfflineDrive_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetJobOfflineDrive_Delegate));
            // The drive letter comes back through the reference.
            ret = getJobOfflineDrive(ref drive);
            return ret;
        }

        /// <summary>
        /// By-value char setter.
        /// </summary>
        private delegate Int32 SC_SetJobOfflineDrive_Delegate(char drive);
        /// <summary>
        /// 遠隔オフラインドライブ情報設定
        /// </summary>
        /// <param name="drive"></param>
        /// <returns></returns>
        public Int32 SC_SetJobOfflineDrive(char drive)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero) {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetJobOfflineDrive");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_SetJobOfflineDrive_Delegate setJobOfflineDrive = (SC_SetJobOfflineDrive_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetJobOfflineDrive_Delegate));
            // The drive letter is forwarded unchecked, with no case or range test on this side.
            ret = setJobOfflineDrive(drive);
            return ret;
        }

        /// <summary>
        /// repairMode is a by-reference byte.
        /// </summary>
        private delegate Int32 SC_GetQupBackupRepairMode_Delegate(ref Byte repairMode);
        /// <summary>
        /// Q更新プログラム用バックアップ・リストアモード取得
        /// </summary>
        /// <param name="repairMode"></param>
        /// <returns></returns>
        public Int32 SC_GetQupBackupRepairMode(ref Byte repairMode)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // repairMode stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetQupBackupRepairMode");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_GetQupBackupRepairMode_Delegate getQupBackupRepairMode = (SC_GetQupBackupRepairMode_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetQupBackupRepairMode_Delegate));
            // The mode comes back through the reference.
            Int32 ret = getQupBackupRepairMode(ref repairMode);

            return ret;
        }

        /// <summary>
        /// By-value byte setter.
        /// </summary>
        private delegate Int32 SC_SetQupBackupRepairMode_Delegate(Byte repairMode);
        /// <summary>
        /// Q更新プログラム用バックアップ・リストアモード設定
        /// </summary>
        /// <param name="repairMode"></param>
        /// <returns></returns>
        public Int32 SC_SetQupBackupRepairMode(Byte repairMode)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetQupBackupRepairMode");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_SetQupBackupRepairMode_Delegate setQupBackupRepairMode = (SC_SetQupBackupRepairMode_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetQupBackupRepairMode_Delegate));
            // Forwarded unchecked.
            Int32 ret = setQupBackupRepairMode(repairMode);

            return ret;
        }

        /// <summary>
        /// applyFlag is a by-reference byte.
        /// </summary>
        private delegate Int32 SC_GetQupUpdateProgramApplyFlag_Delegate(ref Byte applyFlag);
        /// <summary>
        /// Q更新プログラム用更新プログラム稼動フラグ
        /// </summary>
        /// <param name="applyFlag"></param>
        /// <returns></returns>
        public Int32 SC_GetQupUpdateProgramApplyFlag(ref Byte applyFlag)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // applyFlag stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetQupUpdateProgramApplyFlag");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_GetQupUpdateProgramApplyFlag_Delegate getQupUpdateProgramApplyFlag = (SC_GetQupUpdateProgramApplyFlag_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetQupUpdateProgramApplyFlag_Delegate));
            // The flag comes back through the reference.
            Int32 ret = getQupUpdateProgramApplyFlag(ref applyFlag);

            return ret;
        }

        /// <summary>
        /// By-value byte setter.
        /// </summary>
        private delegate Int32 SC_SetQupUpdateProgramApplyFlag_Delegate(Byte applyFlag);
        /// <summary>
        /// Q更新プログラム用更新プログラム稼動フラグ
        /// </summary>
        /// <param name="applyFlag"></param>
        /// <returns></returns>
        public Int32 SC_SetQupUpdateProgramApplyFlag(Byte applyFlag)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetQupUpdateProgramApplyFlag");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_SetQupUpdateProgramApplyFlag_Delegate setQupUpdateProgramApplyFlag = (SC_SetQupUpdateProgramApplyFlag_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetQupUpdateProgramApplyFlag_Delegate));
            // Forwarded unchecked.
            Int32 ret = setQupUpdateProgramApplyFlag(applyFlag);

            return ret;
        }

        /// <summary>
        /// commands is a by-reference Int32.
        /// </summary>
        private delegate Int32 SC_GetQupAgentCmdInfo_Delegate(ref Int32 commands);
        /// <summary>
        /// Q更新プログラム用エージェント指令情報
        /// </summary>
        /// <param name="commands"></param>
        /// <returns></returns>
        public Int32 SC_GetQupAgentCmdInfo( ref Int32 commands)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // commands stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetQupAgentCmdInfo");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_GetQupAgentCmdInfo_Delegate getQupAgentCmdInfo = (SC_GetQupAgentCmdInfo_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetQupAgentCmdInfo_Delegate));
            // The value comes back through the reference.
            Int32 ret = getQupAgentCmdInfo(ref commands);

            return ret;
        }

        /// <summary>
        /// By-value Int32 setter.
        /// </summary>
        private delegate Int32 SC_SetQupAgentCmdInfo_Delegate(Int32 commands);
        /// <summary>
        /// Q更新プログラム用エージェント指令情報設定
        /// </summary>
        /// <param name="commands"></param>
        /// <returns></returns>
        public Int32 SC_SetQupAgentCmdInfo(Int32 commands)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetQupAgentCmdInfo");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_SetQupAgentCmdInfo_Delegate setQupAgentCmdInfo = (SC_SetQupAgentCmdInfo_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetQupAgentCmdInfo_Delegate));
            // Forwarded unchecked.
            Int32 ret = setQupAgentCmdInfo(commands);

            return ret;
        }

        /// <summary>
        /// flag is a by-reference byte.
        /// </summary>
        private delegate Int32 SC_GetQupBackupRepairModeFlag_Delegate(ref Byte flag);
        /// <summary>
        /// Q更新プログラム用バックアップ・リストアモードフラグ取得
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public Int32 SC_GetQupBackupRepairModeFlag(ref Byte flag)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // flag stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetQupBackupRepairModeFlag");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_GetQupBackupRepairModeFlag_Delegate setQupBackupRepairModeFlag = (SC_GetQupBackupRepairModeFlag_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetQupBackupRepairModeFlag_Delegate));
            // The value comes back through the reference from the getter export, despite the
            // local's name.
            Int32 ret = setQupBackupRepairModeFlag(ref flag);

            return ret;
        }

        /// <summary>
        /// By-value byte setter.
        /// </summary>
        private delegate Int32 SC_SetQupBackupRepairModeFlag_Delegate(Byte flag);
        /// <summary>
        /// Q更新プログラム用バックアップ・リストアモードフラグ設定
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public Int32 SC_SetQupBackupRepairModeFlag(Byte flag)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetQupBackupRepairModeFlag");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_SetQupBackupRepairModeFlag_Delegate setQupBackupRepairModeFlag = (SC_SetQupBackupRepairModeFlag_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetQupBackupRepairModeFlag_Delegate));
            // Forwarded unchecked.
            Int32 ret = setQupBackupRepairModeFlag(flag);

            return ret;
        }

        /// <summary>
        /// No-argument export.
        /// </summary>
        private delegate Int32 SC_SetNoinstall_Delegate();
        /// <summary>
        /// インストール処理無しフラグ設定
        /// </summary>
        /// <returns></returns>
        public Int32 SC_SetNoinstall()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 means no flag was set by this call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetNoinstall");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetNoinstall_Delegate set = (SC_SetNoinstall_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetNoinstall_Delegate));
            // The result is returned unchanged.
            Int32 ret = set();

            return ret;
        }

        /// <summary>
        /// No-argument export.
        /// </summary>
        private delegate Int32 SC_SetDriverOFF_Delegate();
        /// <summary>
        /// ドライバ停止フラグ設定
        /// </summary>
        /// <returns></returns>
        public Int32 SC_SetDriverOFF()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 means the library was not asked to do anything.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetDriverOFF");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            //関数実行
            SC_SetDriverOFF_Delegate set = (SC_SetDriverOFF_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetDriverOFF_Delegate));
            // The result is returned unchanged.
            Int32 ret = set();

            return ret;
        }

        /// <summary>
        /// Three by-reference Int32 values that the library fills in one call.
        /// </summary>
        private  delegate Int32 SC_GetCapaState_Delegate(ref Int32 diskPer, ref Int32 ramSize, ref Int32 ramUse);
        /// <summary>
        ///メモリ空き容量取得関数
        /// </summary>
        /// <param name="diskPer"></param>
        /// <param name="ramSize"></param>
        /// <param name="ramUse"></param>
        /// <returns></returns>
        public Int32 SC_GetCapaState(ref Int32 diskPer, ref Int32 ramSize, ref Int32 ramUse)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // All three caller values stay unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetCapaState");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            Int32 ret;
            SC_GetCapaState_Delegate getCapaState = (SC_GetCapaState_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetCapaState_Delegate));
            // The three values come back through their references, while the return value carries
            // the outcome.
            ret = getCapaState(ref diskPer, ref ramSize, ref ramUse);
            return ret;
        }

        /// <summary>
        /// A pointer to a byte buffer and its size in bytes, passed as an unsigned value.
        /// </summary>
        private delegate Int32 SC_GetMBOSIndex_Delegate(IntPtr osIndex, uint size);
        /// <summary>
        /// マルチブートサブシステムＯＳ判定情報取得
        /// </summary>
        /// <param name="osIndexList"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public Int32 SC_GetMBOSIndex(out List<byte> osIndexList, uint size)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();
            // osIndexList is null on -92 and -91, and holds size bytes once the native call has
            // been made.
            osIndexList = null;

            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            // Replaced by the native result before the method returns it.
            Int32 ret = 0;

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetMBOSIndex");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            // size is cast to Int32 for AllocHGlobal but sent to the library unchanged as uint, so
            // both sides use the same count.
            IntPtr os = Marshal.AllocHGlobal((Int32)size);

            SC_GetMBOSIndex_Delegate getMBOSIndex = (SC_GetMBOSIndex_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetMBOSIndex_Delegate));
            // The library fills the buffer of size bytes.
            ret = getMBOSIndex(os, size);

            osIndexList = new List<byte>();

            // The counter is compared against size widened through ulong to long, so the
            // comparison is done on the full unsigned value. For example, size 4 copies offsets
            // 0–3 into a four-element list.
            for (int i = 0; i < (long)(ulong)size; i++)
            {
                Byte t = Marshal.ReadByte(os, i);
                osIndexList.Add(t);
            }

            // The native buffer is freed after the copy.
            Marshal.FreeHGlobal(os);

            return ret;
        }

        private delegate Int32 SC_SetMBOSIndex_Delegate(IntPtr osIndex, uint size);
        /// <summary>
        /// マルチブートサブシステムＯＳ判定情報設定
        /// </summary>
        /// <param name="osIndexList"></param>
        /// <returns></returns>
        public Int32 SC_SetMBOSIndex(List<byte> osIndexList)
        {
            // The list's Count is both the allocation size and the size sent to the library.
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            // Replaced by the native result before it is returned.
            Int32 ret = 0;

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetMBOSIndex");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            // Exactly Count bytes are allocated; a null list throws NullReferenceException here,
            // after both checks.
            IntPtr os = Marshal.AllocHGlobal(osIndexList.Count);
            // Byte i of the list is written at offset i, keeping list order.
            for (int i = 0; i < osIndexList.Count; ++i)
            {
                Marshal.WriteByte(os, i, osIndexList[i]);
            }

            SC_SetMBOSIndex_Delegate setMBOSIndex = (SC_SetMBOSIndex_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetMBOSIndex_Delegate));
            // Count is cast to uint for the size argument, matching the bytes written.
            ret = setMBOSIndex(
                os,
                (uint)osIndexList.Count);

            // The buffer is freed after the call.
            Marshal.FreeHGlobal(os);
            return ret;
        }

        /// <summary>
        /// errorStatus is a by-reference byte.
        /// </summary>
        private delegate Int32 SC_GetQupErrorStatus_Delegate(ref Byte errorStatus);
        /// <summary>
        /// Q更新プログラム用エラー状態取得
        /// </summary>
        /// <param name="errorStatus"></param>
        /// <returns></returns>
        public Int32 SC_GetQupErrorStatus(ref Byte errorStatus)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // errorStatus stays unchanged on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_GetQupErrorStatus");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_GetQupErrorStatus_Delegate getQupErrorStatus = (SC_GetQupErrorStatus_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_GetQupErrorStatus_Delegate));
            // The status comes back through the reference.
            Int32 ret = getQupErrorStatus(ref errorStatus);

            return ret;
        }

        /// <summary>
        /// By-value byte setter.
        /// </summary>
        private delegate Int32 SC_SetQupErrorStatus_Delegate(Byte errorStatus);
        /// <summary>
        /// Q更新プログラム用エラー状態設定
        /// </summary>
        /// <param name="errorStatus"></param>
        /// <returns></returns>
        public Int32 SC_SetQupErrorStatus(Byte errorStatus)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 before any native call.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_SetQupErrorStatus");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_SetQupErrorStatus_Delegate setQupErrorStatus = (SC_SetQupErrorStatus_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_SetQupErrorStatus_Delegate));
            // Forwarded unchecked.
            Int32 ret = setQupErrorStatus(errorStatus);

            return ret;
        }

        /// <summary>
        /// No-argument export whose answer is the return value; GetBootKind below depends on it.
        /// </summary>
        private delegate Int32 SC_COM_GetBiosType_Delegate();
        /// <summary>
        /// BIOS/UEFIの起動方法を確認する
        /// </summary>
        /// <returns></returns>
        public Int32 SC_COM_GetBiosType()
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The -92 returned here is negative, so GetBootKind reports it as an error.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_COM_GetBiosType");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_COM_GetBiosType_Delegate com_GetBiosType = (SC_COM_GetBiosType_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_COM_GetBiosType_Delegate));
            // Non-negative results are what GetBootKind turns into a boot kind.
            Int32 ret = com_GetBiosType();

            return ret;
        }

        /// <summary>
        /// Turns SC_COM_GetBiosType into a BzClientData.BootKind. A non-negative result becomes the
        /// enum value with that number and gives true. A negative result, including the wrapper's
        /// -92 and -91, is logged and gives false with bootKind at its default.
        /// </summary>
        public bool GetBootKind(out BzClientData.BootKind bootKind)
        {
            // The out value is set up front so it is assigned on both branches.
            bootKind = default(BzClientData.BootKind);

            int ret = SC_COM_GetBiosType();
            if (ret >= 0) {
                // Enum.Parse on the decimal text accepts any number, defined or not. A result of 1
                // yields the value 1, and a number with no named member still parses into an
                // unnamed BootKind value.
                bootKind = (BzClientData.BootKind)Enum.Parse(typeof(BzClientData.BootKind), ret.ToString());
                return true;
            } else {
                // The logged message includes the negative code, which is the only record of why
                // false was returned.
                NcLogger.Error(MethodBase.GetCurrentMethod(), "SC_COM_GetBiosType エラー:{0}", ret);
                return false;
            }
        }

        /// <summary>
        /// A UTF-16 output buffer plus a by-reference size, so the library can read the buffer's
        /// size and write a different one back.
        /// </summary>
        private delegate Int32 SC_COM_GetBootEntryInfo_Delegate([MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder buffer, ref Int32 bufferSize);
        /// <summary>
        /// ブートエントリ情報を取得する
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public Int32 SC_COM_GetBootEntryInfo(System.Text.StringBuilder buffer)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // The builder's capacity is left as given on the early paths.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            // Replaced by the first native call's result.
            Int32 ret = 0;

            //コンフィギュレーションDLLの関数を呼び出す
            IntPtr ptr = GetProcAddress(bzConfig, "SC_COM_GetBootEntryInfo");
            if (ptr == IntPtr.Zero)
            {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_COM_GetBootEntryInfo_Delegate get = (SC_COM_GetBootEntryInfo_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_COM_GetBootEntryInfo_Delegate));
            // The size sent is the builder's current capacity in characters.
            Int32 bufferSize = buffer.Capacity;

            ret = get(buffer, ref bufferSize);
            // If the first call returns -20, the builder is grown to the size the library wrote
            // back plus one, and the call is repeated once with that capacity. For example, a
            // reported 300 gives capacity 301 and 301 is sent. Any other first result, or the
            // second call's result, is returned as is.
            if (ret == -20) {
                buffer.Capacity = bufferSize + 1;
                bufferSize = buffer.Capacity;
                ret = get(buffer, ref bufferSize);
            }

            return ret;
        }

        /// <summary>
        /// The drive letter is marshaled explicitly as a 16-bit unsigned value through
        /// UnmanagedType.U2.
        /// </summary>
        private delegate Int32 SC_IsDriveSupported_Delegate([MarshalAs(UnmanagedType.U2)] char drive);
        /// <summary>
        /// ドライブのファイルシステムがサポートしているか、確認する
        /// </summary>
        /// <param name="drive"></param>
        /// <returns></returns>
        public Int32 SC_IsDriveSupported(char drive)
        {
            MethodBase me = System.Reflection.MethodBase.GetCurrentMethod();

            // -92 shares the Int32 range with the library's answer.
            if (bzConfig == IntPtr.Zero)
            {
                NcLogger.Information(me, "DLLがロードされていません。");
                return -92;
            }

            //関数取得
            IntPtr ptr = GetProcAddress(bzConfig, "SC_IsDriveSupported");
            if (ptr == IntPtr.Zero) {
                NcLogger.Error(me, "DLLに関数が見つかりません。");
                return -91;
            }

            SC_IsDriveSupported_Delegate isDriveSupported = (SC_IsDriveSupported_Delegate)Marshal.GetDelegateForFunctionPointer(ptr, typeof(SC_IsDriveSupported_Delegate));
            // The return value is both answer and outcome.
            Int32 ret = isDriveSupported(drive);

            return ret;
        }

        //=====================================================================
        // BzconfigのXX関数（DLL未使用）
        //=====================================================================
        /// <summary>
        /// MsgnaDLLレジストリ確認
        /// </summary>
        /// <returns></returns>
        public bool ZC_CheckMsginaDLL()
        {
            // Forwards to BzConfigFunction without reading bzConfig, so it runs whether or not the
            // library is loaded.
            return BzConfigFunction.ZC_CheckMsginaDLL();
        }

        /// <summary>
        /// ログオンID存在確認
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ZC_IsExistLogonID(string id)
        {
            // Plain forward of id; the handle is not consulted.
            return BzConfigFunction.ZC_IsExistLogonID(id);
        }

        /// <summary>
        /// パスワードチェック
        /// </summary>
        /// <param name="id"></param>
        /// <param name="pass"></param>
        /// <returns></returns>
        public bool ZC_CheckPassword(string id, string pass)
        {
            // Both values are forwarded unchanged, and neither is logged here.
            return BzConfigFunction.ZC_CheckPassword(id, pass);
        }

        /// <summary>
        /// Administratosrチェック
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ZC_IsAdminUser(string id)
        {
            // Forwards id unchanged without touching the library handle.
            return BzConfigFunction.ZC_IsAdminUser(id);
        }

        /// <summary>
        /// XP環境チェック
        /// </summary>
        /// <returns></returns>
        public bool ZC_IsWindowsXP()
        {
            // Forwarded result; no library handle is involved.
            return BzConfigFunction.ZC_IsWindowsXP();
        }

        /// <summary>
        /// Returns the list BzConfigFunction produces, unchanged; neither the library handle nor
        /// any wrapper is involved.
        /// </summary>
        public List<string> ZC_GetPendingFileList()
        {
            return BzConfigFunction.ZC_GetPendingFileList();
        }
    }
}
