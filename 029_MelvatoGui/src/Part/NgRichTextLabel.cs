/*
 * Shows lightly marked-up text as a row of child Labels inside a flow panel, one label per text
 * run, optionally preceded by an image label. Each change to Text, TextAlign, Image, ImageAlign,
 * TextExpandSize, Font or ForeColor calls doLayout, which disposes every child label and rebuilds
 * them from scratch. doLayout first maps the inner text of each paired tag to a font and color. It
 * then splits Text into tag and text pieces and creates a label per text piece, styled from that
 * map when its text matches. No labels exist until one of these properties is set, because the
 * constructor does not call doLayout.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;
using ContentAlignment = System.Drawing.ContentAlignment;
using System.Collections.Generic;

namespace Melvato.Gui.Part
{
	/// <summary>
	/// 書式付きのテキストを表示出来るRichTextLabel
	/// </summary>
	public class NgRichTextLabel : FlowLayoutPanel
	{
		private System.ComponentModel.IContainer components;
		private string _text = "";
		private ContentAlignment _textAlign = ContentAlignment.BottomLeft;
		private Image _image;
		private ContentAlignment _imageAlign = ContentAlignment.BottomLeft;
		/// <summary>
		/// Font size step for bold and em runs (larger) and small runs (smaller); the setter clamps
		/// negatives to 0.
		/// </summary>
		private int _textExpandSize = 2;
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NgRichTextLabel()
		{
			//コンポーネントの初期化
			InitializeComponent();
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// コントロールに関連付けられたテキストを取得または設定します
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Bindable(true)]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Appearance")]
		[DefaultValue(null)]
		[Description("コントロールに関連付けられたテキストです。")]
		public override string Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
				// The text is kept here rather than in the base Text, and every assignment
				// rebuilds all child labels.
				doLayout();
			}
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// テキストの配置を取得または設定します。
		/// </summary>
		/// <example>
		/// 1行目の配置を左上、2行目はプロパティ TextAlign で指定した通りの配置で表示される
		/// <code>
		/// rtlabel1.TextAlign = ContentAlignment.MiddleLeft;
		/// rtlabel1.Text = "<b>テキストボックス</b>を作成して<em color='red'>タイトルの表示</em>を行います。";
		/// </code>
		/// </example>
		/// <value>ContentAlignment</value>
		[Category("Appearance")]
		[DefaultValue(ContentAlignment.BottomLeft)]
		[Description("コントロールに表示されるテキストの配置です。")]
		public ContentAlignment TextAlign
		{
			get
			{
				return _textAlign;
			}
			set
			{
				_textAlign = value;
				doLayout();
			}
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// コントロールに関連付けられたイメージを取得または設定します。
		/// </summary>
		/// <value>Image</value>
		[Category("Appearance")]
		[DefaultValue(null)]
		[Description("コントロールに表示されるイメージです。")]
		public Image Image
		{
			get
			{
				return _image;
			}
			set
			{
				_image = value;
				doLayout();
			}
		}
			/*--------------------------------------------------------------------*/
		/// <summary>
		/// イメージの配置を取得または設定します。
		/// </summary>
		/// <value>ContentAlignment</value>
		[Category("Appearance")]
		[DefaultValue(ContentAlignment.BottomLeft)]
		[Description("コントロールに表示されるイメージの配置です。")]
		public ContentAlignment ImageAlign
		{
			get
			{
				return _imageAlign;
			}
			set
			{
				_imageAlign = value;
				doLayout();
			}
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// テキストサイズ拡大又は縮小時の変化量を取得または設定します。
		/// </summary>
		/// <example>
		/// 1行目の拡大時の変化量が通常サイズ+4、縮小が-4、2行目は通常より1.5倍大きく表示される
		/// <code>
		/// rtlabel1.TextExpandSize = 4;
		/// rtlabel1.Text = "<b>テキストボックス</b>を作成して<em color='red'>タイトルの表示</em>を行います。";
		/// </code>
		/// </example>
		/// <value>int</value>
		[Category("Appearance")]
		[DefaultValue(2)]
		[Description("テキストを拡大・縮小する場合の変化量（フォントサイズ）です。")]
		public int TextExpandSize
		{
			get
			{
				return _textExpandSize;
			}
			set
			{
				_textExpandSize = Math.Max(0, value);
				doLayout();
			}
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// ラベルを作成する
		/// </summary>
		private Label createLabel(
			string text,
			Font f,
			Color textColor,
			ContentAlignment textAlign,
			Image img,
			ContentAlignment imgAlign
		)
		{
			Label r = new Label();
			r.Font = f;
			r.Margin = new Padding(0);
			// Bottom is the default anchor, which aligns labels of different font sizes to the
			// bottom of their flow row. Only TopLeft and MiddleLeft change it, and every other
			// alignment keeps Bottom.
			r.Anchor = AnchorStyles.Bottom;
			r.AutoSize = true;
			r.Text = text;
			r.ForeColor = textColor;
			if (!String.IsNullOrEmpty(text))
			{
				try
				{
					//テキストの配置
					switch (textAlign)
					{
						case ContentAlignment.TopLeft:
							r.Anchor = AnchorStyles.Top;
							break;
						case ContentAlignment.MiddleLeft:
							r.TextAlign = textAlign;
							r.Anchor = AnchorStyles.Left;
							// MiddleLeft fills the row height so the label's own TextAlign can
							// center the text vertically.
							r.Dock = DockStyle.Fill;
							break;
					}
				}
				catch { }
			}
			if (img != null)
			{
				r.Image = img;
				r.ImageAlign = ContentAlignment.TopLeft;
				try
				{
					//イメージの配置
					switch (imgAlign)
					{
						case ContentAlignment.TopLeft:
							r.Anchor = AnchorStyles.Top;
							break;
						case ContentAlignment.MiddleLeft:
							r.ImageAlign = imgAlign;
							r.Anchor = AnchorStyles.Left;
							r.Dock = DockStyle.Fill;
							break;
					}
				}
				catch { }
				// With an image the label is fixed to the image size plus 4 pixels wide and 2
				// high, so a 16x16 image gives 20x18.
				r.AutoSize = false;
				r.Height = img.Height + 2;
				r.Width = img.Width + 4;
			}
			return r;
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// レイアウトを調整する
		/// </summary>
		private void doLayout()
		{
			this.SuspendLayout();
			// Children are disposed from the end before clearing, since Clear alone only removes
			// them from the collection.
			for (int i = this.Controls.Count - 1; i >= 0; i--) this.Controls[i].Dispose();
			this.Controls.Clear();
			// Example with a 9pt font and TextExpandSize 2: bold runs use 11pt bold and small runs
			// 7pt. Sizes are capped at 64 and floored at 4. ORing with Regular, which is zero,
			// leaves the style of small runs unchanged.
			Font fontB = new Font(Font.FontFamily, Math.Min(64, Font.Size + TextExpandSize), Font.Style | FontStyle.Bold);
			Font fontE = new Font(Font.FontFamily, Math.Max(4, Font.Size - TextExpandSize), Font.Style | FontStyle.Regular);
			MatchCollection ms;
			Dictionary<string, LabelItem> dic = new Dictionary<string, LabelItem>();
			// tags matches only paired tags of the listed names, e.g. <em color='red'>title</em>;
			// unpaired or other tags add no entry.
			ms = tags.Matches(Text ?? "");
			if (ms.Count > 0) {
				foreach (Match m in ms) {
					string s = m.Value;
					Font f = Font;
					// <b also matches <big, so both get the bold font, while font and style tags
					// keep the control font.
					if (s.StartsWith("<b", StringComparison.OrdinalIgnoreCase)) {
						f = fontB;
					} else if (s.StartsWith("<em", StringComparison.OrdinalIgnoreCase)) {
						f = fontB;
					} else if (s.StartsWith("<small", StringComparison.OrdinalIgnoreCase)) {
						f = fontE;
					}
					try {
						// The key is the inner text with nested tags removed by plane, and the
						// font is cloned so each item holds its own copy.
						LabelItem li = new LabelItem(plane.Replace(s, ""), (Font)f.Clone(), ForeColor);
						int cs = s.IndexOf("color=", StringComparison.OrdinalIgnoreCase);
						// The name runs from just after color= to the first >, with spaces and
						// quotes trimmed, so color='red'> gives red.
						if (cs > 0) {
							cs = cs + 6;
							int cc = s.IndexOf('>') - cs;
							string cn = s.Substring(cs, cc);
							li.Color = Color.FromName(cn.Trim().Trim('\'', '"'));
						}
						// Add throws on a repeated inner text and the catch swallows it, so the
						// first styling of a given text wins.
						dic.Add(li.Text, li);
					} catch { }
				}
			}
			// split yields tags and the text between them. Its text alternative can match an empty
			// string, so empty pieces and tags are filtered out; "<b>A</b>B" gives A and B.
			ms = split.Matches(Text ?? "");
			List<string> sa = new List<string>();
			if (ms.Count > 0) {
				foreach (Match m in ms) {
					string s = m.Value;
					if (!string.IsNullOrEmpty(s) && (!s.StartsWith("</")) && (!s.StartsWith("<"))) {
						sa.Add(s);
					}
				}
			}
			if (Image != null) {
				Controls.Add(this.createLabel("", Font, ForeColor, ContentAlignment.BottomLeft, Image, ImageAlign));
			}
			foreach (string s in sa) {
				// Runs are styled by text alone: any run whose text equals a tagged run's inner
				// text gets that font and color, and TextAlign applies to every run.
				Controls.Add(this.createLabel(s, dic.ContainsKey(s) ? dic[s].Font : Font, dic.ContainsKey(s) ? dic[s].Color : ForeColor, TextAlign, null, ContentAlignment.BottomLeft));
			}
			this.ResumeLayout(false);
			// Layout is performed once after all labels are added instead of per Add.
			this.PerformLayout();
			dic.Clear();
		}
		/*--------------------------------------------------------------------*/
		#region OnResize, OnFontChanged, OnForeColorChanged メソッド
		/// <summary>
		/// OnResize
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.Invalidate();
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// OnFontChanged
		/// </summary>
		/// <param name="e"></param>
		protected override void OnFontChanged(EventArgs e)
		{
			// doLayout reads Font, so the labels are rebuilt before the base event is raised.
			this.doLayout();
			this.OnResize(e);
			base.OnFontChanged(e);
		}
		/*--------------------------------------------------------------------*/
		/// <summary>
		/// OnForeColorChanged
		/// </summary>
		/// <param name="e"></param>
		protected override void OnForeColorChanged(EventArgs e)
		{
			// doLayout reads ForeColor, so the labels are rebuilt with the new color before the
			// base event is raised.
			this.doLayout();
			this.OnResize(e);
			base.OnForeColorChanged(e);
		}
		/*--------------------------------------------------------------------*/
		#endregion
		private static Regex split = new Regex(
			"<\\/?[^>]+?\\/?>|[^<>]*",
			RegexOptions.IgnoreCase | RegexOptions.Singleline
		);
		/// <summary>
		/// Captures the tag name and requires the matching closing tag through the backreference;
		/// the lazy .*? stops at the first such closing tag.
		/// </summary>
		private static Regex tags = new Regex(
				"<(b|big|small|em|font|style)\\b[^>]*>(.*?)</\\1>",
				RegexOptions.Singleline | RegexOptions.IgnoreCase
			);
		/// <summary>
		/// Strips every tag from a matched span to leave its plain inner text.
		/// </summary>
		private static Regex plane = new Regex(
				"<.*?>",
				RegexOptions.Singleline
			);

		/// <summary>
		/// Holds the font and color chosen for one tagged run, keyed in doLayout by its plain text.
		/// </summary>
		private class LabelItem
		{
			private string _Text;
			private Font _Font;
			private Color _Color;
			public LabelItem() { }
			public LabelItem(string text, System.Drawing.Font font, Color color)
			{
				_Text = text;
				_Font = font;
				_Color = color;
			}
			public string Text
			{
				get
				{
					return _Text;
				}
				set
				{
					_Text = value;
				}
			}
			public System.Drawing.Font Font
			{
				get
				{
					return _Font;
				}
				set
				{
					_Font = value;
				}
			}
			public Color Color
			{
				get
				{
					return _Color;
				}
				set
				{
					_Color = value;
				}
			}
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ResumeLayout(false);

		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

	}
}
