using Melvato.Common;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// 製品連携DLL(MelriraProd.dll)のラッパー。LoadDllLibrary で読み込み、関数ごとに
    /// GetProcAddress で呼び出します。読み込めない場合、各関数は無効(false)を返します。
    /// </summary>
    public class UseMelriraProd
    {
        private const string DLL_NAME = "MelriraProd.dll";

        private IntPtr module = IntPtr.Zero;

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int IP_IsEnableScDownload_Delegate();

        /// <summary>DLLを読み込みます。</summary>
        public bool LoadDllLibrary()
        {
            if (module != IntPtr.Zero)
            {
                return true;
            }
            try
            {
                module = LoadLibrary(NcEnvironment.MakeProgramFilePath(DLL_NAME));
            }
            catch (Exception ex)
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "LoadDllLibrary() {0} を読み込めません。{1}", DLL_NAME, ex.Message);
                module = IntPtr.Zero;
            }
            return module != IntPtr.Zero;
        }

        /// <summary>DLLを解放します。</summary>
        public void FreeDllLibrary()
        {
            if (module != IntPtr.Zero)
            {
                FreeLibrary(module);
                module = IntPtr.Zero;
            }
        }

        /// <summary>ScDownload(環境更新の取得)が有効かどうかを返します。</summary>
        public bool IP_IsEnableScDownload()
        {
            if (module == IntPtr.Zero)
            {
                return false;
            }
            IntPtr proc = GetProcAddress(module, "IP_IsEnableScDownload");
            if (proc == IntPtr.Zero)
            {
                return false;
            }
            IP_IsEnableScDownload_Delegate func = (IP_IsEnableScDownload_Delegate)Marshal.GetDelegateForFunctionPointer(proc, typeof(IP_IsEnableScDownload_Delegate));
            return func() != 0;
        }
    }
}
