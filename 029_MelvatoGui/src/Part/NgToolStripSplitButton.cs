/*
 * Subclasses the Windows Forms split button. Each of its seven constructors forwards its arguments
 * to the matching base constructor, then builds a component container. Dispose frees that
 * container before the base button's cleanup.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
    /// <summary>
    /// ツールストリップ スプリット ボタン
    /// </summary>
    public class NgToolStripSplitButton : ToolStripSplitButton
    {
        /// <summary>
        /// Created in every constructor by InitializeComponent and freed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public NgToolStripSplitButton()
        {
            InitializeComponent();
        }

        public NgToolStripSplitButton(Image image) : base(image)
        {
            InitializeComponent();
        }

        public NgToolStripSplitButton(String text) : base(text)
        {
            InitializeComponent();
        }

        public NgToolStripSplitButton(String text, Image image) : base(text, image)
        {
            InitializeComponent();
        }

        public NgToolStripSplitButton(String text, Image image, EventHandler e) : base(text, image, e)
        {
            InitializeComponent();
        }

        /// <summary>
        /// The drop-down items go straight to the base constructor; this class adds none of its
        /// own.
        /// </summary>
        public NgToolStripSplitButton(String text, Image image, ToolStripItem[] dropDownItems) :
            base(text, image, dropDownItems)
        {
            InitializeComponent();
        }

        public NgToolStripSplitButton(String text, Image image, EventHandler e, String name) :
            base(text, image, e, name)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Frees the container only when disposing is true, then always calls the base Dispose so
        /// the split button's own resources are released as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
