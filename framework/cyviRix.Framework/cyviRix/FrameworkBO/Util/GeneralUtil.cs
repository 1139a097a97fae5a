using System;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.FrameworkBO.Util
{
    /// <summary>
    /// Reads the product's named constants, the ListProductParameter rows (missing framework class, written from its
    /// callers).
    /// </summary>
    public static class GeneralUtil
    {
        /// <summary>
        /// The value of the active parameter with that name (IntegerValue for numbers, else StringValue), or
        /// defaultValue when there is none; with throwIfMissing a missing parameter throws instead.
        /// </summary>
        public static T GetConstantValue<T>(IDBContext dbContext, string parameterName, T defaultValue, bool throwIfMissing)
        {
            using (ObjectContext oc = dbContext.GetObjectContext("GeneralUtil.GetConstantValue", true))
            {
                ListProductParameter parameter = new ListProductParameterFactory(oc).FindFirst("ParameterName = {0} AND Inactive = {1}", parameterName, false);
                if (parameter == null)
                {
                    if (throwIfMissing)
                        throw new Exception("Product parameter " + parameterName + " is missing.");
                    return defaultValue;
                }
                if (typeof(T) == typeof(int) || typeof(T) == typeof(short) || typeof(T) == typeof(long))
                    return parameter.IntegerValueNull.HasValue ? (T)Convert.ChangeType(parameter.IntegerValue, typeof(T)) : defaultValue;
                return string.IsNullOrEmpty(parameter.StringValue) ? defaultValue : (T)Convert.ChangeType(parameter.StringValue, typeof(T));
            }
        }
    }
}
