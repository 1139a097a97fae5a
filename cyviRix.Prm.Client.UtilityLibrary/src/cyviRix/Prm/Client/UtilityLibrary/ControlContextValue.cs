namespace cyviRix.Prm.Client.UtilityLibrary
{
    /// <summary>
    /// A control value with visible and enabled flags, both true unless set.
    /// </summary>
    public class ControlContextValue
    {
        #region Variables
        public object Value; 
        public bool IsEnabled = true;
        public bool IsVisible = true;
        #endregion

        #region Constructors
        public ControlContextValue(object oValue)
        {
            this.Value = oValue;
        }

        public ControlContextValue(object oValue, bool isEnabled, bool isVislble)
            : this(oValue)
        {
            this.IsEnabled = isEnabled;
            this.IsVisible = isVislble;
        }
        #endregion Constructors
    }
}
