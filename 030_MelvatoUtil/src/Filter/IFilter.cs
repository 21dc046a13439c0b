namespace Melvato.Util.Filter
{
    /// <summary>
    /// Condition on items of type T.
    /// </summary>
    public interface IFilter<T>
    {
        /// <summary>True when the item meets the condition.</summary>
        bool Match(T item);
    }
}
