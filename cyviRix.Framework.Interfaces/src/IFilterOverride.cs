namespace cyviRix.Framework.Interfaces
{
    public interface IFilterOverride
    {
        /// <summary>
        /// Read-only; gives the name of the repeating property.
        /// </summary>
        string RepeatingProperty { get; }
    }
}
