using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Melvato.Gui.Part
{
	/// <summary>
	/// ListBox that, with AutoOwnerDraw, draws each item itself: the image of ImageList whose key
	/// is the item's ImageKeyMember value, then the item's text.
	/// </summary>
	public class NgListBox : ListBox
	{
		private System.ComponentModel.IContainer components;

		public NgListBox()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Draws the items with their images when DrawMode is an owner-draw mode.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(false)]
		public bool AutoOwnerDraw
		{
			get;
			set;
		}

		/// <summary>
		/// Images drawn in front of the items.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(null)]
		public ImageList ImageList
		{
			get;
			set;
		}

		/// <summary>
		/// Property of the items that gives the key of their image in ImageList.
		/// </summary>
		[Category("Data")]
		[DefaultValue("")]
		public string ImageKeyMember
		{
			get;
			set;
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			base.OnMeasureItem(e);
			if (this.AutoOwnerDraw && this.ImageList != null)
			{
				e.ItemHeight = System.Math.Max(e.ItemHeight, this.ImageList.ImageSize.Height + 2);
			}
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			if (!this.AutoOwnerDraw || e.Index < 0 || e.Index >= this.Items.Count)
			{
				base.OnDrawItem(e);
				return;
			}

			e.DrawBackground();
			object item = this.Items[e.Index];
			int x = e.Bounds.X;
			if (this.ImageList != null)
			{
				string key = null;
				if (!string.IsNullOrEmpty(this.ImageKeyMember))
				{
					object value = this.FilterItemOnProperty(item, this.ImageKeyMember);
					key = value != null ? value.ToString() : null;
				}

				if (key != null && this.ImageList.Images.ContainsKey(key))
				{
					Image image = this.ImageList.Images[key];
					e.Graphics.DrawImage(image, x + 1, e.Bounds.Y + ((e.Bounds.Height - image.Height) / 2));
				}
				x += this.ImageList.ImageSize.Width + 2;
			}

			Rectangle textBounds = new Rectangle(x, e.Bounds.Y, e.Bounds.Right - x, e.Bounds.Height);
			TextRenderer.DrawText(e.Graphics, this.GetItemText(item), e.Font, textBounds, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
			e.DrawFocusRectangle();
			base.OnDrawItem(e);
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

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
