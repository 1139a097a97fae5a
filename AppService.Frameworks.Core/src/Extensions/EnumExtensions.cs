/*
 * Checks whether an int is made only of bits that appear in at least one defined value of an enum
 * type.
 */
using System;

namespace AppService.Frameworks.Core.Extensions
{
    public static class EnumExtensions
    {
        public static bool IsDefinedFlag(Type enumType, int value)
        {
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("enumType");
            }

            var values = Enum.GetValues(enumType);
            int accumulatedValue = 0;
            foreach (var definedValue in values)
            {
                // This ORs every defined value into one mask. For values 1, 2 and 4 the mask is 7.
                accumulatedValue |= Convert.ToInt32(definedValue);
            }

            // The check is true only when the value adds no bits outside the mask. With mask 7,
            // the value 5 gives 7|5 = 7, which is true, while 8 gives 15, which is false. A value
            // of 0 is always true.
            return (accumulatedValue | value) == accumulatedValue;
        }
    }
}
