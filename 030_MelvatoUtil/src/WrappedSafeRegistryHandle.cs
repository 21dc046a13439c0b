using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Melvato.Util
{
    /// <summary>
    /// Registry key handle for the advapi32 Reg* calls of RegistryUtil; closes the key with RegCloseKey.
    /// </summary>
    public sealed class WrappedSafeRegistryHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        [DllImport("advapi32.dll")]
        private static extern int RegCloseKey(IntPtr hKey);

        /// <summary>Used by the marshaller for out handles.</summary>
        public WrappedSafeRegistryHandle() : base(true)
        {
        }

        public WrappedSafeRegistryHandle(IntPtr preexistingHandle, bool ownsHandle) : base(ownsHandle)
        {
            SetHandle(preexistingHandle);
        }

        protected override bool ReleaseHandle()
        {
            try
            {
                return RegCloseKey(handle) == 0;
            }
            catch (Exception)
            {
                // No advapi32 on this platform: there is no key to close.
                return true;
            }
        }
    }
}
