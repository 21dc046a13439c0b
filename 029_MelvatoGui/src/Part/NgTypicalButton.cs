/*
 * A button that picks its picture from a fixed set of resource images according to an enum value.
 * Setting ButtonType stores the value and replaces Image with the matching resource. For None or
 * any unlisted value it clears Image instead, and in every case it then invalidates the control so
 * it repaints. The constructor sets None after designer initialization, so a new button starts
 * without an image and agrees with the declared default. Designer initialization places the image
 * before the text.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
    /// <summary>
    /// ボタンに定型を画像を指定するためのボタンです。この部品だけでは、画像の内容は変わりません。.Image に適切な画像が自動指定される。
    /// </summary>
    public class NgTypicalButton : NgButton
    {
        private ButtonTypes _buttonType;

        /// <summary>
        /// Values are grouped by tens per family, such as 11 to 14 for paging and 21 to 24 for
        /// vertical movement. A value cast from an integer outside these, such as 3, falls to the
        /// default case and clears the image.
        /// </summary>
        public enum ButtonTypes
        {
            None = 0,
            Ok = 1,
            Cancel = 2,
            First = 11,
            Back = 12,
            Next = 13,
            Last = 14,
            Top = 21,
            Up = 22,
            Down = 23,
            Bottom = 24,
            Expand = 31,
            Shrink = 32,
            Config = 90
        }

        private System.ComponentModel.IContainer components;

        public NgTypicalButton()
        {
            this.InitializeComponent();

            ButtonType = ButtonTypes.None;
        }

        /// <summary>
        /// DefaultValue None tells the designer not to serialize the property while it holds None,
        /// which matches what the constructor sets.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(ButtonTypes.None)]
        [Description("ボタンに対して種別を指定します。種別に応じたボタンイメージが自動的に割り当てられます。")]
        public ButtonTypes ButtonType
        {
            get { return _buttonType; }
            set
            {
                _buttonType = value;

                switch (_buttonType)
                {
                    // The Ok and Cancel resources go through ToBitmap before assignment, while the
                    // other cases assign the resource directly.
                    case ButtonTypes.Ok:
                        Image = Properties.Resources.Button_OK.ToBitmap();
                        break;
                    case ButtonTypes.Cancel:
                        Image = Properties.Resources.Button_Cancel.ToBitmap();
                        break;

                    case ButtonTypes.First:
                        Image = Properties.Resources.Button_First;
                        break;
                    case ButtonTypes.Back:
                        Image = Properties.Resources.Button_Back;
                        break;
                    case ButtonTypes.Next:
                        Image = Properties.Resources.Button_Next;
                        break;
                    case ButtonTypes.Last:
                        Image = Properties.Resources.Button_Last;
                        break;

                    case ButtonTypes.Top:
                        Image = Properties.Resources.Button_Top;
                        break;
                    case ButtonTypes.Up:
                        Image = Properties.Resources.Button_Up;
                        break;
                    case ButtonTypes.Down:
                        Image = Properties.Resources.Button_Down;
                        break;
                    case ButtonTypes.Bottom:
                        Image = Properties.Resources.Button_Bottom;
                        break;

                    case ButtonTypes.Expand:
                        Image = Properties.Resources.Button_Expand;
                        break;
                    case ButtonTypes.Shrink:
                        Image = Properties.Resources.Button_Shrink;
                        break;

                    case ButtonTypes.Config:
                        Image = Properties.Resources.Button_Config;
                        break;

                    default:

                        // The null check skips the assignment when no image is set.
                        if (Image != null)
                        {
                            Image = null;
                        }

                        break;
                }

                // Invalidate runs for every value, including the default case, so the new or
                // cleared image is painted.
                Invalidate();
            }
        }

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
            this.SuspendLayout();
            // 
            // NgTypicalButton
            // 
            this.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
