using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Melvato.Gui.Dialog
{
	/// <summary>
	/// Small borderless window with a running marquee, shown over a control while the caller's
	/// thread is busy. Like NgDuringProcessing it runs its own message loop on another thread, so it
	/// keeps moving while the caller blocks. Only one is shown at a time.
	/// </summary>
	public static class NgWaitSpinnerDialog
	{
		static Form spinnerForm = null;
		static Form disabledOwner = null;
		static readonly object lockObject = new object();
		const string STOPPED = "stopped";

		/// <summary>
		/// Shows the spinner centred over the owner's form (or the screen).
		/// </summary>
		/// <param name="owner">control the spinner is shown over; may be null</param>
		/// <param name="topMost">keep the spinner above every other window</param>
		/// <param name="modal">disable the owner's form until Stop</param>
		public static void Start(Control owner, bool topMost, bool modal)
		{
			lock (lockObject)
			{
				if (spinnerForm != null)
				{
					return;
				}

				Form ownerForm = (owner != null) ? GuiUtil.GetParentForm(owner) : null;
				Rectangle area = (ownerForm != null && ownerForm.Visible) ? ownerForm.Bounds : Screen.PrimaryScreen.WorkingArea;

				Form form = new Form();
				form.FormBorderStyle = FormBorderStyle.None;
				form.ShowInTaskbar = false;
				form.TopMost = topMost;
				form.StartPosition = FormStartPosition.Manual;
				form.Size = new Size(160, 24);
				form.Location = new Point(area.X + ((area.Width - form.Width) / 2), area.Y + ((area.Height - form.Height) / 2));
				ProgressBar bar = new ProgressBar();
				bar.Style = ProgressBarStyle.Marquee;
				bar.Dock = DockStyle.Fill;
				form.Controls.Add(bar);
				spinnerForm = form;

				if (modal && ownerForm != null && ownerForm.Enabled)
				{
					ownerForm.Enabled = false;
					disabledOwner = ownerForm;
				}

				Thread thread = new Thread(new ParameterizedThreadStart(Run));
				thread.Name = "WaitSpinner";
				thread.IsBackground = true;
				thread.Start(form);
			}
		}

		static void Run(object param)
		{
			try
			{
				Form form = (Form)param;
				// A Stop that came before the window existed marks the form; it closes as soon as it shows.
				form.Shown += (sender, e) => { if (STOPPED.Equals(form.Tag)) { form.Close(); } };
				Application.Run(form);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Closes the spinner and enables the owner's form again.
		/// </summary>
		public static void Stop()
		{
			lock (lockObject)
			{
				Form form = spinnerForm;
				spinnerForm = null;
				try
				{
					if (form != null)
					{
						form.Tag = STOPPED;
					}

					if (form != null && !form.IsDisposed)
					{
						if (form.IsHandleCreated && form.InvokeRequired)
						{
							form.Invoke(new MethodInvoker(form.Close));
						}
						else
						{
							form.Close();
						}
					}
				}
				catch
				{
				}

				if (disabledOwner != null)
				{
					try
					{
						disabledOwner.Enabled = true;
					}
					catch
					{
					}
					disabledOwner = null;
				}
			}
		}
	}
}
