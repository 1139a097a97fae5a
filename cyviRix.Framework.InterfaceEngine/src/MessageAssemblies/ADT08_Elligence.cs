namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    /// <summary>
    /// ADT^A08 update of an existing patient for the Elligence feed (ADT04_Elligence hands matched patients to it): the ADT08 flow.
    /// </summary>
    internal class ADT08_Elligence : ADT08
    {
    }
}
