/*
 * Static wrapper that passes each call unchanged to NgMessageBox and returns its DialogResult
 * where the call has one.
 */
using System;
using System.Windows.Forms;
using Melvato.Common;
using Melvato.Gui.Dialog;

namespace Melvato.BzProduct.Common {
    public static class BzMessageBox {
        public static DialogResult Show(string mess, string title, MessageBoxButtons btm, MessageBoxIcon icon) {
            return NgMessageBox.Show(mess, title, btm, icon);
        }
        public static DialogResult Show(string message, string title, MessageBoxButtons button, MessageBoxIcon icon, Control additional) {
            return NgMessageBox.Show(message, title, button, icon, additional);
        }

        public static void ShowMessage(string mess, string title,MessageBoxIcon icon) {
            NgMessageBox.ShowMessage(mess ,title , icon);
        }
        public static void ShowErrorMessage(string mess, string title) {
            NgMessageBox.ShowErrorMessage(mess, title);
        }

        /// <summary>
        /// Builds the product display name followed by the subtitle, adding the bracketed mno only
        /// when it is not null or empty. Subtitle Error with mno E01 gives "&lt;name&gt; Error
        /// [E01]", and with an empty mno gives "&lt;name&gt; Error".
        /// </summary>
        private static string MakeTitle(string subtitle, string mno) {
            if (!String.IsNullOrEmpty(mno)) {
              return  String.Format("{0} {1} [{2}]", NcEnvironment.AppProductDisplayName, subtitle,mno);
            } else {
              return  String.Format("{0} {1}", NcEnvironment.AppProductDisplayName, subtitle);
            }
        }
    }
}
