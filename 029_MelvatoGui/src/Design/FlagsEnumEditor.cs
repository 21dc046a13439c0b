using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Melvato.Gui.Design
{
	/// <summary>
	/// Property grid editor for [Flags] enums: a drop-down list with one check box per named value.
	/// </summary>
	public class FlagsEnumEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (value == null || provider == null || !value.GetType().IsEnum)
			{
				return value;
			}

			IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (service == null)
			{
				return value;
			}

			Type enumType = value.GetType();
			long current = Convert.ToInt64(value);
			using (CheckedListBox list = new CheckedListBox())
			{
				list.CheckOnClick = true;
				list.BorderStyle = BorderStyle.None;
				foreach (object item in Enum.GetValues(enumType))
				{
					long bits = Convert.ToInt64(item);
					// A zero value is checked only when nothing else is set.
					list.Items.Add(item, bits == 0 ? current == 0 : (current & bits) == bits);
				}

				service.DropDownControl(list);

				long result = 0;
				foreach (object item in list.CheckedItems)
				{
					result |= Convert.ToInt64(item);
				}
				return Enum.ToObject(enumType, result);
			}
		}
	}
}
