using System;
using System.Collections.Generic;

namespace Prm.Client.UtilityLibrary
{
    /// <summary>
    /// Spells a non-negative long out in English words, three digits per group, e.g. 1,234,567
    /// gives "One Million Two Hundred Thirty-Four Thousand Five Hundred Sixty-Seven".
    /// </summary>
    public class NumberToLongText
    {
        public static string ToLongText(long number, string ZeroValue = "Zero")
        {
            // Negative numbers are returned as plain digits, not words.
            if (number < 0)
                return number.ToString();

            if (number == 0)
                return ZeroValue;

            var parts = new List<string>(3);

            // Peels off three digits per pass from the low end, so groups are collected smallest
            // first.
            for (long exponentGroup = 0; number > 0; number /= 1000, exponentGroup++)
            {
                long hundredsAndOnes = number % 1000;

                // An all-zero group adds no words at all, so 1,000,005 gives "One Million Five"
                // with no "Thousand".
                if (hundredsAndOnes == 0)
                    continue;

                string hundredsTensAndOnes = HundredsTensAndOnesDigits(hundredsAndOnes);
                string exponent = ExponentGrouping(exponentGroup);

                if (exponentGroup == 0)
                    parts.Add(hundredsTensAndOnes);
                else
                    parts.Add(hundredsTensAndOnes + " " + exponent);
            }

            // Groups were gathered lowest first, so they are reversed to read highest first.
            parts.Reverse();

            return string.Join(" ", parts.ToArray());
        }

        /// <summary>
        /// Group 6 (Quintillion) is the highest any long reaches, as long.MaxValue is about 9.2
        /// quintillion.
        /// </summary>
        private static string ExponentGrouping(long exponentGroup)
        {
            switch (exponentGroup)
            {
                case 0: return string.Empty;
                case 1: return "Thousand";
                case 2: return "Million";
                case 3: return "Billion";
                case 4: return "Trillion";
                case 5: return "Quadrillion";
                case 6: return "Quintillion";
                default: return "Really?!?!?!";
            }
        }

        /// <summary>
        /// Takes a value from 1 to 999, e.g. 305 gives "Three Hundred Five".
        /// </summary>
        private static string HundredsTensAndOnesDigits(long number)
        {
            long tensAndOnes = number % 100;
            long hundreds = (number - tensAndOnes) / 100;
            string tensAndOnesValue = TensAndOnesDigits(number);

            if (hundreds == 0)
                return tensAndOnesValue;

            string hundredsValue = OnesDigit(hundreds) + " Hundred";

            if (tensAndOnes == 0)
                return hundredsValue;

            return hundredsValue + " " + tensAndOnesValue;
        }

        /// <summary>
        /// The teens not spelled out get "teen" added to the ones word, e.g. 14 gives "Fourteen",
        /// 19 gives "Nineteen".
        /// </summary>
        private static string TensAndOnesDigits(long number)
        {
            number = number % 100;
            long ones = number % 10;
            long tens = number - ones;

            // Values 1 to 9 only; zero groups are skipped by the caller.
            if (number < 10)
                return OnesDigit(ones);

            if (number < 20)
            {
                switch (number - 10)
                {
                    case 0: return "Ten";
                    case 1: return "Eleven";
                    case 2: return "Twelve";
                    case 3: return "Thirteen";
                    case 5: return "Fifteen";
                    case 8: return "Eighteen";
                    default: return OnesDigit(number) + "teen";
                }
            }
            else
            {
                string value = string.Empty;

                switch (tens)
                {
                    case 20: value = "Twenty"; break;
                    case 30: value = "Thirty"; break;
                    case 40: value = "Forty"; break;
                    case 50: value = "Fifty"; break;
                    case 60: value = "Sixty"; break;
                    case 70: value = "Seventy"; break;
                    case 80: value = "Eighty"; break;
                    // Only 90 to 99 reach this branch, since tens below 20 were handled above.
                    default: value = "Ninety"; break;
                }

                if (ones == 0) 
                    return value; 

                return value + "-" + OnesDigit(ones);
            }
        }

        /// <summary>
        /// Zero maps to an empty string so a bare group digit never reads "Zero".
        /// </summary>
        private static string OnesDigit(long number)
        {
            number = number % 10;

            switch (number)
            {
                case 0: return string.Empty;
                case 1: return "One";
                case 2: return "Two";
                case 3: return "Three";
                case 4: return "Four";
                case 5: return "Five";
                case 6: return "Six";
                case 7: return "Seven";
                case 8: return "Eight";
                default: return "Nine";
            }
        }
    }
}
