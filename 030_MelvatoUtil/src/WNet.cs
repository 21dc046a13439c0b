using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Reflection;
namespace Melvato.Util {

	/// <summary>
	///     ネットワークリソースを列挙します。
	/// </summary>
	public class WNet {
		#region usings

		private enum Scope : uint {
			RESOURCE_CONNECTED = 1,
			RESOURCE_CONTEXT = 5,
			RESOURCE_GLOBALNET = 2,
			RESOURCE_REMEMBERED = 3
		}
		private enum Type : uint {
			RESOURCETYPE_ANY = 0,
			RESOURCETYPE_DISK = 1,
			RESOURCETYPE_PRINT = 2
		}
		private enum Usage : uint {
			RESOURCEUSAGE_CONNECTABLE = 1,
			RESOURCEUSAGE_CONTAINER = 2,
			RESOURCEUSAGE_ATTACHED = 16,
			RESOURCEUSAGE_ALL = 19
		}
		// When you just want all resource, specify these:
		// Scope.RESOURCE_GLOBALNET, Type.RESOURCETYPE_ANY, Usage.RESOURCEUSAGE_ALL
		private struct NETRESOURCE {
			public uint dwScope;
			public uint dwType;
			public uint dwDisplayType;
			public uint dwUsage;
			public string lpLocalName;
			public string lpRemoteName;
			public string lpComment;
			public string lpProvider;
		}

		/// <summary>
		///		ネットワーク情報を保持する構造体です。
		/// </summary>
		public struct HostInfo {
			/// <summary>ローカル名</summary>
			public string lpLocalName;
			/// <summary>リモート名</summary>
			public string lpRemoteName;
			/// <summary>コメント</summary>
			public string lpComment;
			/// <summary>プロバイダ名</summary>
			public string lpProvider;
		}
		#endregion

		private const uint NO_ERROR = 0;
		private const uint ERROR_INVALID_PARAMETER = 87;
		private const uint ERROR_NO_MORE_ITEMS = 259;
		private const uint ERROR_NOT_CONTAINER = 1207;
		private const uint ERROR_EXTENDED_ERROR = 1208;
		private const uint ERROR_NO_NETWORK = 1222;
		/// <summary>プロバイダ名</summary>
		public const string PROVIDER_MS_WIN_NET = "Microsoft Windows Network";

		/// <summary>
		///     The WNetOpenEnum function starts a network resource enumeration
		///
		/// </summary>
		[DllImport("Mpr.dll")]
		private static extern uint WNetOpenEnum(
			// resource scope
			[In] Scope dwScope,
			// resource type
			[In] Type dwType,
			// enumeration usage
			[In] Usage dwUsage,
			// pointer to resource structure
			[In] IntPtr lpNetResource,
			// handle to resource enumeration
			out IntPtr lphEnum);

		/// <summary>
		///     The WNetEnumResource function continues a network resource
		///     enumeration started by the WNetOpenEnum function.
		///
		/// </summary>
		/// <returns>0 if no error</returns>
		[DllImport("Mpr.dll")]
		private static extern uint WNetEnumResource(
			// resource enumeration handle
			[In] IntPtr hEnum,
			// entries to request (-1 for all)
			[In, Out] ref uint lpcCount,
			// pointer to buffer to receive results
			[Out] IntPtr lpBuffer,
			// pointer to size of buffer
			[In, Out] ref uint lpBufferSize);

		/// <summary>
		///     The WNetCloseEnum function ends a network enumeration started
		///     by the WNetOpenEnum function.
		///
		/// </summary>
		/// <returns>0 if no error</returns>
		[DllImport("Mpr.dll")]
		private static extern uint WNetCloseEnum(
			// resource enumeration handle
			[In] IntPtr hEnum);

		/// <summary>
		///     The WNetGetLastError function retrieves the most recent extended error code
		///     set by a called network provider function
		///
		/// </summary>
		/// <returns>0 if no error</returns>
		[DllImport("Mpr.dll")]
		private static extern uint WNetGetLastError(
			// extended error code
			out uint lpError,
			// error description string
			StringBuilder lpErrorBuf,
			// size of error description string buffer
			uint nErrorBufSize,
			// caller name string buffer
			StringBuilder lpNameBuf,
			// size of caller name string buffer
			uint nNameBufSize);

		/// <summary>
		///  指定されたネットワークで使用可能なサーバを取得する
		/// </summary>
		/// <returns>ネットワーク情報</returns>
		public static HostInfo[] GetEnumServer() {
			// An empty remote name with the Windows Network provider lists the top level of that
			// provider.
			return GetEnumServer("", PROVIDER_MS_WIN_NET);
		}


		/// <summary>
		///  指定されたネットワークで使用可能なサーバを取得する
		/// </summary>
		/// <param name="remotename">ネットワーク名</param>
		/// <returns>ネットワーク情報</returns>
		public static HostInfo[] GetEnumServer(string remotename) {
			return GetEnumServer(remotename, PROVIDER_MS_WIN_NET);
		}

		/// <summary>
		///  指定されたネットワークで使用可能なサーバを取得する
		/// </summary>
		/// <param name="remotename">ネットワーク名</param>
		/// <param name="provider">プロバイダ名</param>
		/// <returns>ネットワーク情報</returns>
		public static HostInfo[] GetEnumServer(string remotename, string provider) {
			MethodBase method = MethodBase.GetCurrentMethod();

			HostInfo[] result = null;

			// ネットワークリソースの開始
			int iScope = (int)Scope.RESOURCE_GLOBALNET;
			Type type = Type.RESOURCETYPE_ANY;
			Usage usage = Usage.RESOURCEUSAGE_ALL;

			NETRESOURCE netResource = new NETRESOURCE();
			// These field values match the scope, type and usage passed to WNetOpenEnum:
			// GLOBALNET, ANY and 0x13 (ALL = 19).
			netResource.dwScope = (uint)iScope;
			netResource.dwType = 0;
			netResource.lpLocalName = null;
			netResource.dwUsage = 0x00000013;
			netResource.lpRemoteName = remotename;
			netResource.lpProvider = provider;

			IntPtr pNetResource = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NETRESOURCE)));
			Marshal.StructureToPtr(netResource, pNetResource, false);

			IntPtr handle;
			// Mpr reads the NETRESOURCE copy only during this call, so the block is freed right
			// after it returns.
			uint ret = WNetOpenEnum((Scope)iScope, type, usage, pNetResource, out handle);

			Marshal.FreeHGlobal(pNetResource);

			// Each error is only logged; the code below still uses handle, so an open failure
			// falls through to WNetEnumResource.
			switch (ret) {
			case NO_ERROR:
				break;
			case ERROR_INVALID_PARAMETER:
				NcUtilLogger.Warning(method, "WNetOpenEnum において、dwScope パラメータまたは dwType パラメータの値が無効です。");
				break;
			case ERROR_NOT_CONTAINER:
				NcUtilLogger.Warning(method, "WNetOpenEnum において、lpNetResource パラメータがコンテナリソースを指していません。");
				break;
			case ERROR_EXTENDED_ERROR:
				{
					uint ecode = 0;
					StringBuilder sb1 = new StringBuilder(100);
					StringBuilder sb2 = new StringBuilder(100);
					// Format placeholders {1} and {2} name the two builders; the extended code in
					// ecode is not written to the log.
					WNetGetLastError(out (ecode), sb1, (uint)(sb1.Capacity), sb2, (uint)(sb2.Capacity));
					NcUtilLogger.Warning(method, "WNetOpenEnum において、ネットワーク固有のエラーが発生しました。(内容：{1}、プロバイダ名：{2})", ecode, sb1, sb2);
				}
				break;
			case ERROR_NO_NETWORK:
				NcUtilLogger.Warning(method, "ネットワークが利用できません。");
				break;
			}


			// ネットワーク一覧の取得
			uint Count;
			// 最大16Kバイトとする
			uint BufferSize = 0x4000;
			// バッファを割り当てる
			pNetResource = Marshal.AllocHGlobal((int)BufferSize);
			// The resources come in batches: WNetEnumResource is called again until it no longer
			// returns NO_ERROR (ERROR_NO_MORE_ITEMS at the end), and each batch is added to result.
			do {
				// A Count of 0xFFFFFFFF asks for as many entries as fit in the 16 KB buffer; on return
				// Count holds the number actually written.
				Count = 0xFFFFFFFF;
				ret = WNetEnumResource(handle, ref (Count), pNetResource, ref (BufferSize));

				switch (ret) {
				case NO_ERROR:
					// リソース情報をリストに追加する
					int n = (result == null) ? 0 : result.Length;
					Array.Resize(ref result, n + (int)Count);
					for (uint i = 0; i < Count; i++) {
						// Entries sit back to back at the start of the buffer, so entry i is at base +
						// i * SizeOf(NETRESOURCE); the strings they point to lie further on in the
						// same buffer.
						NETRESOURCE nr = (NETRESOURCE)Marshal.PtrToStructure(new IntPtr(pNetResource.ToInt64() + (long)i * Marshal.SizeOf(typeof(NETRESOURCE))), typeof(NETRESOURCE));
						// Strings are copied into managed HostInfo values before the buffer is reused
						// or freed, because nr's pointers become invalid after that.
						result[n + i].lpRemoteName = nr.lpRemoteName;
						result[n + i].lpComment = nr.lpComment;
						result[n + i].lpLocalName = nr.lpLocalName;
						result[n + i].lpProvider = nr.lpProvider;
					}
					break;
				// With no items at all, or on an error in the first call, result stays null, so callers
				// must handle a null return as well as an empty array; an error in a later call keeps
				// the batches read before it.
				case ERROR_NO_MORE_ITEMS:
					break;
				case ERROR_EXTENDED_ERROR:
					{
						uint ecode = 0;
						StringBuilder sb1 = new StringBuilder(100);
						StringBuilder sb2 = new StringBuilder(100);
						WNetGetLastError(out (ecode), sb1, (uint)(sb1.Capacity), sb2, (uint)(sb2.Capacity));
						NcUtilLogger.Warning(method, "WNetEnumResource において、ネットワーク固有のエラーが発生しました。(内容：{1}、プロバイダ名：{2})", ecode, sb1, sb2);
					}
					break;
				case ERROR_NO_NETWORK:
					NcUtilLogger.Warning(method, "ネットワークが利用できません。");
					break;
				}
			} while (ret == NO_ERROR);

			// バッファを解放する
			Marshal.FreeHGlobal(pNetResource);
			// ネットワーク情報の終了
			WNetCloseEnum(handle);


			return result;
		}
	}
}
