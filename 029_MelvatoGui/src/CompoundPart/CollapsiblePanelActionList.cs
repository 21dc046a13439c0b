/*
 * Designer helper that sets a CollapsiblePanel's Text and Collapsed through its TypeDescriptor
 * property descriptors instead of by direct assignment; setting Collapsed this way still runs the
 * panel's setter, which starts the animation.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Melvato.Gui.CompoundPart
{
  public class CollapsiblePanelActionList
  {
    private ISelectionService selectionService;
    private CollapsiblePanel control;

    public string Text
    {
      get
      {
        return this.control.Text;
      }
      set
      {
        TypeDescriptor.GetProperties((object) this.control)[nameof (Text)].SetValue((object) this.control, (object) value);
      }
    }

    /// <summary>
    /// True collapses the panel and false expands it; an unchanged value does nothing.
    /// </summary>
    public void CollapsePanel()
    {
      TypeDescriptor.GetProperties((object) this.control)["Collapsed"].SetValue((object) this.control, (object) true);
    }

    public void ExpandPanel()
    {
      TypeDescriptor.GetProperties((object) this.control)["Collapsed"].SetValue((object) this.control, (object) false);
    }
  }
}
