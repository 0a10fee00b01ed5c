/*
 * Text helpers for display: map names from codes, grouped number formatting, Roman numerals, small
 * number words, joining values and a plural suffix. Number formatting relies on the shared
 * NumberFormat, which InitializeNumberFormat must fill before FormatNumber gives comma-grouped
 * output. The other helpers keep no state.
 */
using UnityEngine;
using System;
using System.Globalization;

namespace TELVILIO
{
	public class UtilTextFormat
	{
        /// <summary>
        /// Null until InitializeNumberFormat runs; string.Format then falls back to the current
        /// culture.
        /// </summary>
        private static NumberFormatInfo NumberFormat;

		public UtilTextFormat ()
		{}

		public static string GetMapName(string mapCode)
		{
			// Unknown codes, including null, fall to default and give an empty string.
			switch(mapCode)
			{
			case "DeDust"				: return "Dust2";
			case "DeDustN"				: return "Dust 2 Night";
			case "DeathMatch"			: return "Death Match";
			case "DeathMatchS"			: return "DM Sundown";
			case "DeathMatchN"			: return "DM Night";
				
			default						: break;
			}
			
			return string.Empty;
		}

        public static void InitializeNumberFormat()
        {
            // Groups of 3 separated by "," with "." as the decimal point. Negative pattern 1 puts
            // a leading minus, so -1234567 formatted as "n0" gives "-1,234,567".
            NumberFormat           = new NumberFormatInfo();
            NumberFormat.NumberGroupSizes = new int[] { 3 };
            NumberFormat.NumberGroupSeparator = ",";
            NumberFormat.NumberDecimalDigits = 2;
            NumberFormat.NumberDecimalSeparator = ".";
            NumberFormat.NumberNegativePattern = 1;
        }

        public static string GetPlatformString()
        {
            // Always "Android", whatever platform the app runs on.
            return RuntimePlatform.Android.ToString();
        }

        public static string FormatNumber(long value)
        {
            // "n0" overrides NumberDecimalDigits, so no decimals appear: 1234567 gives
            // "1,234,567".
            return FormatNumberInternal(value, "n0");
        }

        public static string FormatNumber(int value)
        {
            return FormatNumberInternal(value, "n0");
        }

        /// <summary>
        /// Builds the specifier from a digit count, so 2 gives "n2" and 1234.5 becomes "1,234.50".
        /// </summary>
        private static string FormatNumberInternal(object value, int decimalDigits)
        {
            return FormatNumberInternal(value, "n" + decimalDigits);
        }

        private static string FormatNumberInternal(object value, string format)
        {            
            return string.Format(NumberFormat, "{0:" + format + "}", value);
        }

        public static string GetRomanNumber(int number)
        {
            // Greedy recursion: each call emits the largest numeral that fits and recurses on the
            // rest. For example, 1994 gives M, CM, XC and IV, which make "MCMXCIV". Zero returns
            // an empty string, while negatives and values above 3999 throw.
            if ((number < 0) || (number > 3999)) throw new ArgumentOutOfRangeException("insert value betwheen 1 and 3999");
            if (number < 1) return string.Empty;            
            if (number >= 1000) return "M" + GetRomanNumber(number - 1000);
            if (number >= 900) return "CM" + GetRomanNumber(number - 900); 
            if (number >= 500) return "D" + GetRomanNumber(number - 500);
            if (number >= 400) return "CD" + GetRomanNumber(number - 400);
            if (number >= 100) return "C" + GetRomanNumber(number - 100);            
            if (number >= 90) return "XC" + GetRomanNumber(number - 90);
            if (number >= 50) return "L" + GetRomanNumber(number - 50);
            if (number >= 40) return "XL" + GetRomanNumber(number - 40);
            if (number >= 10) return "X" + GetRomanNumber(number - 10);
            if (number >= 9) return "IX" + GetRomanNumber(number - 9);
            if (number >= 5) return "V" + GetRomanNumber(number - 5);
            if (number >= 4) return "IV" + GetRomanNumber(number - 4);
            if (number >= 1) return "I" + GetRomanNumber(number - 1);
            throw new ArgumentOutOfRangeException("something bad happened");
        }

        public static string GetNumberString(int number)
        {
            // Only 1 to 5 have words; any other value gives an empty string.
            switch (number)
            {
                case 1:
                    return "One";

                case 2:
                    return "Two";

                case 3:
                    return "Three";

                case 4:
                    return "Four";

                case 5:
                    return "Five";

                default:
                    break;
            }

            return string.Empty;
        }

        public static string Join(string separator, params object[] value)
        {
            string[] _str = new string[value.Length];
            for (int i = 0; i < value.Length; i++)
            {
                // ToString is called on each element, so a null element throws
                // NullReferenceException.
                _str[i] = value[i].ToString();
            }
            return String.Join(separator, _str);
        }

        public static string CheckPlural(int count)
        {
            // Only counts above 1 get "s"; 0, 1 and negative counts get none.
            return count > 1 ? "s" : string.Empty;
        }
	}
}
