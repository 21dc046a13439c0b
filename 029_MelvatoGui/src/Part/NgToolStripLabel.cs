/*
 * Subclasses the Windows Forms tool strip label. Each constructor passes its arguments unchanged
 * to the matching base constructor, then calls InitializeComponent to create a component
 * container. Dispose releases that container before the base label's own cleanup.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
    /// <summary>
    /// ツールストリップ ラベル
    /// </summary>
    public class NgToolStripLabel : ToolStripLabel
    {
        /// <summary>
        /// Set by InitializeComponent in every constructor and released only in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public NgToolStripLabel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// constructor.
        /// </summary>
        public NgToolStripLabel(Image image) : base(image)
        {
            InitializeComponent();
        }

        /// <summary>
        /// constructor.
        /// </summary>
        public NgToolStripLabel(String text) : base(text)
        {
            InitializeComponent();
        }

        /// <summary>
        /// constructor.
        /// </summary>
        public NgToolStripLabel(String text, Image image) : base(text, image)
        {
            InitializeComponent();
        }

        /// <summary>
        /// constructor.
        /// </summary>
        public NgToolStripLabel(String text, Image image, bool isLink) : base(text, image, isLink)
        {
            InitializeComponent();
        }

        /// <summary>
        /// constructor.
        /// </summary>
        public NgToolStripLabel(String text, Image image, bool isLink, EventHandler e, String name) :
            base(text, image, isLink, e, name)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the container only on an explicit Dispose (disposing true), not from a
        /// finalizer, then always calls the base so the label's own resources are freed too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs after the base constructor has finished, so the base label is already set up before
        /// the container exists.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
