using System.Runtime.InteropServices;

namespace Melvato.Util
{
    /// <summary>
    /// Windows API calls shared by the utility classes.
    /// </summary>
    public static class InvokeWin32Native
    {
        /// <summary>Adds a folder to the DLL search path of the process.</summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetDllDirectory(string lpPathName);
    }
}
