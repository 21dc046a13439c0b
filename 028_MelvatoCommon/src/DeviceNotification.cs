using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Melvato.Common
{
	/// <summary>
	/// Deviceの変化通知
	/// </summary>
	public class DeviceNotification
	{
		/// <summary>
		/// The values are the wParam codes carried by WM_DEVICECHANGE, so a cast of that wParam can
		/// be tested against this enum.
		/// </summary>
		public enum DeviceBroadcastStatus :int
		{
			/// <summary>
			/// 到着
			/// </summary>
			Arrival = DBT_DEVICEARRIVAL,
			/// <summary>
			/// 取り上げ完了
			/// </summary>
			RemoveComplete = DBT_DEVICEREMOVECOMPLETE
		}		
		/// <summary>
		/// ハードの到着および取り外しまたはシステム構成の変更などのデバイスの状態の変更をアプリケーションに通知 
		/// </summary>
		public const int WM_DEVICECHANGE = 0x0219;
	
		//
		// All the constants declared below are needed for 
		// the RegisterDeviceNotification() API function.
		//
		internal const int DEVICE_NOTIFY_SERVICE_HANDLE = 0x00000001;
		//サービス インターフェイスを介して受信する同一のクラスのメッセージ 
		internal const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 0x00000004;
		//すべてのデバイス情報を受け取る 
		internal const int DBT_DEVTYP_DEVICEINTERFACE = 5;
		//装置は、いずれかのデバイス インターフェイスに属する装置を示す。 
		internal const int DBT_DEVTYP_HANDLE       = 6;
		//装置は、デバイス ハンドルに関する装置を示す。 
		internal const int DBT_DEVICEARRIVAL       = 0x8000;
		//デバイスの到着 
		internal const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
		//デバイスが取り外されて消失 
		//
		// Device notifications will be sent mostly to applications with window handles
		// So, we need a structure for registering window handles - DEV_BROADCAST_DEVICEINTERFACE.
		// (Visit MSDN for alternate structures for registering service handles and so on.)
		// DEV_BROADCAST_DEVICEINTERFACE is the structure used to register and unregister 
		// an application for device notifications. The same structure is also embedded 
		// in the DEV_BROADCAST_HARDWARE structure.
		//
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
		internal struct DEV_BROADCAST_DEVICEINTERFACE
		{
			//The size of this structure, in bytes
			public int dbcc_size;
			//Set to DBT_DEVTYP_DEVICEINTERFACE
			public int dbcc_devicetype;
			//Reserved; do not use.
			public int dbcc_reserved;
			//The interface class GUID for the device interface class.
			[MarshalAs (UnmanagedType.ByValArray, SizeConst=16, ArraySubType=UnmanagedType.U1)]
			public byte[] dbcc_classguid;
			//A null-terminated string that specifies the name of the device.
			[MarshalAs (UnmanagedType.ByValArray, SizeConst=128)]
			public char[] dbcc_name;
		}
	
		/// <summary>
		/// Common header at the start of every device broadcast; read dbcc_devicetype here to pick
		/// which full structure to marshal.
		/// </summary>
		internal struct DEV_BROADCAST_HDR
		{
			public int dbcc_size;
			public int dbcc_devicetype;
			public int dbcc_reserved;
		}

		internal struct DEV_BROADCAST_HANDLE
		{
			public int   dbch_size;
			public int dbch_devicetype;
			public int dbch_reserved;
			/// <summary>
			/// IntPtr fields make this layout differ between 32-bit and 64-bit processes, so its
			/// size must be taken with Marshal.SizeOf at run time.
			/// </summary>
			public System.IntPtr dbch_handle;
			public System.IntPtr dbch_hdevnotify;
			public System.Guid dbch_eventguid;
			public long dbch_nameoffset;
			public byte dbch_data;
			public byte dbch_data1;
		}		
		
		/// <summary>
		/// SetLastError lets callers read Marshal.GetLastWin32Error when registration returns
		/// IntPtr.Zero.
		/// </summary>
		[DllImport ("user32.dll" , SetLastError = true)]
		private static extern IntPtr RegisterDeviceNotification(IntPtr intPtr,IntPtr notificationFilter,int flags);
		[DllImport("user32.dll" , CharSet = CharSet.Auto)]
		private static extern uint UnregisterDeviceNotification( IntPtr hHandle);

		/// <summary>
		/// デバイス通知を登録する
		/// </summary>
		/// <param name="intPtr">受信ウィンドウのハンドル</param>
		/// <param name="notificationFilter">デバイスタイプ固有のハンドルに関する情報データのポインタで、RegisterServiceNotificationの場合は、DevBroadcastHandle構造体のポインタを指定</param>
		/// <param name="flags">ハンドルのタイプ指定フラグ　RegisterServiceNotificationの場合は、DEVICE_NOTIFY_SERVICE_HANDLEを指定</param>
		/// <returns>通知ハンドル</returns>
		public static IntPtr Register(IntPtr intPtr,IntPtr notificationFilter,int flags)
		{
			// The filter must point to unmanaged memory holding a structure whose size field is
			// filled in; the returned handle must later be passed to Unregister.
			return RegisterDeviceNotification(intPtr,notificationFilter,flags);
		}

		/// <summary>
		/// デバイスの通知登録を解除する
		/// </summary>
		/// <param name="hHandle">開放ハンドル</param>
		/// <returns>0:失敗</returns>
		public static uint Unregister(IntPtr hHandle)
		{
			// Pass only a handle returned by Register; a return of 0 means the call failed.
			return UnregisterDeviceNotification(hHandle);
		}
	}
}
