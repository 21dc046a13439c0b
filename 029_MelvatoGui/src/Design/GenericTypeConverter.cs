using System.ComponentModel;

namespace Melvato.Gui.Design
{
	/// <summary>
	/// Lets the property grid expand a property of type T into its own properties.
	/// </summary>
	public class GenericTypeConverter<T> : ExpandableObjectConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
		{
			return TypeDescriptor.GetProperties(typeof(T), attributes);
		}
	}
}
