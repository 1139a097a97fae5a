using System;
using System.Collections.Generic;

namespace AppService.Frameworks.Core.Extensions
{
    /// <summary>
    /// Lookup helpers for loosely typed dictionaries; most of them throw instead of falling back
    /// when the stored value has the wrong type.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// will check if dictionary is not only not null, but contains the desired key, then returns its value
        /// if defaultValue is null, returns null
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dict"></param>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static TValue TryGetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue defaultValue = default(TValue))
        {
            TValue val;
            // A null dictionary gives defaultValue, but a null key still reaches TryGetValue,
            // which throws for the standard Dictionary.
            return dict != null && dict.TryGetValue(key, out val) ? val : defaultValue;
        }

        /// <summary>
        /// Unlike TryGetValueOrDefault, a null dict throws here; a stored value that is not a
        /// string throws InvalidCastException rather than returning the default.
        /// </summary>
        public static string TryGetStringOrDefault<T>(this IDictionary<T, object> dict, T key, string defaultValue = null)
        {
            return dict.ContainsKey(key) ? (string) dict[key] : defaultValue;
        }

        /// <summary>
        /// The cast is an unboxing, so a boxed long or short under the key throws even when its
        /// value fits in an int.
        /// </summary>
        public static int GetIntOrDefault<T>(this IDictionary<T, object> dict, T key, int defaultValue = 0)
        {
            return dict.ContainsKey(key) ? (int)dict[key] : defaultValue;
        }

        /// <summary>
        /// A stored string such as "true" throws; only a boxed bool is accepted.
        /// </summary>
        public static bool GetBoolOrDefault<T>(this IDictionary<T, object> dict, T key, bool defaultValue = false)
        {
            return dict.ContainsKey(key) ? (bool)dict[key] : defaultValue;
        }

        /// <summary>Given a dictionary containing string keys and object values, this method attempts
        /// to return the value of the specified typed and named field.</summary>
        /// <param name="dictionary">The dictionary to search for the key in</param>
        /// <param name="key">The name of the desired parameter.</param>
        /// <param name="value">When this method returns, contains the value associated with the specified key, if the key is found; otherwise, null.</param>
        /// <returns>Returns true if the parameter name is found.</returns>
        public static bool TryGetValue<TKey>( this IDictionary<TKey, object> dictionary, TKey key, out bool value )
        {
            object valueAsObject;
            if ( !dictionary.TryGetValue( key, out valueAsObject ) )
            {
                value = false;
                return false;
            }

            // Convert.ToBoolean accepts bools, numbers (non-zero is true) and "true"/"false"
            // strings; a null value gives false, while other strings throw FormatException.
            value = Convert.ToBoolean( valueAsObject );
            return true;
        }

        /// <summary>Given a dictionary containing string keys and object values, this method attempts
        /// to return the value of the specified typed and named field.</summary>
        /// <param name="dictionary">The dictionary to search for the key in</param>
        /// <param name="key">The name of the desired parameter.</param>
        /// <param name="value">When this method returns, contains the value associated with the specified key, if the key is found; otherwise, 0.</param>
        /// <returns>Returns true if the parameter name is found.</returns>
        public static bool TryGetValue<TKey>( this IDictionary<TKey, object> dictionary, TKey key, out int value )
        {
            object valueAsObject;
            if ( !dictionary.TryGetValue( key, out valueAsObject ) )
            {
                value = default( int );
                return false;
            }

            // Convert.ToInt32 rounds doubles to even (2.5 becomes 2) and throws OverflowException
            // outside the int range; a null value gives 0.
            value = Convert.ToInt32( valueAsObject );
            return true;
        }
        
        public static IReadOnlyDictionary<T1,T2> GetEmptyIfNull<T1,T2>(this IReadOnlyDictionary<T1,T2> list)
        {
            // A fresh empty dictionary is built on each null call, so callers may enumerate the
            // result without a null check.
            return list ?? new Dictionary<T1, T2>();
        }
    }
}
