namespace Melvato.Util
{
    /// <summary>
    /// Computes the next value from the given one (step of Range&lt;T&gt;.Iterate/Reverse).
    /// </summary>
    public delegate T Calculate<T>(T value);
}
