/*
 * A radio button whose only addition is a components container, created on construction and
 * disposed along with the control when it is disposed with managed resources.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using Melvato.Gui.Properties;

namespace Melvato.Gui.Part
{
    public class NgRadioButton : RadioButton
    {
        private System.ComponentModel.IContainer components;

        public NgRadioButton()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Dispose the member resource.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit dispose, not during a finalizer pass.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

        }
        #endregion
    }
}
