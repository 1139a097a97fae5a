using System;
using System.Collections;

namespace cyviRix.Prm.Client.UtilityLibrary
{
    /// <summary>
    /// A string-keyed dictionary of values, usually ControlContextValue, shared between controls.
    /// </summary>
    public class ControlContext : DictionaryBase
    {
        public object this[string key]
        {
            get
            {
                return Dictionary[key];
            }
            set
            {
                Dictionary[key] = value;
            }
        }

        public ICollection Keys
        {
            get
            {
                return Dictionary.Keys;
            }
        }

        public ICollection Values
        {
            get
            {
                return Dictionary.Values;
            }
        }

        /// <summary>
        /// Adding an existing key replaces its value instead of throwing.
        /// </summary>
        public void Add(string key, ControlContextValue value)
        {
            if (!this.Contains(key))
                Dictionary.Add(key, value);
            else
                Dictionary[key] = value;
        }

        public void Add(string key, object value, bool isVisible, bool isEnabled)
        {
            ControlContextValue contextVal = new ControlContextValue(value);
            contextVal.IsVisible = isVisible;
            contextVal.IsEnabled = isEnabled;
            Add(key, contextVal);
        }

        public void Add(string key, object value)
        {
            if (!this.Contains(key))
                Dictionary.Add(key, value);
            else
                Dictionary[key] = value;
        }

        public bool Contains(string key)
        {
            return Dictionary.Contains(key);
        }

        public void Remove(string key)
        {
            Dictionary.Remove(key);
        }

        /// <summary>
        /// With replaceKeys false, keys already in dest keep their values.
        /// </summary>
        public void Copy(ControlContext dest, bool replaceKeys = true)
        {
            foreach (string key in this.Keys)
            {
                if (replaceKeys || !dest.Contains(key))
                    dest.Add(key, this[key]);
            }
        }

        /// <summary>
        /// Throws an invalid cast if the stored value is not a ControlContextValue.
        /// </summary>
        public ControlContextValue GetValue(string key)
        {
            if (!Dictionary.Contains(key))
                return null;

            return (ControlContextValue)this.Dictionary[key];
        }

        /// <summary>
        /// Returns default(T) for a missing key; the cast throws when T does not match the stored
        /// value.
        /// </summary>
        public T GetControlContextValue<T>(string key)
        {
            if (!Dictionary.Contains(key))
                return default(T);

            ControlContextValue ctlctxVal = this.Dictionary[key] as ControlContextValue;
            return (T)ctlctxVal.Value;
        }
    }
}
