/*
 * Parent control designer for CollapsiblePanel, so the designer treats the panel as a container
 * for other controls; ActionLists returns the stored collection, and SnapLines adds a baseline at
 * 6 pixels plus the font height.
 */
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;

namespace Melvato.Gui.CompoundPart
{
  public class CollapsiblePanelDesigner : ParentControlDesigner
  {
    private DesignerActionListCollection actions;

    public override DesignerActionListCollection ActionLists
    {
      get
      {
        return actions;
      }
    }

    public override IList SnapLines
    {
      get
      {
        IList snapLines = base.SnapLines;
        snapLines.Add((object) new SnapLine(SnapLineType.Baseline, 6 + this.Control.Font.Height));
        return snapLines;
      }
    }
  }
}
