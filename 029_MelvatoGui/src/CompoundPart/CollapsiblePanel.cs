/*
 * Implements a WinForms panel with a bold title button docked along one edge; clicking the button
 * shrinks the panel to its title strip or grows it back, animated by a timer that changes the size
 * by a growing step on each tick. When any CollapsiblePanel in the same parent, this one included,
 * is docked Fill, clicks instead run an accordion. Minimize and Maximize re-dock the docked
 * sibling panels in TabIndex order, so one panel fills the space and the rest collapse to their
 * titles at the top or bottom (left or right when vertical). The collapsed and collapsing fields
 * hold the target state and the animation direction, and originalSize remembers the size to expand
 * back to, which SetBoundsCore keeps current between animations. StateChanging lets subscribers
 * cancel a click, and StateChanged fires when an animation or Maximize finishes.
 */
using Melvato.Gui.Design;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;

namespace Melvato.Gui.CompoundPart
{
  /// <summary>
  /// Panel whose title button is kept at the back of the z-order, so docking gives the button its
  /// strip before the other children are laid out.
  /// </summary>
  [ToolboxBitmap(typeof (Panel))]
  [Designer(typeof (CollapsiblePanelDesigner))]
  [Docking(DockingBehavior.Never)]
  public class CollapsiblePanel : Panel
  {
    /// <summary>
    /// Thickness of the title strip along the orientation axis; 25 is both the default and the
    /// minimum TitleSize accepts, and a panel at or below this size counts as Minimized.
    /// </summary>
    private int titleSize = 25;
    /// <summary>
    /// Size the expand animation grows back to; Empty until the first SetBoundsCore call, then
    /// refreshed on each resize made while not animating and not collapsed.
    /// </summary>
    private Size originalSize = Size.Empty;
    /// <summary>
    /// Backs UseVisualStyle; when true and the theme defines the explorer-bar group background,
    /// OnPaint draws that background instead of a plain border.
    /// </summary>
    private bool UseVisualStyleBackColor = true;
    private CollapsibleButton button;
    private Timer timer;
    /// <summary>
    /// Direction of the current or next animation: true shrinks toward titleSize, false grows
    /// toward originalSize; the click handler also reads it to decide which way to toggle.
    /// </summary>
    private bool collapsing;
    /// <summary>
    /// Extra pixels added to each animation step; it grows by Tick on every timer tick and is reset
    /// when an animation completes.
    /// </summary>
    private int accelerator;
    /// <summary>
    /// Target state rather than current size: the Collapsed setter changes it before the animation
    /// starts, so it already reads true while the panel is still shrinking.
    /// </summary>
    private bool collapsed;

    /// <summary>
    /// Public delegate field raised only by the title button click, before anything changes; a
    /// handler that sets Cancel stops the click, while Collapsed, Minimize and Maximize called from
    /// code never raise it.
    /// </summary>
    public CancelEventHandler StateChanging;

    protected virtual void OnStateChanging(CancelEventArgs ce)
    {
      if (this.StateChanging == null)
        return;
      this.StateChanging((object) this, ce);
    }

    /// <summary>
    /// Raised when a collapse or expand animation reaches its end size, and at the end of Maximize.
    /// </summary>
    public EventHandler StateChanged;

    protected virtual void OnStateChanged(EventArgs e)
    {
      if (this.StateChanged == null)
        return;
      this.StateChanged((object) this, e);
    }

    public CollapsiblePanel()
    {
      // ResizeRedraw repaints the whole panel at each animation step, and double buffering keeps
      // those repaints from flickering.
      this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
      this.DoubleBuffered = true;
      this.UseVisualStyleBackColor = true;
      // Layout is suspended while the button is built and added, then resumed without forcing a
      // layout pass.
      this.SuspendLayout();
      button = new CollapsibleButton();
      // The initial height matches the default titleSize; TitleSize and Orientation resize the
      // button later.
      button.Size = new Size(this.Width, 25);
      button.Location = new Point(0, 0);
      button.Font = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold);
      button.Dock = DockStyle.Top;
      button.TabIndex = 0;
      button.TabStop = true;
      // The click toggles the panel; StateChanging runs first so that a subscriber can veto it.
      button.Click += (EventHandler) ((o, e) => 
      {
        CancelEventArgs e1 = new CancelEventArgs();
        this.OnStateChanging(e1);
        if (e1.Cancel)
          return;
        // Accordion mode applies when any CollapsiblePanel in the parent is docked Fill; this
        // reads Parent.Controls, so the panel must have a parent when it is clicked.
        bool flag = false;
        foreach (Control control in this.Parent.Controls)
        {
          if (control is CollapsiblePanel && control.Dock == DockStyle.Fill)
          {
            flag = true;
            break;
          }
        }
        if (flag)
        {
          // In accordion mode the filling panel always minimizes, handing the fill to a neighbour;
          // any other panel maximizes if collapsed and minimizes otherwise.
          if (this.Dock == DockStyle.Fill)
          {
            this.Minimize();
          }
          else
          {
            if (this.collapsed)
              this.Maximize();
            else
              this.Minimize();
          }
        }
        else if (!this.collapsing)
        {
          // Outside accordion mode the toggle follows the animation direction, so a click during a
          // running collapse turns it into an expand.
          this.Collapsed = true;
        }
        else
        {
          this.Collapsed = false;
        }
      });
      this.Controls.Add((Control) button);
      this.ResumeLayout(false);
      // The timer drives the size animation, one step every 25 ms; it is enabled only while
      // Collapse or Expand runs.
      this.timer = new Timer();
      this.timer.Interval = 25;
      this.timer.Tick += new EventHandler(this.timer_Tick);
      // With Tick 2, each animation step is 2 pixels larger than the one before it.
      this.Tick = 2;
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Appearance")]
    [DefaultValue(false)]
    public bool Minimized
    {
      // True when the panel's extent along the orientation axis fits within the title strip,
      // whether it got there by animation or by a direct resize.
      get
      {
        if (this.Orientation == Orientation.Horizontal)
          return this.Height <= this.titleSize;
        return this.Width <= this.titleSize;
      }
      set
      {
        // Setting true snaps straight to the title size, with no animation and no StateChanged;
        // setting false only clears the flags and leaves the size as it is.
        if (value)
        {
          if (Orientation == Orientation.Horizontal)
            this.Size = new Size(this.Width, this.titleSize);
          else if (this.Orientation == Orientation.Vertical)
            this.Size = new Size(this.titleSize, this.Height);
          this.collapsing = true;
          this.collapsed = true;
          this.button.Collapsed = true;
        }
        else
        {
          this.collapsing = false;
          this.collapsed = false;
          this.button.Collapsed = false;
        }
      }
    }

    [Browsable(false)]
    public bool Collapsed
    {
      get
      {
        return this.collapsed;
      }
      set
      {
        // Assigning the current value does nothing; a change starts the matching animation, which
        // raises StateChanged when it ends.
        if (this.collapsed == value)
          return;
        this.collapsed = value;
        if (this.collapsed)
          this.Collapse();
        else
          this.Expand();
      }
    }

    [Browsable(true)]
    public override string Text
    {
      get
      {
        // The title text is stored on the button, not on the panel.
        return this.button.Text;
      }
      set
      {
        this.button.Text = value;
      }
    }

    public override System.Drawing.Font Font
    {
      get
      {
        return base.Font;
      }
      set
      {
        base.Font = value;
        // The title uses a bold copy of the new font, with the same family and size.
        this.button.Font = new Font(value.FontFamily, value.Size, FontStyle.Bold);
      }
    }

    public override DockStyle Dock
    {
      get
      {
        return base.Dock;
      }
      set
      {
        // Only the flags change here; no resize or animation runs. Docking Fill sets them to the
        // collapsed state, and any other dock clears them.
        base.Dock = value;
        if (value == DockStyle.Fill)
        {
          this.collapsing = true;
          this.collapsed = true;
          this.button.Collapsed = true;
        }
        else
        {
          this.collapsing = false;
          this.collapsed = false;
          this.button.Collapsed = false;
        }
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Appearance")]
    [Editor(typeof (FlagsEnumEditor), typeof (UITypeEditor))]
    [DefaultValue(CollapsiblePanel.GlyphStyles.Arrow | CollapsiblePanel.GlyphStyles.Right)]
    public CollapsiblePanel.GlyphStyles GlyphStyle
    {
      get
      {
        return this.button.GlyphStyle;
      }
      set
      {
        // An unchanged value returns early, so the header is not redrawn.
        if (this.button.GlyphStyle == value)
          return;
        this.button.GlyphStyle = value;
        this.button.Invalidate(true);
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Appearance")]
    [DefaultValue(Orientation.Horizontal)]
    public Orientation Orientation
    {
      get
      {
        return this.button.Orientation;
      }
      set
      {
        if (this.button.Orientation == value)
          return;
        this.button.Orientation = value;
        // The button is undocked before it is resized, so the new thickness applies; it is then
        // docked at the top for Horizontal or at the left for Vertical, which turns the title
        // strip from a row into a column.
        this.SuspendLayout();
        this.button.Dock = DockStyle.None;
        if (value != Orientation.Horizontal)
        {
          if (value == Orientation.Vertical)
          {
            this.button.Size = new Size(this.titleSize, this.Height);
            this.button.Dock = DockStyle.Left;
          }
        }
        else
        {
          this.button.Size = new Size(this.Width, this.titleSize);
          this.button.Dock = DockStyle.Top;
        }
        this.ResumeLayout();
        // Repaints the panel and its children, since the border drawn by OnPaint depends on the
        // orientation.
        this.Invalidate(true);
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Appearance")]
    [DefaultValue(true)]
    public bool UseVisualStyle
    {
      get
      {
        return this.UseVisualStyleBackColor;
      }
      set
      {
        if (this.UseVisualStyleBackColor == value)
          return;
        // One switch covers the panel background, the header background and the glyph together;
        // SetVisualStyle sets them separately.
        this.UseVisualStyleBackColor = value;
        this.button.UseVisualStyleBackColor = value;
        this.button.UseVisualStyleGlyph = value;
        this.Invalidate(true);
      }
    }

    public void SetVisualStyle(bool background, bool header, bool glyph)
    {
      // Unlike UseVisualStyle, this has no early return, so the panel always repaints.
      this.UseVisualStyleBackColor = background;
      this.button.UseVisualStyleBackColor = header;
      this.button.UseVisualStyleGlyph = glyph;
      this.Invalidate(true);
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(FlatStyle.System)]
    [Category("Appearance")]
    public FlatStyle FlatStyle
    {
      get
      {
        return this.button.FlatStyle;
      }
      set
      {
        if (this.button.FlatStyle == value)
          return;
        this.button.FlatStyle = value;
        this.button.Invalidate(true);
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(25)]
    [Category("Appearance")]
    public int TitleSize
    {
      get
      {
        return this.titleSize;
      }
      set
      {
        // Values below 25 are raised to 25: 10 becomes 25, and 40 stays 40. Only the button's
        // thickness changes; a collapsed panel keeps its old size until the next animation or
        // Minimized assignment.
        this.titleSize = System.Math.Max(25, value);
        if (this.Orientation == Orientation.Vertical)
          this.button.Width = this.titleSize;
        else
          this.button.Height = this.titleSize;
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(null)]
    [Category("Appearance")]
    public Image TitleImage
    {
      get
      {
        return this.button.Image;
      }
      set
      {
        this.button.Image = value;
      }
    }

    [DefaultValue(false)]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Category("Appearance")]
    public bool TitleAlignCenter
    {
      get
      {
        return this.button.AlignCenter;
      }
      set
      {
        this.button.AlignCenter = value;
      }
    }

    /// <summary>
    /// Growth of the animation step per timer tick. With Tick 2 and the accelerator at 0, a
    /// collapse from 200 shrinks by 2, 4, 6, 8, giving heights 198, 194, 188, 180. A value of zero
    /// or less jumps to the end size in a single tick.
    /// </summary>
    [Category("Behavior")]
    [Browsable(true)]
    [DefaultValue(2)]
    public int Tick { get; set; }

    public void Collapse()
    {
      // This SuspendLayout pairs with the ResumeLayout that timer_Tick calls at the end size, so
      // child controls are not laid out again at every step. Calling this directly leaves the
      // collapsed field unchanged; the Collapsed setter updates both.
      this.collapsing = true;
      this.SuspendLayout();
      this.timer.Enabled = true;
    }

    public void Expand()
    {
      // Mirror of Collapse: the timer now grows the panel toward originalSize.
      this.collapsing = false;
      this.SuspendLayout();
      this.timer.Enabled = true;
    }

    public void Minimize()
    {
      // Only docked panels take part in the accordion; an undocked panel returns at once.
      if (this.Dock == DockStyle.None)
        return;
      try
      {
        // Sibling re-docking is batched under one suspended parent layout, which the finally block
        // resumes even when the method leaves early.
        this.Parent.SuspendLayout();
        // first ends as the greatest TabIndex of a docked sibling panel before this one, and key
        // as the smallest TabIndex at or after it; the sentinel values mean no such sibling
        // exists.
        int first = int.MinValue;
        int key = int.MaxValue;
        // Sibling panels keyed by TabIndex in ascending order; of two siblings with the same
        // TabIndex, only the later one is kept.
        SortedDictionary<int, CollapsiblePanel> sortedDictionary = new SortedDictionary<int, CollapsiblePanel>();
        foreach (Control control in this.Parent.Controls)
        {
          // Only sibling CollapsiblePanels docked along this panel's axis count: Top, Bottom or
          // Fill when horizontal, and Left, Right or Fill when vertical.
          if (control != this && control is CollapsiblePanel && control.Dock != DockStyle.None)
          {
            if (Orientation == Orientation.Horizontal)
            {
              switch (control.Dock)
              {
                case DockStyle.Top:
                case DockStyle.Bottom:
                case DockStyle.Fill:
                  if (control.TabIndex < this.TabIndex)
                    first = System.Math.Max(first, control.TabIndex);
                  else if (control.TabIndex >= this.TabIndex)
                    key = System.Math.Min(key, control.TabIndex);
                  if (sortedDictionary.ContainsKey(control.TabIndex))
                  {
                    sortedDictionary[control.TabIndex] = control as CollapsiblePanel;
                    break;
                  }
                  sortedDictionary.Add(control.TabIndex, control as CollapsiblePanel);
                  break;
              }
            }
            else if (this.Orientation == Orientation.Vertical)
            {
              DockStyle dock = control.Dock;
              switch (dock)
              {
                case DockStyle.Left:
                case DockStyle.Right:
                case DockStyle.Fill:
                  if (control.TabIndex < this.TabIndex)
                    first = System.Math.Max(first, control.TabIndex);
                  else if (control.TabIndex >= this.TabIndex)
                    key = System.Math.Min(key, control.TabIndex);
                  if (sortedDictionary.ContainsKey(control.TabIndex))
                  {
                    sortedDictionary[control.TabIndex] = control as CollapsiblePanel;
                    break;
                  }
                  sortedDictionary.Add(control.TabIndex, control as CollapsiblePanel);
                  break;
              }
            }
          }
        }
        // With no qualifying sibling there is nothing to hand the space to, so the panel stays as
        // it is.
        if (first == int.MinValue && key == int.MaxValue)
          return;
        // This panel collapses to its title, at the bottom or right edge when it is last in
        // TabIndex order, and at the top or left edge otherwise.
        if (first != int.MinValue && key == int.MaxValue)
        {
          if (Orientation == Orientation.Horizontal)
            this.Dock = DockStyle.Bottom;
          else if (this.Orientation == Orientation.Vertical)
            this.Dock = DockStyle.Right;
          this.Collapsed = true;
        }
        else if (first == int.MinValue && key != int.MaxValue)
        {
          if (Orientation == Orientation.Horizontal)
            this.Dock = DockStyle.Top;
          else if (this.Orientation == Orientation.Vertical)
            this.Dock = DockStyle.Left;
          this.Collapsed = true;
        }
        else if (first != int.MinValue && key != int.MaxValue)
        {
          if (Orientation == Orientation.Horizontal)
            this.Dock = DockStyle.Top;
          else if (this.Orientation == Orientation.Vertical)
            this.Dock = DockStyle.Left;
          this.Collapsed = true;
        }
        // Example with siblings at TabIndex 0, 2 and 3 and this panel at 1: first is 0 and key is
        // 2, so 0 collapses at the top, 2 fills and 3 collapses at the bottom. With this panel
        // last at 4, key stays MaxValue and 3 takes the fill instead.
        foreach (KeyValuePair<int, CollapsiblePanel> keyValuePair in sortedDictionary)
        {
          if (keyValuePair.Key < first)
          {
            if (Orientation == Orientation.Horizontal)
              keyValuePair.Value.Dock = DockStyle.Top;
            else if (this.Orientation == Orientation.Vertical)
              keyValuePair.Value.Dock = DockStyle.Left;
            keyValuePair.Value.Collapsed = true;
          }
          else if (keyValuePair.Key == first)
          {
            if (key == int.MaxValue)
            {
              // BringToFront places the filling panel first in the z-order, so docking lays it out
              // last and it takes only the space left by the collapsed title strips.
              keyValuePair.Value.BringToFront();
              keyValuePair.Value.Focus();
              keyValuePair.Value.Dock = DockStyle.Fill;
              keyValuePair.Value.Collapsed = false;
            }
            else
            {
              if (Orientation == Orientation.Horizontal)
                keyValuePair.Value.Dock = DockStyle.Top;
              else if (this.Orientation == Orientation.Vertical)
                keyValuePair.Value.Dock = DockStyle.Left;
              keyValuePair.Value.Collapsed = true;
            }
          }
          else if (keyValuePair.Key == key)
          {
            keyValuePair.Value.BringToFront();
            keyValuePair.Value.Focus();
            keyValuePair.Value.Dock = DockStyle.Fill;
            keyValuePair.Value.Collapsed = false;
          }
          else if (keyValuePair.Key > key)
          {
            if (Orientation == Orientation.Horizontal)
              keyValuePair.Value.Dock = DockStyle.Bottom;
            else if (this.Orientation == Orientation.Vertical)
              keyValuePair.Value.Dock = DockStyle.Right;
            keyValuePair.Value.Collapsed = true;
          }
        }
      }
      catch
      {
      }
      finally
      {
        this.Parent.ResumeLayout();
      }
    }

    public void Maximize()
    {
      // Opposite of Minimize: this panel takes the fill, and every docked sibling on its axis
      // collapses, siblings before it in TabIndex order to the top or left edge and those after it
      // to the bottom or right.
      if (this.Dock == DockStyle.None)
        return;
      int first = int.MinValue;
      int key = int.MaxValue;
      // num1 starts as the parent's display extent along the axis and loses one TitleSize per
      // docked sibling panel, including siblings docked on the other axis: a 300 pixel parent with
      // three 25 pixel siblings leaves 225.
      int num1 = this.Orientation == Orientation.Horizontal ? this.Parent.DisplayRectangle.Height : this.Parent.DisplayRectangle.Width;
      SortedDictionary<int, CollapsiblePanel> sortedDictionary = new SortedDictionary<int, CollapsiblePanel>();
      foreach (Control control in this.Parent.Controls)
      {
        if (control != this && control is CollapsiblePanel && control.Dock != DockStyle.None)
        {
          num1 -= (control as CollapsiblePanel).TitleSize;
          if (Orientation == Orientation.Horizontal)
          {
            switch (control.Dock)
            {
              case DockStyle.Top:
              case DockStyle.Bottom:
              case DockStyle.Fill:
                if (control.TabIndex < this.TabIndex)
                  first = System.Math.Max(first, control.TabIndex);
                else if (control.TabIndex >= this.TabIndex)
                  key = System.Math.Min(key, control.TabIndex);
                if (sortedDictionary.ContainsKey(control.TabIndex))
                  sortedDictionary[control.TabIndex] = control as CollapsiblePanel;
                else
                  sortedDictionary.Add(control.TabIndex, control as CollapsiblePanel);
                break;
            }
          }
          if (this.Orientation == Orientation.Vertical)
          {
            DockStyle dock = control.Dock;
            switch (dock)
            {
              case DockStyle.Left:
              case DockStyle.Right:
              case DockStyle.Fill:
                if (control.TabIndex < this.TabIndex)
                  first = System.Math.Max(first, control.TabIndex);
                else if (control.TabIndex >= this.TabIndex)
                  key = System.Math.Min(key, control.TabIndex);
                if (sortedDictionary.ContainsKey(control.TabIndex))
                  sortedDictionary[control.TabIndex] = control as CollapsiblePanel;
                else
                  sortedDictionary.Add(control.TabIndex, control as CollapsiblePanel);
                break;
            }
          }
        }
      }
      foreach (KeyValuePair<int, CollapsiblePanel> keyValuePair in sortedDictionary)
      {
        // Since first and key are the nearest indexes on either side of this panel, every recorded
        // sibling falls into one of these two groups.
        if (keyValuePair.Key <= first)
        {
          if (Orientation == Orientation.Horizontal)
            keyValuePair.Value.Dock = DockStyle.Top;
          else if (this.Orientation == Orientation.Vertical)
            keyValuePair.Value.Dock = DockStyle.Left;
          keyValuePair.Value.Collapsed = true;
        }
        else if (keyValuePair.Key >= key)
        {
          if (Orientation == Orientation.Horizontal)
            keyValuePair.Value.Dock = DockStyle.Bottom;
          else if (this.Orientation == Orientation.Vertical)
            keyValuePair.Value.Dock = DockStyle.Right;
          keyValuePair.Value.Collapsed = true;
        }
      }
      // With no sibling on the axis there is nothing to collapse, and this panel is left as it is.
      if (first == int.MinValue && key == int.MaxValue)
        return;
      // The panel is undocked and originalSize is set to the space left after the siblings'
      // titles. It is then brought to the front, so that it docks last, and docked Fill.
      this.Dock = DockStyle.None;
      if (Orientation == Orientation.Horizontal)
        this.originalSize = new Size(this.Width, num1);
      else if (this.Orientation == Orientation.Vertical)
        this.originalSize = new Size(num1, this.Height);
      this.collapsed = false;
      this.button.Collapsed = false;
      this.BringToFront();
      this.Focus();
      this.Dock = DockStyle.Fill;
      this.OnStateChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Keeping the button at the back of the z-order after every child change makes docking give it
    /// its title strip first, so children added later sit beside the strip rather than under it.
    /// </summary>
    protected override void OnControlAdded(ControlEventArgs e)
    {
      this.button.SendToBack();
      base.OnControlAdded(e);
    }

    protected override void OnControlRemoved(ControlEventArgs e)
    {
      this.button.SendToBack();
      base.OnControlRemoved(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      // The background is painted over the whole client area before the theme or the border is
      // drawn.
      this.InvokePaintBackground((Control) this, new PaintEventArgs(e.Graphics, this.ClientRectangle));
      if (this.UseVisualStyleBackColor && VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.ExplorerBar.NormalGroupBackground.Normal))
      {
        new VisualStyleRenderer(VisualStyleElement.ExplorerBar.NormalGroupBackground.Normal).DrawBackground((IDeviceContext) e.Graphics, this.ClientRectangle);
      }
      else
      {
        // Without the theme, a border in the system control colour is drawn with the title edge
        // shifted one pixel outside the client area, so only the other three sides show.
        if (Orientation == Orientation.Vertical)
          e.Graphics.DrawRectangle(SystemPens.Control, this.ClientRectangle.X - 1, this.ClientRectangle.Y, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1);
        else
          e.Graphics.DrawRectangle(SystemPens.Control, this.ClientRectangle.X, this.ClientRectangle.Y - 1, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1);
      }
      // base.OnPaint, which raises Paint, is skipped while the timer animates, so Paint handlers
      // run only once the size has settled.
      if (!this.timer.Enabled)
        base.OnPaint(e);
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
      // The first call fixes originalSize to the initial size. Later calls update it only when no
      // animation runs and the panel is not collapsed, so the shrinking sizes of a collapse never
      // overwrite the size an expand returns to.
      base.SetBoundsCore(x, y, width, height, specified);
      if (this.originalSize == Size.Empty)
        this.originalSize = new Size(this.Width, this.Height);
      if (this.timer.Enabled || this.collapsed)
        return;
      this.originalSize.Width = this.Width;
      this.originalSize.Height = this.Height;
    }

    private void timer_Tick(object sender, EventArgs e)
    {
      // Each tick moves the size along the orientation axis by 2 plus accelerator pixels; when the
      // size passes the end size it is clamped, the timer stops, the glyph state is updated,
      // layout resumes and StateChanged is raised.
      if (this.collapsing)
      {
        switch (this.Orientation)
        {
          case Orientation.Horizontal:
            // Example with Tick 2: Height 40, titleSize 25 and accelerator 12 give 26, still above
            // 25, so the next tick (accelerator 14) overshoots to 10 and is clamped back to 25.
            this.Size = new Size(this.Width, this.Tick > 0 ? this.Height - 2 - this.accelerator : this.titleSize);
            if (this.Height <= this.titleSize)
            {
              this.Size = new Size(this.Width, this.titleSize);
              this.timer.Enabled = false;
              this.button.Collapsed = true;
              this.accelerator = 0;
              this.ResumeLayout();
              this.OnStateChanged(EventArgs.Empty);
              break;
            }
            break;
          case Orientation.Vertical:
            this.Size = new Size(this.Tick > 0 ? this.Width - 2 - this.accelerator : this.titleSize, this.Height);
            if (this.Width <= this.titleSize)
            {
              this.Size = new Size(this.titleSize, this.Height);
              this.timer.Enabled = false;
              this.button.Collapsed = true;
              this.accelerator = 0;
              this.ResumeLayout();
              this.OnStateChanged(EventArgs.Empty);
              break;
            }
            break;
        }
      }
      else
      {
        switch (this.Orientation)
        {
          case Orientation.Horizontal:
            // Expanding mirrors collapsing, toward originalSize.Height; a Tick of zero or less
            // sets the end height in one step.
            this.Size = new Size(this.Width, this.Tick > 0 ? this.Height + 2 + this.accelerator : this.originalSize.Height);
            if (this.Height >= this.originalSize.Height)
            {
              this.Size = new Size(this.Width, this.originalSize.Height);
              this.timer.Enabled = false;
              this.button.Collapsed = false;
              this.accelerator = 0;
              this.ResumeLayout();
              this.OnStateChanged(EventArgs.Empty);
              break;
            }
            break;
          case Orientation.Vertical:
            this.Size = new Size(this.Tick > 0 ? this.Width + 2 + this.accelerator : this.originalSize.Width, this.Height);
            if (this.Width >= this.originalSize.Width)
            {
              this.Size = new Size(this.originalSize.Width, this.Height);
              this.timer.Enabled = false;
              this.button.Collapsed = false;
              this.accelerator = 0;
              this.ResumeLayout();
              this.OnStateChanged(EventArgs.Empty);
              break;
            }
            break;
        }
      }
      // This runs after the completing branches too, so accelerator holds Tick rather than 0 when
      // the next animation starts.
      this.accelerator += this.Tick;
    }

    /// <summary>
    /// Flag values can be combined: Both is 15, all four bits, and the default Arrow | Right is 6.
    /// </summary>
    [Flags]
    public enum GlyphStyles
    {
      None = 0,
      Left = 1,
      Right = 2,
      Arrow = 4,
      Node = 8,
      Both = 15,
    }
  }
}
