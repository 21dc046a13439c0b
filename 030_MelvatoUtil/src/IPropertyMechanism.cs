namespace Melvato.Util
{
    /// <summary>
    /// Property lookup that the framework (Melvato.Common NcProperty) registers with NcUtilProperty.
    /// </summary>
    public interface IPropertyMechanism
    {
        string GetProperty(string key);
    }
}
