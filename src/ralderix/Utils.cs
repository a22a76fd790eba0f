/*
 * Independent formatting helpers: culture-invariant string formatting, short K/M/B/T numbers,
 * joining non-empty strings, and parsing hex text into a Unity Color.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace ralderix
{
    public static class Utils
    {
        private static readonly string[] UNITS = { "", "K", "M", "B", "T" };

        public static string formatString(string pFormat, params object[] pArgs)
        {
            // The invariant culture keeps '.' as the decimal separator whatever the device's
            // locale.
            return string.Format(CultureInfo.InvariantCulture, pFormat, pArgs);
        }

        /// <summary>A number in short form with at most pDigits decimals: 12.5, 1.25K, 3.4M.</summary>
        public static string formatUnit(this float pValue, int pDigits = 2)
        {
            double value = pValue;
            int unit = 0;
            // Stops at "T", so 5e15 shows as "5000T"; there are no letter units here as in
            // BigNumberAlpha.
            while (System.Math.Abs(value) >= 1000 && unit < UNITS.Length - 1)
            {
                value /= 1000;
                unit++;
            }
            value = System.Math.Round(value, pDigits);
            // Rounding can carry a value up to 1000: 999999 becomes 999.999K, rounds to 1000, and
            // shows as "1M".
            if (System.Math.Abs(value) >= 1000 && unit < UNITS.Length - 1)
            {
                value /= 1000;
                unit++;
            }
            return value.ToString("0." + new string('#', System.Math.Max(pDigits, 0)), CultureInfo.InvariantCulture) + UNITS[unit];
        }

        /// <summary>Joins the non-empty parts with pSeparator.</summary>
        public static string JoinString(string pSeparator, params string[] pParts)
        {
            List<string> parts = new List<string>();
            foreach (string part in pParts)
            {
                if (!string.IsNullOrEmpty(part))
                {
                    parts.Add(part);
                }
            }
            // Null and empty parts are skipped, so no doubled separators appear; if every part is
            // empty, the result is "".
            return string.Join(pSeparator, parts);
        }

        /// <summary>"rrggbb" or "rrggbbaa", with or without a leading '#'.</summary>
        public static Color hexToColor(string pHex)
        {
            string hex = pHex.TrimStart('#');
            float r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f;
            float g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f;
            float b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f;
            // Needs at least six hex digits. Alpha is 1 when only six are given, so "#ff8000"
            // gives (1, 128/255, 0, 1).
            float a = hex.Length >= 8 ? int.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) / 255f : 1f;
            return new Color(r, g, b, a);
        }
    }
}
