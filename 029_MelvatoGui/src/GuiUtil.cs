using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;

using Melvato.Gui.Util;
using Melvato.Util;
using Melvato.Util.ExtensionAttributes;

namespace Melvato.Gui
{
	/// <summary>
	/// GUI関連の便利メソッド群です。
	/// </summary>
	public static class GuiUtil
	{
		//GWL_*コンスタント値
		const int GWL_STYLE = -16;
        const int WS_VSCROLL = 0x00200000;
        const int WS_HSCROLL = 0x00100000;

		/// <summary>
		/// 指定するWindow Class名及びキャプションを持つ子ウィンドウのハンドルを検索します。
		/// </summary>
		/// <param name="hwndParent">検索するウィンドウの親ウィンドウのハンドル</param>
		/// <param name="hwndChildAfter">親ウィンドウの子ウィンドウ列挙順で対象とする子ウィンドウの前の子ウィンドウ</param>
		/// <param name="lpClassName">クラス名</param>
		/// <param name="lpWindowName">キャプション</param>
		/// <returns>ウィンドウ ハンドル</returns>
		[DllImport("user32.dll", SetLastError = true)]
		static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpClassName, string lpWindowName);

		/// <summary>
		/// シェル オートコンプリート機能を持たせるコントロールを指定します。
		/// </summary>
		/// <param name="hwndEdit">オートコンプリート機能を持たせるコントロールのハンドル</param>
		/// <param name="dwFlags">フラグ情報</param>
		/// <returns>処理結果</returns>
		[DllImport("shlwapi.dll", CharSet=CharSet.Auto, ExactSpelling=true, PreserveSig=false)]
		static extern void SHAutoComplete(IntPtr hwndEdit, uint dwFlags);

		/// <summary>
		/// 指定したウィンドウの情報を取得します。
		/// </summary>
		/// <param name="hWnd">ウィンドウ ハンドル</param>
		/// <param name="nIndex">情報</param>
		/// <returns>情報</returns>
		[DllImport("user32.dll", SetLastError=true)]
		static extern int GetWindowLong(IntPtr hWnd, int nIndex);


		// Descriptions given by SetDescription, by field: each GetCustomAttributes call makes new
		// attribute instances, so a change made to one of them is never read back.
		private static readonly Dictionary<RuntimeFieldHandle, string> setDescriptions = new Dictionary<RuntimeFieldHandle, string>();

		/// <summary>
		/// Looks up a field named after control.Name on each ancestor's type, nearest first, and
		/// uses the first ancestor that has one; a description set for that field by SetDescription
		/// comes before its attributes. Returns an empty string for a null or disposed
		/// control, when no ancestor has such a field, or when lookup throws.
		/// </summary>
		public static string GetDescription(this Control control)
		{
			if (control == null || control.IsDisposed) { return string.Empty; }

			string description;
			try
			{
				FieldInfo field = null;
				for (Control c = control.Parent; c != null && field == null; c = c.Parent)
				{
					field = c.GetType().GetField(
						control.Name,
						BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (field != null) { break; }
				}
				if (field != null)
				{
					if (setDescriptions.TryGetValue(field.FieldHandle, out description)) { return description; }

					// The System.ComponentModel attribute is checked first; the Melvato
					// DescriptionAttribute is read only when the field has none.
					System.ComponentModel.DescriptionAttribute[] att1 = field.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false) as System.ComponentModel.DescriptionAttribute[];

					if (att1 != null && att1.Length > 0)
					{
						description = att1[0].Description;
					}
					else
					{
						DescriptionAttribute[] att2 = field.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
						if (att2 != null && att2.Length > 0)
						{
							description = att2[0].Description;
						}
						else
						{
							return string.Empty;
						}
					}
					return description;
				}
			}
			catch {}
			return string.Empty;
		}


		/// <summary>
		/// Sets the description that GetDescription then returns for the same field it finds, only
		/// where that field has the Melvato DescriptionAttribute. A field without that attribute,
		/// or a System.ComponentModel one alone, is left unchanged. Errors are swallowed.
		/// </summary>
		public static void SetDescription(this Control control, string description)
		{
			if (control == null || control.IsDisposed) { return; }
			try
			{
				FieldInfo field = null;
				for (Control c = control.Parent; c != null && field == null; c = c.Parent)
				{
					field = c.GetType().GetField(
						control.Name,
						BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (field != null) { break; }
				}
				if (field != null)
				{
					DescriptionAttribute[] att1 = field.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];

					if (att1 != null && att1.Length > 0)
					{
						setDescriptions[field.FieldHandle] = description;
					}
				}
			}
			catch {}
		}


		//=================================================================================
		//機能	: 指定した色を指定した比率で補完するメソッド群
		//
		//引数	: color			- 指定色
		//		  to			- 目的色
		//		  amount		- 補完比
		//
		//戻り値: 補完色
		//
		//備考	: なし
		//=================================================================================
		private static Range<float> rgbBounds = null;

		/// <summary>
		/// Linear blend per channel, clamped to 0..255, so an amount outside 0..1 extrapolates but
		/// cannot overflow a byte. For example, R 0 to 200 at amount 0.5 gives 100. Alpha is not
		/// blended; FromArgb(r, g, b) always returns an opaque colour. On any exception the input
		/// colour comes back.
		/// </summary>
		public static Color Lerp(this Color color, Color to, float amount)
		{
			try
			{
				// Created on first use and shared with Brighten.
				if (rgbBounds == null) { rgbBounds = new Range<float>(0F, 255F); }

				float r1 = color.R;
				float g1 = color.G;
				float b1 = color.B;

				float r2 = to.R;
				float g2 = to.G;
				float b2 = to.B;

				byte r = (byte)rgbBounds.Constraints(r1 + (r2 - r1) * amount);
				byte g = (byte)rgbBounds.Constraints(g1 + (g2 - g1) * amount);
				byte b = (byte)rgbBounds.Constraints(b1 + (b2 - b1) * amount);

				return Color.FromArgb(r, g, b);
			}
			catch {}
			return color;
		}

		/// <summary>
		/// Converts to a luma/chroma form, scales only the luma, then converts back with clamping.
		/// For a grey (r = g = b) the chroma terms are near zero, so grey 200 at amount 0.5 gives
		/// about grey 100. Amount 1 returns roughly the input, and amount 0 turns a grey black.
		/// </summary>
		public static Color Brighten(this Color color, float amount)
		{
			try
			{
				if (rgbBounds == null) { rgbBounds = new Range<float>(0F, 255F); }

				//色相、明度、輝度を求める
				float r = color.R;
				float g = color.G;
				float b = color.B;
				float y = (0.299f * r) + (0.587f * g) + (0.114f * b);
				float u = (0.500f * r) - (0.419f * g) - (0.081f * b);
				float v = (-0.169f * r) - (0.332f * g) + (0.500f * b);
				//指定された減衰率で明度だけを計算する
				y *= amount;

				//RGBに戻す
				byte new_r = (byte)rgbBounds.Constraints(y + (1.402f * u));
				byte new_g = (byte)rgbBounds.Constraints(y - (0.714f * u) - (0.344f * v));
				byte new_b = (byte)rgbBounds.Constraints(y + (1.772f * v));

				return Color.FromArgb(new_r, new_g, new_b);
			}
			catch {}
			return color;
		}


		//=================================================================================
		//機能	: アイテムのEnable/Disableを戻す/設定するメソッド群
		//
		//引数	: item		- ListViewItem/TreeNode
		//
		//戻り値: true = Enale / false = Disable
		//
		//備考	: Enable/Disableを表現するのに、前景色に灰色を設定します
		//=================================================================================
		public static bool IsEnabled(this ListViewItem item)
		{
			if (item == null) { return false; }
			return (item.ForeColor != SystemColors.GrayText);
		}

		public static void SetEnabled(this ListViewItem item, bool enable)
		{
			if (item == null) { return; }

			if (enable)
			{
				// Enabling restores the owning ListView's ForeColor, so an item not in a ListView
				// stays grey.
				if (!item.IsEnabled() && item.ListView != null)
				{
					item.ForeColor = item.ListView.ForeColor;
					// Sub-items carry their own colours only when UseItemStyleForSubItems is
					// false; otherwise they draw with the item's colour.
					if (!item.UseItemStyleForSubItems)
					{
						int count = item.SubItems.Count;
						for (int i = 0; i < count; i++)
						{
							item.SubItems[i].ForeColor = item.ListView.ForeColor;
						}
					}
				}
			}
			else
			{
				if (item.IsEnabled())
				{
					item.ForeColor = SystemColors.GrayText;
					if (!item.UseItemStyleForSubItems)
					{
						int count = item.SubItems.Count;
						for (int i = 0; i < count; i++)
						{
							item.SubItems[i].ForeColor = SystemColors.GrayText;
						}
					}
				}
			}
		}


		/// <summary>
		/// Same colour-based rule as the ListViewItem overload; a null node counts as disabled.
		/// </summary>
		public static bool IsEnabled(this TreeNode node)
		{
			if (node == null) { return false; }
			return (node.ForeColor != SystemColors.GrayText);
		}

		public static void SetEnabled(this TreeNode node, bool enable)
		{
			if (node == null) { return; }

			if (enable)
			{
				// A node not attached to a TreeView stays grey.
				if (!node.IsEnabled() && node.TreeView != null)
				{
					node.ForeColor = node.TreeView.ForeColor;
				}
			}
			else
			{
				if (node.IsEnabled())
				{
					node.ForeColor = SystemColors.GrayText;
				}
			}
		}

		//=================================================================================
		//機能	: GetParentForm - 親 Form を検索する
		//
		//引数	: control		- 検索の起点となるコントロール
		//
		//戻り値: control を配置している Form
		//
		//備考	: 返却値が null はコントロール配置前や存在していない場合のみ
		//=================================================================================
		public static Form GetParentForm(this Control control)
		{
			// Walks Parent recursively. The control itself is returned when it is a Form, and null
			// is returned when no Form is reached.
			Form form = control as Form;

			if (form != null) { return form; }

			if (control != null) { return GetParentForm(control.Parent); }

			return null;
		}


		//=================================================================================
		//機能	: 指定したコントロールが保持する特定の型のコントロール一覧を取得する
		//
		//引数	: <T> 一覧を取得する型
		//		: control 最上位となるコントロール
		//
		//戻り値: 指定型のコントロール一覧
		//
		//備考	: 最上位のコントロール自身は含まない
		//=================================================================================
		public static IEnumerable<Control> GetAllChildrens<T>(this Control control)
		{
			// Depth-first. Each match is yielded before its own descendants, and the starting
			// control is never included. Only Control instances are returned even when T is an
			// interface.
			if (control != null)
			{
				foreach (Control obj in control.Controls)
				{
					if (obj is T) { yield return obj; }
					if (obj.HasChildren) foreach (Control o in obj.GetAllChildrens<T>()) { yield return o; }
				}
			}
		}


		//=================================================================================
		//機能	: 指定したコントロールが保持するコントロール一覧を取得する
		//
		//引数	: control 最上位となるコントロール
		//
		//戻り値: コントロール一覧
		//
		//備考	: 
		//=================================================================================
		public static IEnumerable<Control> GetAllChildrens(this Control control)
		{
			if (control != null)
			{
				// Unlike the generic overload, descendants are yielded before their parent
				// (post-order).
				foreach (Control obj in control.Controls)
				{
					if (obj.HasChildren) foreach (Control o in obj.GetAllChildrens()) { yield return o; }
					yield return obj;
				}
			}
		}


		//=================================================================================
		//機能	: DoubleBuffered プロパティを設定(リフレクション)
		//
		//引数	: control	- コントロール
		//
		//戻り値: なし
		//
		//備考	: 主に DGV の DoubleBuffered 設定（High-DPI対策で使用予定）
		//=================================================================================
		public static void DoubleBuffer(this Control control)
		{
			// DoubleBuffered is a protected property of Control, hence reflection. Failures are
			// ignored.
			try
			{
				//description:RDP接続時でも高速に動作させる
				if (SystemInformation.TerminalServerSession) { return; }

				Type type = typeof(Control);
				PropertyInfo pi = type.GetProperty("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance);
				pi.SetValue(control, true, null);
			}
			catch { }
		}


		//=================================================================================
		//機能	: MoveCenter - フォームを配置している画面の中央へ配置する
		//		: FullScreen - フォームを配置している画面サイズで最大化する
		//
		//引数	: form		- 検索の起点となるコントロール
		//
		//戻り値: なし
		//
		//備考	: MovedCenter(親フォーム) と同じ動作　メインフォームに対しても有効
		//=================================================================================
		public static void MoveCenter(Form form)
		{
			// Uses the full bounds of the screen holding the form, not its working area. Integer
			// division: 1920 wide and a 800 wide form gives Left 560.
			if (form != null)
			{
				Rectangle bounds = Screen.GetBounds(form);
				form.Left = bounds.Left + (bounds.Width - form.Width) / 2;
				form.Top = bounds.Top + (bounds.Height - form.Height) / 2;
			}
		}


		public static void FullScreen(Form form)
		{
			if (form != null)
			{
				// Covers the whole screen bounds including the taskbar area, without changing
				// WindowState.
				Rectangle bounds = Screen.GetBounds(form);
				WindowControl.SetWindowPos(form.Handle, WindowControl.ZorderEnum.HWND_TOP, bounds.Left, bounds.Top, bounds.Width, bounds.Height, 0x0040u);	//SWP_SHOWWINDOW
			}
		}


		//=================================================================================
		//機能	: StartProcessing - カーソルを砂時計に変更する
		//
		//引数	: Nothing
		//
		//戻り値: Nothing
		//
		//备考  : StopProcessed をセットで使う
		//=================================================================================
		#region 簡易待機カーソル用メソッド
		private static Queue _Stacked = new Queue();

		public static void StartProcessing(Control parent)
		{
			StartProcessing(parent, ProgressTickStyle.Cursor);
		}
		public static void StartProcessing(Control parent, ProgressTickStyle type)
		{
			//カーソル操作
			if ((type & ProgressTickStyle.Cursor) == 0)
			{
				CursorControl.WaitCursor(parent);
				if (parent != null) { _Stacked.Enqueue(parent); }
			}

			//スピナー操作
			if ((type & ProgressTickStyle.Modal) == ProgressTickStyle.Modal)
			{
				if ((type & ProgressTickStyle.Spinner) == ProgressTickStyle.Spinner)
				{
					Dialog.NgWaitSpinnerDialog.Start(parent, false, true);
				}
			}
			else if ((type & ProgressTickStyle.Modeless) == ProgressTickStyle.Modeless)
			{
				if ((type & ProgressTickStyle.Spinner) == ProgressTickStyle.Spinner)
				{
					Dialog.NgWaitSpinnerDialog.Start(parent, false, false);
				}
			}
		}

		public static void StopProcessed()
		{
			StopProcessed(ProgressTickStyle.Cursor);
		}
		public static void StopProcessed(ProgressTickStyle type)
		{
			//カーソル操作
			if ((type & ProgressTickStyle.Cursor) == 0)
			{
				// Drains the queue completely, so one stop undoes any number of starts.
				while (_Stacked.Count > 0) { CursorControl.DefaultCursor((Control)_Stacked.Dequeue()); }
				_Stacked.TrimToSize();
			}

			//スピナー操作
			if ((type & ProgressTickStyle.Spinner) == ProgressTickStyle.Spinner)
			{
				Dialog.NgWaitSpinnerDialog.Stop();
			}
		}
		#endregion


		//=================================================================================
		//機能	: 指定した色を指定した比率で明るくするメソッド群
		//
		//引数	: c			- 指定色
		//		  value		- 明るさの割合
		//
		//戻り値: 薄くした色
		//
		//備考	: なし
		//=================================================================================
		[Obsolete("ControlPaintでは希望の色が取得できない場合のみ使用ください。なお、本メソッドは旧名です。 Brighten に変更されています。")]
		public static Color ConvertColorToBrightness(Color c, float value)
		{
			//色相、明度、輝度を求める
			float r = c.R;
			float g = c.G;
			float b = c.B;
			// Same conversion as Brighten, but clamping is done by CvRGB and exceptions are not
			// caught.
			float Y = (0.299f * r) + (0.587f * g) + (0.114f * b);
			float U = (0.500f * r) - (0.419f * g) - (0.081f * b);
			float V = (-0.169f * r) - (0.332f * g) + (0.500f * b);
			//指定された減衰率で明度だけを計算する
			Y = Y * value;

			//RGBに戻す
			float new_r = Y + (1.402f * U);
			float new_g = Y - (0.714f * U) - (0.344f * V);
			float new_b = Y + (1.772f * V);

			return Color.FromArgb(CvRGB(new_r), CvRGB(new_g), CvRGB(new_b));
		}

		//機能	: RGB値が範囲を超えていないかチェック
		//
		//引数	: value		- 補正前のRGB値
		//
		//戻り値: RGB値が0より小さい場合は0、255より大きい場合は255
		//
		//備考	: なし
		//
		private static int CvRGB(float value)
		{
			// Truncates toward zero after clamping, so 254.9 gives 254.
			if (value < 0) { return 0; }
			if (value > 255) { return 255; }
			return (int)value;
		}


		//=================================================================================
		//機能	: ShowBalloonAtTextbox - メッセージバルーンを指定したコントロールに表示する
		//		: ShowBalloon - メッセージバルーンを指定したコントロールに表示する
		//
		//引数	: tb		- テキストボックスコントロールインスタンス
		//		: c			- 任意のコントロールインスタンス
		//		: tt		- ツール先インスタンス
		//		: message	- 表示メッセージ
		//
		//戻り値: なし
		//
		//備考	: なし
		//=================================================================================

		//テキストボックスにバルーンを表示する
		public static void ShowBalloonAtTextbox(TextBox tb, ToolTip tt, string message)
		{
			ShowBalloon(tt, message, tb);
			tb.Focus();
			// Selecting the text lets the user type over the rejected value straight away.
			tb.SelectAll();
		}

		//バルーンの表示実体
		private static void ShowBalloon(ToolTip tt, string message, IWin32Window window)
		{
			// Order matters: the empty Show runs while the tip is inactive, and Active is restored
			// before the real message is shown.
			tt.Active = false;
			tt.Show("", window);
			tt.Active = true;
			tt.Show(message, window);
		}

		//任意のコントールにバルーンを表示する
		public static void ShowBalloon(Control c, ToolTip tt, string message)
		{
			ShowBalloon(tt, message, c);
			c.Focus();
		}


		//=================================================================================
		//機能	: SetAutoComplete - オートコンプリート機能を設定する
		//
		//引数	: c			- コントロールインスタンス
		//		: mode		- オートコンプリートモード
		//		: source	- オートコンプリートソース
		//
		//戻り値: なし
		//
		///備考	: 引数の設定は AutoCompleteStringCollection を使用して設定する
		//=================================================================================
		public static void SetAutoComplete(Control c, AutoCompleteMode mode, AutoCompleteSource source)
		{
			// Reading c.Handle creates the handle if it does not exist yet.
			if (c != null && c.Handle != IntPtr.Zero)
			{
				uint flags = 0x00;
				// An unlisted mode or source adds no bits, leaving that part of the flags zero.
				switch (mode)
				{
					case AutoCompleteMode.None:
						flags |= 0xA0000000;	//SHACF_AUTOSUGGEST_FORCE_OFF, SHACF_AUTOAPPEND_FORCE_OFF
						break;
					case AutoCompleteMode.Append:
						flags |= 0x60000000;	//SHACF_AUTOAPPEND_FORCE_ON, SHACF_AUTOSUGGEST_FORCE_OFF
						break;
					case AutoCompleteMode.Suggest:
						flags |= 0x90000000;	//SHACF_AUTOSUGGEST_FORCE_ON, SHACF_AUTOAPPEND_FORCE_OFF
						break;
					case AutoCompleteMode.SuggestAppend:
						flags |= 0x50000000;	//SHACF_AUTOSUGGEST_FORCE_ON, SHACF_AUTOAPPEND_FORCE_ON
						break;
				}

				switch (source)
				{
					case AutoCompleteSource.AllSystemSources:
						flags |= 0x07;	//SHACF_FILESYSTEM, SHACF_URLALL
						break;
					case AutoCompleteSource.AllUrl:
						flags |= 0x06;	//SHACF_URLALL
						break;
					case AutoCompleteSource.FileSystem:
						flags |= 0x01;	//SHACF_FILESYSTEM
						break;
					case AutoCompleteSource.FileSystemDirectories:
						flags |= 0x20;	//SHACF_FILESYS_DIRS
						break;
					case AutoCompleteSource.HistoryList:
						flags |= 0x02;	//SHACF_URLHISTORY
						break;
					case AutoCompleteSource.RecentlyUsedList:
						flags |= 0x04;	//SHACF_URLMRU
						break;
				}

				//AutoCompleteStringCollection.Count が 0 以上の場合
				//TextBox コントロールで設定したハンドルへ補完機能を設定すると上手くいかないことがある。
				//一度ハンドルを検索し対応するハンドルを取得し設定する必要がある。
				IntPtr handle = FindWindowEx(c.Handle, IntPtr.Zero, "EDIT", null);
				// PreserveSig is false, so a failing HRESULT is raised as an exception here.
				SHAutoComplete(handle != IntPtr.Zero ? handle : c.Handle, flags);
			}
		}


		//=================================================================================
		//機能	: GetScreenSize - 画面サイズを取得する
		//
		//引数	: なし
		//
		//戻り値: Size 画面サイズ
		//
		//备考  : なし
		//=================================================================================
		public static Size GetScreenSize(float rate)
		{
			// Zero means the full working area of the primary screen, which excludes the taskbar.
			// Otherwise the size is scaled and truncated: 1920x1040 at 0.5 gives 960x520.
			if (rate == 0) { return new Size(Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height); }

			float w = Screen.PrimaryScreen.WorkingArea.Width;
			float h = Screen.PrimaryScreen.WorkingArea.Height;
			return new Size((int)(w * rate), (int)(h * rate));
		}

		public static Size GetScreenSize()
		{
			return GetScreenSize(0.0F);
		}

		/// <summary>
		/// Returns the full bounds of the form's screen rather than the working area. A null form
		/// falls back to the primary working area.
		/// </summary>
		public static Size GetScreenSize(Form form)
		{
			if (form != null)
			{
				Rectangle bounds = Screen.GetBounds(form);
				return new Size(bounds.Width, bounds.Height);
			}
			return GuiUtil.GetScreenSize();
		}


		//=================================================================================
		//機能	: GetFontMetricsSize - 指定したフォントで指定文字列が表示された場合の大きさを取得する
		//
		//引数	: control - 指定したコントロール
		//
		//戻り値: 表示サイズ
		//=================================================================================
		public static Size GetFontMetricsSize(Control control, string text)
		{
			return GetFontMetricsSize(control, control.Font, text);
		}

		public static Size GetFontMetricsSize(Control control, Font font, string text)
		{
			try
			{
				Size si = Size.Empty;

				// Returns Size.Empty for null or empty text, a null font or a null control.
				// Reading Handle may create the window.
				if (control != null && control.Handle != IntPtr.Zero && text != null && text.Length > 0 && font != null)
				{
					using (Graphics g = Graphics.FromHwnd(control.Handle))
					{
						si = GetFontMetricsSize(g, font, text);
					}
				}
				return si;
			}
			catch(Exception ex) { throw ex; }
		}

		public static Size GetFontMetricsSize(Graphics g, Font font, string text)
		{
			try
			{
				Size si = Size.Empty;

				// Fractions are truncated, so 80.7 wide becomes 80.
				SizeF sf = g.MeasureString(text, font);
				si.Width = (int)sf.Width;
				si.Height = (int)sf.Height;
				return si;
			}
			catch(Exception ex) { throw new ArgumentException(ex.Message, ex); }
		}		



		//=================================================================================
		//機能	: GetVisibleScrollbars - 指定したコントロールの表示されているスクロールバーを取得
		//
		//引数	: control	- 指定したコントロールのインスタンス
		//
		//戻り値: スクロールバー
		//
		//备考  : なし
		//=================================================================================
		public static ScrollBars GetVisibleScrollbars(Control control)
		{
			if (control == null) { return ScrollBars.None; }

			// Scrollable controls report through their scroll properties. Other controls are read
			// from the WS_HSCROLL/WS_VSCROLL style bits, which requires a window handle.
			if (control is ScrollableControl)
			{
				ScrollableControl sc = (ScrollableControl)control;

				if (sc.HorizontalScroll.Visible)
				{
					if (!sc.VerticalScroll.Visible) { return ScrollBars.Horizontal; }
					return ScrollBars.Both;
				}
				else if (sc.VerticalScroll.Visible) { return ScrollBars.Vertical; }

				return ScrollBars.None;	//スクロールバーはデザイン上では表示されていない
			}
			else
			{
				int dwStyle = GetWindowLong(control.Handle, GWL_STYLE);

				bool res1 = (dwStyle & GuiUtil.WS_HSCROLL) != 0;
				bool res2 = (dwStyle & GuiUtil.WS_VSCROLL) != 0;

				if (res1)
				{
					if (!res2) { return ScrollBars.Horizontal; }
					return ScrollBars.Both;
				}
				else if (res2) { return ScrollBars.Vertical; }

				return ScrollBars.None;
			}
		}


		//=================================================================================
		//機能	: CreateImage - 指定サイズのキャンバス中央へ縦横比を保って画像を描画する
		//
		//引数	: image		- 元画像
		//		: width		- 幅
		//		: height	- 高さ
		//		: backColor	- 背景色
		//
		//戻り値: 描画した画像
		//
		//备考  : http://codezine.jp/article/detail/10152?p=3
		//=================================================================================
		public static Image CreateImage(Image image, int width, int height, Color backColor)
		{
			// The caller owns the returned bitmap. Areas not covered by the image keep backColor.
			Bitmap canvas = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(canvas))
			{
				//背景色を設定する
				g.FillRectangle(new SolidBrush(backColor), 0, 0, width, height);

				//イメージの縦横比を計算する
				float widthRate = (float)width / (float)image.Width;
				float heightRate = (float)height / (float)image.Height;

				// The smaller ratio keeps the whole image visible with its aspect ratio. A 400x200
				// image on a 100x100 canvas gives ratios 0.25 and 0.5, draws 100x50, and offsets
				// it 25 down.
				float mixRate = Math.Min(widthRate, heightRate);

				//出力先イメージのサイズを求める
				widthRate = image.Width * mixRate;
				heightRate = image.Height * mixRate;

				//描画する(画像の中央へ描画)
				g.DrawImage(image, (width - widthRate) / 2, (height - heightRate) / 2, widthRate, heightRate);

				g.Dispose();
			}
			return canvas;
		}
	}
}
