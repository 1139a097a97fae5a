namespace cyviRix.Framework.Types
{
    /// <summary>
    /// How a visit procedure's Unit is counted (missing framework enum, written from its callers).
    /// </summary>
    public enum UnitTypes
    {
        Units = 1
    }
}
