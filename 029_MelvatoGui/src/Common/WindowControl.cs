/*
 * Wraps user32 calls that change a window's z-order and bring it to the front. SetActivateWindow
 * briefly attaches the calling thread's input to the thread that owns the current foreground
 * window. It then calls SetWindowPosTopMost or SetActiveWindow, and detaches afterwards. Both
 * helpers first restore a minimized window. The enums and constants supply the values passed to
 * those calls.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Melvato.Gui.Common
{
	/// <summary>
	/// Melvato.Gui.Util.WindowControlを使え
	/// </summary>
	[Obsolete("このクラスは古い形式です。 Melvato.Gui.Util.WindowControl を使用してください。")]
	public static class WindowControl
	{
		#region Enum
		public enum ZorderEnum
		{
			/// <summary>
			/// Later members count up implicitly, so HWND_TOPMOST is -1, HWND_TOP is 0 and
			/// HWND_BOTTOM is 1.
			/// </summary>
			HWND_NOTOPMOST = -2,
			HWND_TOPMOST,
			HWND_TOP,
			HWND_BOTTOM
		}

		public enum ShowWindowEnum
		{
			SW_HIDE = 0,
			/// <summary>
			/// Members count up from SW_HIDE's 0, so SW_RESTORE is 9 and SW_MAX is 11.
			/// </summary>
			SW_SHOWNORMAL,
			SW_SHOWMINIMIZED,
			SW_SHOWMAXIMIZE,
			SW_SHOWNOACTIVATE,
			SW_SHOW,
			SW_MINIMIZE,
			SW_SHOWMINNOACTIVE,
			SW_SHOWNA,
			SW_RESTORE,
			SW_SHOWDEFAULT,
			SW_MAX
		}

		public enum ShowWindowPosEnum : uint
		{
			SWP_SHOWWINDOW = 0x40,
			SWP_NOSIZE = 0x0001,
			SWP_NOMOVE = 0x0002
		}
		#endregion

		#region Secure Const
		private const UInt32 SWP_NOSIZE = 0x0001;
		private const UInt32 SWP_NOMOVE = 0x0002;
		private const UInt32 SWP_SHOWWINDOW = 0x0040;
		#endregion

		#region Method
		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool SetWindowPos(
			IntPtr hWnd,                                // ウィンドウのハンドル
			ZorderEnum hWndInsertAfter, // 重ね順のハンドル
			int X,                                      // 水平位置
			int Y,                                      // 垂直位置
			int cx,                                     // 幅
			int cy,                                     // 高さ
			uint uFlags);                               // ウィンドウ位置フラグ

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool ShowWindowAsync(IntPtr hWnd, ShowWindowEnum nCmdShow);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern IntPtr GetDesktopWindow();

		[DllImport("user32.dll", SetLastError = true)]
		public static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool IsWindowVisible(IntPtr hWnd);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool IsIconic(IntPtr hWnd);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern IntPtr SetParent(
				IntPtr hWndChild,        // handle to child window
				IntPtr hWndNewParent     // handle to new parent window
			);
		[DllImport("user32.dll", SetLastError = true)]
		public static extern int GetWindowThreadProcessId(IntPtr hWnd, IntPtr ProcessId);
		[DllImport("user32.dll")]
		public static extern bool AttachThreadInput(int idAttach, int idAttachTo,bool fAttach);
		#endregion

		#region For WindowControl
		/// <summary>
		/// ウインドウをTOPMOSTまたはその解除状態に設定
		/// </summary>
		/// <param name="hWnd"></param>
		/// <param name="isTopMost"></param>
		/// <returns></returns>
		public static bool SetWindowPosTopMost(IntPtr hWnd,bool isTopMost)
		{
			// Keeps the current size and position, so the zero coordinates passed below are
			// ignored, and shows the window; the combined flags are 0x0043.
			UInt32 flg = SWP_NOSIZE | SWP_NOMOVE | SWP_SHOWWINDOW;
			// ShowWindowAsync only posts the restore and returns without waiting, so SetWindowPos
			// may run before the window has finished restoring.
			if(IsIconic(hWnd))
			{
				//ウインドウが最小化されていたら活性化するために
				ShowWindowAsync(hWnd,ShowWindowEnum.SW_RESTORE);
			}

			if(isTopMost)
			{
				// HWND_TOPMOST keeps the window above all non-topmost windows; HWND_NOTOPMOST
				// moves it back among them.
				return SetWindowPos(hWnd,ZorderEnum.HWND_TOPMOST,0,0,0,0,flg);
			}
			else
			{
				return SetWindowPos(hWnd,ZorderEnum.HWND_NOTOPMOST,0,0,0,0,flg);
			}
		}

		/// <summary>
		/// ウインドウをアクティブにする
		/// </summary>
		/// <param name="hWnd"></param>
		/// <returns></returns>
		public static bool SetActivateWindow(IntPtr hWnd,bool isTopMost)
		{
			//スレッドIDを取得する
			int VirtThId = Melvato.Util.ProcessUtil.GetCurrentThreadID();
			//アプリケーションのスレッドIDを取得する
			int ActiveThId = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
			// Results are combined with &=, which does not short-circuit, so the detach still runs
			// after a failed step, and the method returns true only if attach, activation and
			// detach all succeed.
			bool retval = false;

			//スレッドに入力リソースを関連付ける
			retval = AttachThreadInput(VirtThId, ActiveThId, true);
			// フォーカスを指定したウィンドウに移動
			retval &= isTopMost?SetWindowPosTopMost(hWnd,true):SetActiveWindow(hWnd);
			// スレッドリソースの分離
			retval &= AttachThreadInput(VirtThId, ActiveThId, false);

			return retval;
		}

		/// <summary>
		/// ウインドウをアクティブにする
		/// (この関数は他のウインドウよりは前面にはできない)
		/// </summary>
		/// <param name="hWnd"></param>
		/// <returns></returns>
		public static bool SetActiveWindow(IntPtr hWnd)
		{
			if(IsIconic(hWnd))
			{
				//ウインドウが最小化されていたら活性化するために
				ShowWindowAsync(hWnd,ShowWindowEnum.SW_RESTORE);
			}

			// Windows may refuse this call when the caller does not own the foreground;
			// SetActivateWindow makes it with input attached to the foreground thread.
			return SetForegroundWindow(hWnd);
		}
		#endregion
	}
}
