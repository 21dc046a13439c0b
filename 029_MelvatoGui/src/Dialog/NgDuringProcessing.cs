/*
 * Shows a modal "processing" dialog on its own background thread and closes it from any thread.
 * StartForm stores the parent and dialog in static fields, starts a thread whose ShowDialog runs
 * the dialog's message loop, then blocks the caller for 500 ms. Stop gives focus back to the
 * parent, then stops, closes and disposes the dialog, marshalling to the dialog's thread when
 * needed. It then clears the fields so a later Start can open a new dialog. While a dialog or
 * thread is recorded, further Start calls do nothing.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Melvato.Gui.Dialog
{
    /// <summary>
    /// 処理中に呼び出すダイアログを表示、非表示するクラスです。
    /// </summary>
    public static class NgDuringProcessing
    {
        /// <summary>
        /// Set by StartForm and cleared by Stop; while it is non-null, Start does nothing and
        /// IsDisplaying can be true.
        /// </summary>
        static NgDuringProcessingDialog processingForm = null;
        static Form parentForm = null;
        static Thread thread = null;
        /// <summary>
        /// Taken only by Stop, so concurrent Stop calls run one at a time; StartForm and
        /// IsDisplaying read the fields without it.
        /// </summary>
        static readonly object lockObject = new object();

        //Form異常終了防止用(Form表示待ち時間を設ける)
        private const int WAIT_TIME = 500;

        /// <summary>
        /// ダイアログを表示します。
        /// </summary>
        /// <param name="title">表示するタイトル</param>
        /// <param name="message">表示するメッセージ</param>
        public static void Start(String title, String message)
        {
            StartForm(title, message, null, -1, -1, -1, -1);
        }

        /// <summary>
        /// ダイアログを表示します。
        /// </summary>
        /// <param name="title">表示するタイトル</param>
        /// <param name="message">表示するメッセージ</param>
        /// <param name="parent">親Form</param>
        public static void Start(String title, String message, Form parent)
        {
            StartForm(title, message, parent, -1, -1, -1, -1);
        }

        /// <summary>
        /// ダイアログを表示します。
        /// </summary>
        /// <param name="title">表示するタイトル</param>
        /// <param name="message">表示するメッセージ</param>
        /// <param name="parent">親画面</param>
        public static void Start(String title, String message, IWin32Window parent)
        {
            if (parent == null)
            {
                StartForm(title, message, null, -1, -1, -1, -1);
                return;
            }

            // A Control is resolved to its form through GuiUtil.GetParentForm; any other
            // IWin32Window kind gives the dialog no parent.
            StartForm(title, message, (parent is Control) ? GuiUtil.GetParentForm((Control)parent) : null, -1, -1, -1, -1);
        }

        /// <summary>
        /// ダイアログを表示します。
        /// </summary>
        /// <param name="tit">表示するタイトル</param>
        /// <param name="mess">表示するメッセージ</param>
        /// <param name="mainFormX">メイン画面のX座標</param>
        /// <param name="mainFormY">メイン画面のY座標</param>
        /// <param name="mainFormWidth">メイン画面の横幅</param>
        /// <param name="mainFormHeight">メイン画面の縦幅</param>
        [Obsolete("本メソッドは使用しないでください。廃止予定です。")]
        static void Start(String tit, String mess, int mainFormX, int mainFormY, int mainFormWidth, int mainFormHeight)
        {
            StartForm(tit, mess, null, mainFormX, mainFormY, mainFormWidth, mainFormHeight);
        }

        static void StartForm(String title, String message, Form parent, int mainFormX, int mainFormY, int mainFormWidth, int mainFormHeight)
        {
            //今は1ダイアログまでしか対応していないので、2つ以上の呼出しがあった場合関知しない。
            if (processingForm != null || thread != null)
            {
                // The second call's title and message are dropped, and the dialog already shown
                // stays as it is.
                return;
            }

            parentForm = parent;
            processingForm = new NgDuringProcessingDialog(parent, title, message);

            thread = new Thread(new ParameterizedThreadStart(StartThread));
            thread.Name = "ProcessingForm";
            // A background thread does not keep the process alive if the application exits while
            // the dialog is open.
            thread.IsBackground = true;
            // Copies the caller's UI culture so the dialog, running on this new thread, uses the
            // same culture.
            thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            // The dialog is passed as the thread parameter; StartThread casts it back.
            thread.Start(processingForm);

            // Every start that gets this far blocks the caller for 500 ms; an ignored repeat call
            // returns at once.
            Thread.Sleep(WAIT_TIME); //Form異常終了防止用(Form表示待ち時間を設ける)
        }

        static void StartThread(object param)
        {
            try
            {
                NgDuringProcessingDialog dialog = param as NgDuringProcessingDialog;
                if (dialog != null)
                {
                    // ShowDialog blocks this thread until the dialog closes. Exceptions are
                    // swallowed and the fields are not cleared here, so Start keeps returning
                    // early until Stop runs.
                    dialog.ShowDialog();
                }
            }
            catch
            {
            }

            return;
        }


        /// <summary>
        /// ダイアログを非表示にします。
        /// </summary>
        public static void Stop()
        {
            try
            {
                lock (lockObject)
                {
                    try
                    {
                        if (parentForm != null && parentForm.Visible)
                        {
                            // Activating the parent first returns focus to it before the dialog
                            // disappears; failures are ignored.
                            parentForm.Activate();
                        }
                    }
                    catch
                    {
                    }

                    if (processingForm != null && !processingForm.IsDisposed)
                    {
                        if (processingForm.InvokeRequired)
                        {
                            // Stop, Close and Dispose run one after another in this order on the
                            // dialog's own thread, in one call: once Close ends ShowDialog that
                            // thread leaves its message loop and takes no further calls.
                            NgDuringProcessingDialog form = processingForm;
                            form.Invoke(new MethodInvoker(delegate { form.Stop(); form.Close(); form.Dispose(); }));
                        }
                        else
                        {
                            // The same Stop, Close, Dispose order, run directly when the caller
                            // already owns the dialog's thread.
                            processingForm.Stop();
                            processingForm.Close();
                            processingForm.Dispose();
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                try
                {
                    // Runs in finally, so the fields are reset even if closing throws. parentForm
                    // is left set and is replaced on the next start.
                    thread = null;
                    processingForm = null;
                }
                catch
                {
                }
            }

            return;
        }

        /// <summary>
        /// ダイアログが表示されているかを確認し、結果を返します。
        /// </summary>
        /// <returns>ダイアログ表示状態。表示中なら true。</returns>
        public static Boolean IsDisplaying()
        {
            // False before any Start and after Stop; otherwise it follows the dialog's own
            // IsRunning flag.
            return (processingForm != null && processingForm.IsRunning);
        }
    }
}
