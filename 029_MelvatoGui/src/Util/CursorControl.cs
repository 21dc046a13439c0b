/*
 * Supplies custom wait and spinner cursors, and the default cursor, to a WinForms control or to
 * the current process's main window. GetCursor looks the name up in a static cache; on a miss it
 * writes the embedded resource bytes to a temp file, loads them with the Win32 LoadCursorFromFile
 * and wraps the handle in a Cursor. The public methods pass the result to SetCursor. If that call
 * still throws, they fall back to the stock wait cursor with UseWaitCursor on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Melvato.Gui.Util {

	public static class CursorControl {

		[DllImport("User32", EntryPoint = "LoadCursor")]
		private static extern IntPtr LoadCursor(IntPtr hInstance, int lpCursorName);

		[DllImport("User32", EntryPoint = "SetCursor")]
		private static extern IntPtr SetCursor(IntPtr hcur);

		[DllImport("User32", EntryPoint = "LoadCursorFromFile")]
		private static extern IntPtr LoadCursorFromFile(string lpFileName);

		[DllImport("User32", EntryPoint = "SetSystemCursor")]
		private static extern bool SetSystemCursor(IntPtr hcur, uint id);

		[DllImport("User32", EntryPoint = "DestroyIcon")]
		private static extern bool DestroyIcon(IntPtr hIcon);

		private enum SystemCursors : int {
			IDC_ARROW = 32512,
			IDC_IBEAM = 32513,
			IDC_WAIT = 32514,
			IDC_CROSS = 32515,
			IDC_UPARROW = 32516,
			IDC_SIZE = 32640,
			IDC_ICON = 32641,
			IDC_SIZENWSE = 32642,
			IDC_SIZENESW = 32643,
			IDC_SIZEWE = 32644,
			IDC_SIZENS = 32645,
			IDC_SIZEALL = 32646,
			IDC_NO = 32648,
			IDC_HAND = 32649,
			IDC_APPSTARTING = 32650,
			IDC_HELP = 32651,
		}

		private const uint OCR_NORMAL = 32512;

		/// <summary>
		/// LoadCursorFromFile reads only from a path, so the bytes go to a fresh temp file that is
		/// deleted after loading. Any failure, including a null array, is rethrown as
		/// NotSupportedException wrapping the original exception.
		/// </summary>
		private static Cursor Create(byte[] bytes) {
			try {
				Cursor retv = null;
				Destroy();
				string path = Path.GetTempFileName();
				using(FileStream fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite)) {
					fs.Write(bytes, 0, bytes.Length);
					fs.Flush();
				}
				retv = new Cursor(LoadCursorFromFile(path));
				File.Delete(path);
				return retv;
			} catch(Exception ex) {
				throw new System.NotSupportedException(ex.Message, ex);
			}
		}

		/// <summary>
		/// A zero handle from LoadCursorFromFile raises a plain NotSupportedException, and a
		/// failure wrapping the handle is rethrown as NotSupportedException too.
		/// </summary>
		public static Cursor Create(string filename) {
			IntPtr ptr = LoadCursorFromFile(filename);
			if(!IntPtr.Zero.Equals(ptr)) {
				try {
					Cursor c = null;
					Destroy();
					c = new Cursor(ptr);
					return c;
				} catch(Exception ex) {
					throw new System.NotSupportedException(ex.Message, ex);
				}
			} else {
				throw new NotSupportedException();
			}
		}

		private static Dictionary<string, Cursor> _Cursors = new Dictionary<string, Cursor>();

		/// <summary>
		/// Drops a cached entry that is null or has a zero handle, then rebuilds it. Only
		/// "WaitCursor" and "SpinnerCursor", in any case, map to resource bytes; any other name
		/// gets Cursors.Default and is not cached. The dictionary keys are case-sensitive, so
		/// "waitcursor" and "WaitCursor" are cached as two cursors. Every exception yields
		/// Cursors.Default.
		/// </summary>
		private static Cursor GetCursor(string cursorName) {
			try {
				if(_Cursors.ContainsKey(cursorName)) {
					if(_Cursors[cursorName] == null || _Cursors[cursorName].Handle == IntPtr.Zero) {
						_Cursors.Remove(cursorName);
					}
				}
				if(!_Cursors.ContainsKey(cursorName)) {
					byte[] bytes = null;
					if("WaitCursor".Equals(cursorName, StringComparison.OrdinalIgnoreCase)) {
						bytes = Properties.Resources.WaitCursor;
					} else if("SpinnerCursor".Equals(cursorName, StringComparison.OrdinalIgnoreCase)) {
						bytes = Properties.Resources.SpinnerCursor;
					} else {
						return Cursors.Default;
					}
					_Cursors.Add(cursorName, Create(bytes));
				}
				return _Cursors[cursorName];
			} catch {
				return Cursors.Default;
			}
		}

		private static void Destroy() {
		}

		private static void SetCursor(Cursor cursor, bool wait) {
			SetCursor(Control.FromHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle), cursor, wait);
		}

		/// <summary>
		/// UseWaitCursor is set before Cursor; custom cursors pass false, because true makes the
		/// control show the stock wait cursor. Errors from the control are swallowed so
		/// Cursor.Current is still set.
		/// </summary>
		private static void SetCursor(Control control, Cursor cursor, bool wait) {
			try {
				if(control != null) {
					control.UseWaitCursor = wait;
					control.Cursor = cursor;
				}
			} catch {
			}
			Cursor.Current = cursor;
		}

		/// <summary>
		/// GetCursor catches its own exceptions, so this fallback runs only when SetCursor throws.
		/// </summary>
		public static void WaitCursor(Control control) {
			try {
				SetCursor(control, GetCursor("WaitCursor"), false);
			} catch {
				SetCursor(control, Cursors.WaitCursor, true);
			}
		}

		public static void WaitCursor() {
			try {
				SetCursor(GetCursor("WaitCursor"), false);
			} catch {
				SetCursor(Cursors.WaitCursor, true);
			}
		}

		public static void SpinnerCursor(Control control) {
			try {
				SetCursor(control, GetCursor("SpinnerCursor"), false);
			} catch {
				SetCursor(control, Cursors.WaitCursor, true);
			}
		}

		public static void SpinnerCursor() {
			try {
				SetCursor(GetCursor("SpinnerCursor"), false);
			} catch {
				SetCursor(Cursors.WaitCursor, true);
			}
		}

		public static void DefaultCursor(Control control) {
			SetCursor(control, Cursors.Default, false);
		}

		public static void DefaultCursor() {
			SetCursor(Cursors.Default, false);
		}

	}
}
