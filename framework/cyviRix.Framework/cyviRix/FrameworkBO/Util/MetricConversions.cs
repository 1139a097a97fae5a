using System;

namespace cyviRix.FrameworkBO.Util
{
    /// <summary>
    /// Metric vital signs in US units (missing framework class, written from its callers).
    /// </summary>
    public static class MetricConversions
    {
        private const double PoundsPerKilogram = 2.20462262185;
        private const double CentimetersPerInch = 2.54;

        /// <summary>Kilograms as whole pounds and the ounces left over.</summary>
        public static void ConvertToStandardWeight(double kilograms, out double pounds, out double ounces)
        {
            double totalPounds = kilograms * PoundsPerKilogram;
            pounds = Math.Floor(totalPounds);
            ounces = Math.Round((totalPounds - pounds) * 16, 2);
        }

        /// <summary>Centimeters as whole feet and the inches left over.</summary>
        public static void ConvertToStandardHeight(double centimeters, out double feet, out double inches)
        {
            double totalInches = centimeters / CentimetersPerInch;
            feet = Math.Floor(totalInches / 12);
            inches = Math.Round(totalInches - feet * 12, 2);
        }

        public static double ConvertToStandardInches(string centimeters)
        {
            return Convert.ToDouble(centimeters) / CentimetersPerInch;
        }

        public static double ConvertToFahrenheit(double celsius)
        {
            return celsius * 9 / 5 + 32;
        }
    }
}
