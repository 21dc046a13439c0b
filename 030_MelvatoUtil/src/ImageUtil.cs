/*
 * Static helpers that produce images and icons: a solid-filled bitmap of a given size, an image
 * loaded from a file with a configured fallback, and icons fetched through shell32 calls. Both
 * icon methods follow the same pattern: get a native icon handle, clone it into a managed Icon,
 * then release the handle with DestroyIcon. Returned images and icons belong to the caller.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;

namespace Melvato.Util
{
	/// <summary>
	/// イメージ画像の扱う共通処理を集めたクラスです。
	/// </summary>
	public static class ImageUtil
	{
		#region  WindowsAPIの定義
		/// <summary>
		/// SHFileInfo（Win APIのSHGetInfo関数呼び出しに使用）
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct SHFILEINFO
		{
			/// <summary>
			/// Filled by SHGetFileInfo when SHGFI_ICON is passed; GetApplicationIcon must destroy
			/// it after copying.
			/// </summary>
			public IntPtr hIcon;
			public IntPtr iIcon;
			public uint dwAttributes;
			/// <summary>
			/// Fixed inline buffers give the struct a constant marshaled size, which
			/// GetApplicationIcon passes as cbSizeFileInfo.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}

		/// <summary>
		/// SHGetFileInfo 関数で所得できるイメージを取得
		/// </summary>
		private const uint SHGFI_ICON = 0x100;
		/// <summary>
		/// SHGetFileInfo 関数で所得できる大きいサイズのアイコンイメージを取得
		/// </summary>
		private const uint SHGFI_LARGEICON = 0x0;
		/// <summary>
		/// SHGetFileInfo 関数で所得できる小さいサイズのアイコンイメージを取得
		/// </summary>
		private const uint SHGFI_SMALLICON = 0x1;

		/// <summary>
		/// 指定されたパスのアイコンを取得する
		/// </summary>
		[DllImport("shell32.dll")]
		private static extern IntPtr SHGetFileInfo(
			string pszPath, uint dwFileAttributes, ref  SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

		/// <summary>
		/// 指定されたパスのアイコンを取得する
		/// </summary>
		[DllImport("shell32.dll")]
		private static extern IntPtr ExtractAssociatedIcon(IntPtr hInst, [MarshalAs(UnmanagedType.LPStr)]string lpIconPath, ref Int32 lpiIcon);

		/// <summary>
		/// アイコンハンドルを破棄する
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		private static extern bool DestroyIcon(IntPtr hIcon);
		#endregion

		/// <summary>
		/// 画像イメージを作成します
		/// </summary>
		/// <param name="width">生成する画像のwidth大きさ</param>
		/// <param name="height">生成する画像のwidth大きさ</param>
		/// <param name="brush">描画に使用するbrush</param>
		/// <returns>作成した画像</returns>
		public static Image CreateImage(int width, int height, System.Drawing.Brush brush)
		{
			Bitmap bmp = new Bitmap(width, height);
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
			{
				// A null brush falls back to Brushes.Transparent, giving a blank transparent image
				// of width by height.
				g.FillRectangle((brush != null) ? brush : Brushes.Transparent, 0, 0, width, height);
			}

			return bmp;
		}

		/// <summary>
		/// 画像ファイルから画像イメージを取得します。
		/// </summary>
		/// <param name="fname">画像ファイル名</param>
		/// <returns>取得した画像</returns>
		public static Image GetImageFromFile(string fname)
		{
			try
			{
				// 指定したファイルが存在しない場合はデフォルト画像
				if (!FileUtil.ExistFile(fname))
				{
					// A missing file is replaced by the configured not-found image path; if that
					// is also absent, a 1x1 bitmap is returned instead of throwing.
					fname = NcUtilPolicy.GetValue("/Common/Images/NotfoundImage");
					if (!FileUtil.ExistFile(fname))
					{
						return new Bitmap(1, 1);
					}
				}

				// ICOは一旦Iconから変換する
				if (fname.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
				{
					// The stream and Icon are disposed once ToBitmap has produced a separate
					// bitmap.
					using (FileStream fs = File.OpenRead(fname))
					using (Icon ico = new Icon(fs))
					{
						return ico.ToBitmap();
					}
				}
				else
				{
					// Reading all bytes first releases the file at once; the MemoryStream stays
					// open because Image.FromStream needs its stream for the image's lifetime.
					return Image.FromStream(new MemoryStream(File.ReadAllBytes(fname)), false, false);
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// 指定したパスのアプリケーションの関連付けアイコンを取得
		/// </summary>
		/// <param name="fpath">取得対象のアプリケーションパス</param>
		/// <returns>指定したアプリケーションのアイコン</returns>
		public static Icon GetApplicationIcon(string fpath)
		{
			Icon icon;
			SHFILEINFO shinfo = default(SHFILEINFO);
			uint cbFileInfo = (uint)Marshal.SizeOf(shinfo);
			
			// 関連づけられたアイコンの取得
			IntPtr hSysIcon = SHGetFileInfo(fpath, 0, ref shinfo, cbFileInfo, SHGFI_ICON);
			// With SHGFI_ICON, a nonzero return means success and shinfo.hIcon holds the icon.
			if (hSysIcon != IntPtr.Zero)
			{
				// Clone copies the icon so the native handle can be destroyed on the next line.
				icon = (Icon)Icon.FromHandle(shinfo.hIcon).Clone();
				DestroyIcon(shinfo.hIcon);
			}
			else
			{
				// When the lookup fails, the generic system application icon is returned.
				icon = SystemIcons.Application;
			}

			return icon;
		}

		/// <summary>
		/// 指定したパスのアプリケーションの実行可能イメージに含まれているアイコンを取得
		/// </summary>
		/// <param name="fpath">取得対象のパス</param>
		/// <returns>指定したアプリケーションのアイコン</returns>
		public static Icon GetExtractAssociatedIcon(string fpath)
		{
			// The executing assembly's module instance handle is passed as hInst.
			IntPtr hSysIcon = Marshal.GetHINSTANCE(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0]);
			
			// 拡張子に関連付けられたアイコンの取得
			Int32 iconIndex = 0;
			// Padding with NULs to 260 characters gives the API a path-sized buffer it may write
			// into; iconIndex receives the icon's index.
			IntPtr hIcon = ExtractAssociatedIcon(hSysIcon, fpath.PadRight(260, '\0'), ref iconIndex);
			Icon icon = (Icon)Icon.FromHandle(hIcon).Clone();
			DestroyIcon(hIcon);
			return icon;
		}
	}
}
