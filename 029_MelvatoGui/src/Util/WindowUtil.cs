/*
 * Wraps user32 and uxtheme calls for showing, ordering, activating and arranging top-level
 * windows, plus helpers for message parameters. Windows come as handles or Process objects, or are
 * found by matching a name against each process's name, main window title or main module path.
 * DoLayout and Activate gather main window handles that way, then restore, maximize, minimize,
 * cascade, tile or bring them forward. Bringing another thread's window forward attaches to the
 * foreground thread's input with AttachThreadInput and detaches afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Melvato.Util;
using Melvato.Util.Collections;

namespace Melvato.Gui.Util {
	public static class WindowControl {
		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool ShowWindow(IntPtr hWnd, ShowWindowEnum nCmdShow);
		public enum ShowWindowEnum { SW_HIDE = 0, SW_NORMAL = 1, SW_SHOWMINIMIZED = 2, SW_MAXIMIZE = 3, SW_SHOWNOACTIVATE = 4, SW_SHOW = 5, SW_MINIMIZE = 6, SW_SHOWMINNOACTIVE = 7, SW_SHOWNA = 8, SW_RESTORE = 9, SW_SHOWDEFAULT = 10, SW_MAX = 11 }

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool SetWindowPos(IntPtr hWnd, ZorderEnum hWndInsertAfter, int X, int Y, int cx, int cy, UInt32 uFlags);
		public enum ZorderEnum { HWND_NOTOPMOST = -2, HWND_TOPMOST = -1, HWND_TOP = 0, HWND_BOTTOM = 1 }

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
		public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
		[DllImport("user32.dll", SetLastError = true)]
		public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
		[DllImport("user32.dll")]
		public static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);
		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool BringWindowToTop(IntPtr hWnd);

		[DllImport("user32.dll", SetLastError = true)]
		static extern ushort CascadeWindows(IntPtr hwndParent, int wHow, IntPtr lpRect, uint cKids, IntPtr[] lpKids);
		[DllImport("user32.dll", SetLastError = true)]
		static extern int TileWindows(IntPtr hwndParent, int wHow, IntPtr lpRect, uint cKids, [MarshalAs(UnmanagedType.LPArray)] IntPtr[] lpKids);

		/// <summary>
		/// TileVertical and TileHorizontal are passed unchanged as TileWindows' wHow, so they must
		/// stay 0 and 1. Default and Unknown match no case in DoLayout and do nothing.
		/// </summary>
		public enum WindowLayout {Default=-9, Unknown=Default, Restore=-4, Maximize=-3, Minimize=-2, Cascade=-1, TileVertical=0, TileHorizontal=1 }

		[DllImport("uxtheme.dll")]
		static extern int SetWindowTheme(IntPtr hwnd, string subAppName, string subIdList);

		/// <summary>
		/// True only when SetWindowTheme returns 0 (S_OK); reading control.Handle creates the
		/// window handle if it doesn't exist yet. A null control gives false.
		/// </summary>
		public static bool DisableVisualStyles(Control control) {
			if(control != null) {
				return ((int)SetWindowTheme(control.Handle, "", "") == (int)0);
			}
			return false;
		}

		/// <summary>
		/// Calls a WinForms control's protected WndProc in this process through reflection,
		/// bypassing the Win32 message queue; a handle with no Control returns IntPtr.Zero. Message
		/// is a struct passed by ref, so the result is read from the args array, where Invoke
		/// writes it back.
		/// </summary>
		public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam) {
			Control control = Control.FromHandle(hWnd);
			if(control == null) {
				return IntPtr.Zero;
			}
			Message m = new Message();
			m.HWnd = hWnd;
			m.LParam = lParam;
			m.WParam = wParam;
			m.Msg = msg;
			MethodInfo wndProc = control.GetType().GetMethod("WndProc", BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod);
			object[] args = new object[] { m };
			wndProc.Invoke(control, args);
			m = (Message)args[0];
			return m.Result;
		}

		/// <summary>
		/// Memory comes from AllocCoTaskMem and belongs to the caller, who frees it with
		/// Marshal.FreeCoTaskMem.
		/// </summary>
		public static IntPtr ToIntPtr(object structure) {
			IntPtr lParam = IntPtr.Zero;
			lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(structure));
			Marshal.StructureToPtr(structure, lParam, false);
			return lParam;
		}

		/// <summary>
		/// Unsigned low 16 bits, e.g. 0x00030002 gives 2. In a 64-bit process ToInt32 throws
		/// OverflowException when the value doesn't fit in 32 bits.
		/// </summary>
		public static int LoWord(IntPtr dWord) {
			return dWord.ToInt32() & 0xffff;
		}

		/// <summary>
		/// With bit 31 set the arithmetic shift keeps the sign, so 0xFFFE0001 gives -2. Otherwise
		/// the masked shift gives 0 to 32767, e.g. 0x00030002 gives 3.
		/// </summary>
		public static int HiWord(IntPtr dWord) {

			if((dWord.ToInt32() & 0x80000000) == 0x80000000) {
				return (dWord.ToInt32() >> 16);
			} else {
				return (dWord.ToInt32() >> 16) & 0xffff;
			}
		}

		public enum ShowWindowPosEnum : uint {
			SWP_SHOWWINDOW = 0x0040,
			SWP_NOSIZE = 0x0001,
			SWP_NOMOVE = 0x0002,
		}

		/// <summary>
		/// SWP_NOMOVE and SWP_NOSIZE make SetWindowPos ignore the zero position and size, so only
		/// the z-order changes. A minimized window is first restored with ShowWindowAsync, which
		/// doesn't wait for the restore to finish.
		/// </summary>
		public static bool SetWindowPosTopMost(IntPtr hWnd, bool isTopMost) {
			UInt32 f = (uint)ShowWindowPosEnum.SWP_NOMOVE  | (uint)ShowWindowPosEnum.SWP_NOSIZE | (uint)ShowWindowPosEnum.SWP_SHOWWINDOW;

			if(IsIconic(hWnd)) {
				ShowWindowAsync(hWnd, ShowWindowEnum.SW_RESTORE);
			}
			if(isTopMost) {
				return SetWindowPos(hWnd, ZorderEnum.HWND_TOPMOST, 0, 0, 0, 0, f);
			}
			return SetWindowPos(hWnd, ZorderEnum.HWND_NOTOPMOST, 0, 0, 0, 0, f);
		}

		/// <summary>
		/// m and n are the thread ids of the target and foreground windows. True only when attach,
		/// the topmost or activate step, and detach all succeed; &amp;= doesn't short-circuit, so
		/// every step runs even after one fails.
		/// </summary>
		public static bool SetActivateWindow(IntPtr hWnd, bool isTopMost) {
			uint p;
			uint m = GetWindowThreadProcessId(hWnd, out p);
			uint n = GetWindowThreadProcessId(GetForegroundWindow(), out p);
			bool isStep = false;
			isStep = AttachThreadInput(m, n, true);
			isStep &= (isTopMost ? SetWindowPosTopMost(hWnd, true) : SetActiveWindow(hWnd));
			isStep &= AttachThreadInput(m, n, false);

			return isStep;
		}

		public static bool SetActiveWindow(IntPtr hWnd) {
			if(IsIconic(hWnd)) {
				ShowWindowAsync(hWnd, ShowWindowEnum.SW_RESTORE);
			}
			return SetForegroundWindow(hWnd);
		}

		public static void SetForceForegroundWindow(IntPtr hWnd) {
			SetForceForegroundWindow(GetForegroundWindow(), hWnd);
		}

		/// <summary>
		/// A zero owner means the current foreground window. The input queues are attached only
		/// around BringWindowToTop when the two threads differ, and the finally detaches them even
		/// if it throws. Return values are ignored.
		/// </summary>
		public static void SetForceForegroundWindow(IntPtr owner, IntPtr hWnd) {
			uint p;
			uint m = GetWindowThreadProcessId(hWnd, out p);
			uint n = GetWindowThreadProcessId((owner.Equals(IntPtr.Zero) ? GetForegroundWindow() : owner), out p);
			SetForegroundWindow(hWnd);
			if(m == n) {
				BringWindowToTop(hWnd);
			} else {
				AttachThreadInput(m, n, true);
				try {
					BringWindowToTop(hWnd);
				} finally {
					AttachThreadInput(m, n, false);
				}
			}
		}

		/// <summary>
		/// Adds each matching process at most once. It skips processes with an id below 10 or no
		/// main window, and any process whose properties throw, such as MainModule for a process
		/// that can't be inspected. A null or empty name does nothing.
		/// </summary>
		public static void DoLayout(WindowLayout wHow, string name) {
			if(!string.IsNullOrEmpty(name)) {
				List<IntPtr> l = new List<IntPtr>();
				foreach(Process proc in Process.GetProcesses()) {
					try {
						if(proc.Id < 10) continue;
						if(proc.MainWindowHandle == IntPtr.Zero) continue;
						if(name.Equals(proc.ProcessName, StringComparison.OrdinalIgnoreCase)) {
							l.Add(proc.MainWindowHandle);
						} else if(name.Equals(proc.MainWindowTitle, StringComparison.OrdinalIgnoreCase)) {
							l.Add(proc.MainWindowHandle);
						} else if(name.Equals(proc.MainModule.FileName, StringComparison.OrdinalIgnoreCase)) {
							l.Add(proc.MainWindowHandle);
						}
					} catch {
					}
				}
				DoLayout(wHow, l.ToArray());
			}
		}

		public static void DoLayout(WindowLayout wHow, Process[] proc) {
			if(proc != null && proc.Length > 0) {
				List<IntPtr> l = new List<IntPtr>();
				foreach(Process p in proc) {
					if(p != null && p.MainWindowHandle != IntPtr.Zero) {
						l.Add(p.MainWindowHandle);
					}
				}
				DoLayout(wHow, l.ToArray());
			}
		}

		/// <summary>
		/// Restore, Maximize and Minimize apply a ShowWindow command to each handle. All but
		/// Minimize also bring each window forward in array order, leaving the last on top. Cascade
		/// and the tile layouts go to Cascade and Tile, which pass a null parent and null rect, so
		/// the windows are arranged on the desktop.
		/// </summary>
		public static void DoLayout(WindowLayout wHow, params IntPtr[] hWnd) {

			switch(wHow) {
				case WindowLayout.Restore:
				case WindowLayout.Maximize:
				case WindowLayout.Minimize:
					ShowWindowEnum s = ShowWindowEnum.SW_NORMAL;
					switch(wHow) {
						case WindowLayout.Restore:
							s = ShowWindowEnum.SW_RESTORE;
							break;
						case WindowLayout.Maximize:
							s = ShowWindowEnum.SW_MAXIMIZE;
							break;
						case WindowLayout.Minimize:
							s = ShowWindowEnum.SW_MINIMIZE;
							break;
					}
					foreach(IntPtr p in hWnd) {
						ShowWindow(p, s);
						if(wHow != WindowLayout.Minimize) {
							SetForegroundWindow(p);
							BringWindowToTop(p);
						}
					}
					break;
				case WindowLayout.Cascade:
					Cascade(hWnd);
					break;
				case WindowLayout.TileVertical:
				case WindowLayout.TileHorizontal:
					Tile(wHow, hWnd);
					break;
			}
		}

		public static void Cascade(params IntPtr[] hWnd) {
			if(hWnd != null && hWnd.Length > 0) {
				CascadeWindows(IntPtr.Zero, 0, IntPtr.Zero, (uint)hWnd.Length, hWnd);
				foreach(IntPtr p in hWnd) {
					SetForegroundWindow(p);
					BringWindowToTop(p);
				}
			}
		}

		public static void Tile(WindowLayout wHow, params IntPtr[] hWnd) {
			if(hWnd != null && hWnd.Length > 0) {
				TileWindows(IntPtr.Zero, (int)wHow, IntPtr.Zero, (uint)hWnd.Length, hWnd);
				foreach(IntPtr p in hWnd) {
					SetForegroundWindow(p);
					BringWindowToTop(p);
				}
			}
		}

		/// <summary>
		/// Each name is removed after its first match, so it activates at most one window. For
		/// example, names {"tool","viewer"} with two "tool" processes activate only the first tool
		/// found. The result is true when the set has shrunk below the number of names passed in.
		/// The empty-array case returns false.
		/// </summary>
		public static bool Activate(params string[] names) {
			if(names == null || names.Length == 0) {
				return false;
			}
			int org_count = names.Length;
			Set<string> s = new Set<string>(names);
			string name = string.Empty;
			foreach(System.Diagnostics.Process proc in System.Diagnostics.Process.GetProcesses()) {
				if(proc.Id < 10) continue;
				if(proc.MainWindowHandle == IntPtr.Zero) continue;
				int idx = -1;
				for(int i = 0, c = s.Count; i < c; i++) {
					name = s[i];
					try {
						if(name.Equals(proc.ProcessName, StringComparison.OrdinalIgnoreCase)) {
							idx = i;
							break;
						}
						if(name.Equals(proc.MainWindowTitle, StringComparison.OrdinalIgnoreCase)) {
							idx = i;
							break;
						}
						if(name.Equals(proc.MainModule.FileName, StringComparison.OrdinalIgnoreCase)) {
							idx = i;
							break;
						}
					} catch {
					}
				}
				if(idx > -1) {
					SetActiveWindow(proc.MainWindowHandle);
					// Removal happens after the inner loop ends, so the index stays valid. Later
					// processes are checked against the shorter set.
					s.RemoveAt(idx);
				}
			}
			return (org_count > s.Count);
		}
	}

	/// <summary>
	/// Lets a raw handle be used wherever WinForms expects an IWin32Window; the handle is stored as
	/// given.
	/// </summary>
	public class WindowHandleWrapper : IWin32Window {
		private IntPtr _hwnd;
		public WindowHandleWrapper(IntPtr handle) { _hwnd = handle; }
		public IntPtr Handle { get { return _hwnd; } }
	}

}
