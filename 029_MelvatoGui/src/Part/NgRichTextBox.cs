/*
 * Recolors and restyles every occurrence of a substring inside a rich text box. Emphasize and the
 * three public style overloads build a font and forward to the overload that takes a Font and a
 * StringComparison. That overload walks the text with IndexOf and applies color and font to each
 * match through the selection. Every entry point returns without change when either the search
 * text or the box's text is null or empty. Any match moves the selection, which ends on the last
 * match found.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
    public class NgRichTextBox : RichTextBox
    {
        public NgRichTextBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 指定したテキストを強調表示する。
        /// </summary>
        /// <param name="text"></param>
        public void Emphasize(string text)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(Text))
            {
                return;
            }

            // Bold is derived from the control's current Font, and passing ForeColor keeps the
            // color as it is, so only the weight changes.
            using (var font = new Font(Font, FontStyle.Bold))
            {
                Change(text, font, ForeColor, StringComparison.OrdinalIgnoreCase);
                font.Dispose();
            }
        }

        /// <summary>
        /// 指定したテキストの見た目を変更する。大文字・小文字は無視する。
        /// </summary>
        /// <param name="text"></param>
        public void Change(string text, FontStyle fontStyle, Color color)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(Text))
            {
                return;
            }

            using (var font = new Font(Font, fontStyle))
            {
                Change(text, font, color, StringComparison.OrdinalIgnoreCase);
                font.Dispose();
            }
        }

        /// <summary>
        /// 指定したテキストの見た目を変更する。大文字・小文字は無視する。
        /// </summary>
        /// <param name="text"></param>
        public void Change(string text, float emSize, FontStyle fontStyle, Color color)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(Text))
            {
                return;
            }

            // This overload takes only the family from the current font, so size and style come
            // from the arguments.
            using (var font = new Font(Font.FontFamily, emSize, fontStyle))
            {
                Change(text, font, color, StringComparison.OrdinalIgnoreCase);
                font.Dispose();
            }
        }

        /// <summary>
        /// 指定したテキストの見た目を変更する。
        /// </summary>
        /// <param name="text"></param>
        public void Change(string text, Font font, Color color, StringComparison comparisonType)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(Text))
            {
                return;
            }

            var index = 0;

            // Searching resumes after the end of each match, so matches never overlap: in "aaaa",
            // searching "aa" styles the matches starting at 0 and 2, not at 1.
            while ((index = Text.IndexOf(text, index, comparisonType)) > -1)
            {
                Select(index, text.Length);
                SelectionColor = color;

                // A null font changes only the color and leaves each match's existing font.
                if (font != null)
                {
                    SelectionFont = font;
                }

                index += text.Length;
            }
        }


        #region members
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Dispose the member resource.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

        }
        #endregion
        #endregion
    }
}
