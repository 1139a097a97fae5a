namespace cyviRix.Framework.Interfaces
{
    /// <summary>
    /// Represents a function that transforms an Assembly Qualified Name
    /// into a .Net Type.
    /// </summary>
    /// <typeparam name="T">The expected reference base class or interface.</typeparam>
    public interface IAqnResolver<out T>
    {
        /// <summary>
        /// T is covariant, so an IAqnResolver&lt;Derived&gt; can be used where an
        /// IAqnResolver&lt;Base&gt; is expected.
        /// </summary>
        T Resolve(string aqn);
    }
}
