/*
 * Holds a number as a double mantissa times a power of ten, and set renormalises after every
 * construction and every arithmetic step. Add and Subtract align both numbers to the larger power
 * and change this object. Multiply, Divide, Pow and the operators build a new object from the
 * combined mantissas and powers. Pow and fromLog10 work through base-10 logarithms so results can
 * exceed a double's range. Create(string) parses both the exact "e" form from GetString(true) and
 * unit suffixes, which powToUnit and unitToPow map in both directions.
 */
using System;
using System.Globalization;

namespace ralderix
{
    /// <summary>
    /// The idle game's big number: readableValue x 10^pow, where pow is a multiple of 3 (0 for anything
    /// under 1000) and readableValue lies in [1, 1000) - the figure shown before the letter suffix
    /// (K, M, B, T, then aa, ab ... zz). Add and Subtract change the number in place; Multiply, Divide, Pow
    /// and the operators give a new one.
    /// </summary>
    public class BigNumberAlpha
    {
        /// <summary>
        /// "aa" stands for 10^15, the step after "T" at 10^12; each later two-letter unit adds 3 to
        /// the power.
        /// </summary>
        private const int FIRST_LETTER_POW = 15;
        /// <summary>
        /// The index times 3 is the power: "K" at index 1 is 10^3, and "T" at index 4 is 10^12.
        /// </summary>
        private static readonly string[] NAMED_UNITS = { "", "K", "M", "B", "T" };

        private double mValue;
        private int mPow;

        public BigNumberAlpha() : this(0d, 0)
        {
        }

        public BigNumberAlpha(double pValue) : this(pValue, 0)
        {
        }

        public BigNumberAlpha(BigNumberAlpha pOther) : this(pOther.mValue, pOther.mPow)
        {
        }

        /// <summary>pValue x 10^pPow.</summary>
        public BigNumberAlpha(double pValue, int pPow)
        {
            set(pValue, pPow);
        }

        /// <summary>pValue followed by a unit suffix ("K", "M", "aa" ...; empty for none).</summary>
        public BigNumberAlpha(double pValue, string pUnit) : this(pValue, unitToPow(pUnit))
        {
        }

        /// <summary>
        /// Builds a new object on each get, because Add and Subtract change a number in place and
        /// would otherwise alter a shared Zero.
        /// </summary>
        public static BigNumberAlpha Zero
        {
            get { return new BigNumberAlpha(); }
        }

        public static BigNumberAlpha One
        {
            get { return new BigNumberAlpha(1d); }
        }

        /// <summary>
        /// Narrowed to float, so it is only fit for display; the double mantissa stays exact
        /// inside.
        /// </summary>
        public float readableValue
        {
            get { return (float)mValue; }
        }

        public int pow
        {
            get { return mPow; }
        }

        public static BigNumberAlpha Create(double pValue)
        {
            return new BigNumberAlpha(pValue);
        }

        /// <summary>Reads what GetString(true) writes ("1.5e6"), a plain number, or a number with a unit suffix ("2.5K").</summary>
        public static BigNumberAlpha Create(string pValue)
        {
            if (string.IsNullOrEmpty(pValue))
            {
                return Zero;
            }
            string text = pValue.Trim();
            int pow = 0;
            // exponentAt > 0 keeps a leading 'e' from being read as an exponent. When the text
            // after the 'e' is not an integer, the unit branch runs instead; for "3ae", the empty
            // tail fails to parse and "ae" is read as a unit.
            int exponentAt = text.IndexOfAny(new[] { 'e', 'E' });
            if (exponentAt > 0 && int.TryParse(text.Substring(exponentAt + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out pow))
            {
                text = text.Substring(0, exponentAt);
            }
            else
            {
                pow = 0;
                int unitAt = text.Length;
                // Walks back over trailing letters: "2.5K" gives unit "K" (pow 3) and text "2.5".
                // An unknown unit gives pow 0, so the number is read without a multiplier.
                while (unitAt > 0 && char.IsLetter(text[unitAt - 1]))
                {
                    unitAt--;
                }
                pow = unitToPow(text.Substring(unitAt));
                text = text.Substring(0, unitAt);
            }
            double value;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return Zero;
            }
            return new BigNumberAlpha(value, pow);
        }

        /// <summary>pBase^pExponent, for results far beyond a double.</summary>
        public static BigNumberAlpha Pow(double pBase, int pExponent)
        {
            // Math.Log10 has no real value for zero or negative bases, so those use Math.Pow
            // directly and stay within a double's range.
            if (pBase <= 0)
            {
                return new BigNumberAlpha(Math.Pow(pBase, pExponent));
            }
            // Example: 2^100 gives log10 30.103, which fromLog10 splits into about 1.27 at pow 30,
            // shown as "af".
            return fromLog10(pExponent * Math.Log10(pBase), 1);
        }

        public BigNumberAlpha Pow(int pExponent)
        {
            if (mValue == 0)
            {
                // By this rule, zero to the power zero is One, and zero to any other power is
                // Zero.
                return pExponent == 0 ? One : Zero;
            }
            // Only an odd power keeps a negative sign. For (-2)^3, the sign is -1 and the log is 3
            // x 0.301 = 0.903, giving -8.
            int sign = mValue < 0 && pExponent % 2 != 0 ? -1 : 1;
            return fromLog10(pExponent * log10Abs(), sign);
        }

        public void Add(BigNumberAlpha pOther)
        {
            // Both mantissas are scaled down to the larger power before adding. For 1.5K + 250,
            // 1.5 x 1 + 250 x 10^-3 = 1.75, giving 1.75K.
            int pow = Math.Max(mPow, pOther.mPow);
            set(mValue * Math.Pow(10, mPow - pow) + pOther.mValue * Math.Pow(10, pOther.mPow - pow), pow);
        }

        public void Subtract(BigNumberAlpha pOther)
        {
            // Adds a negated copy, so pOther itself is not changed.
            Add(new BigNumberAlpha(-pOther.mValue, pOther.mPow));
        }

        public BigNumberAlpha Multiply(double pFactor)
        {
            return new BigNumberAlpha(mValue * pFactor, mPow);
        }

        public BigNumberAlpha Divide(BigNumberAlpha pDivisor)
        {
            // A zero divisor gives Zero rather than an infinite or NaN result.
            if (pDivisor.mValue == 0)
            {
                return Zero;
            }
            // Powers subtract and set renormalises. 3K / 1.5 gives 2K, and 5 / 2K gives 2.5 at pow
            // -3, which set folds into 0.0025 at pow 0.
            return new BigNumberAlpha(mValue / pDivisor.mValue, mPow - pDivisor.mPow);
        }

        /// <summary>The whole part, held within int's range.</summary>
        public int ToInt()
        {
            // For huge numbers this becomes infinity, which the first check still clamps to
            // int.MaxValue.
            double value = mValue * Math.Pow(10, mPow);
            if (value >= int.MaxValue)
            {
                return int.MaxValue;
            }
            if (value <= int.MinValue)
            {
                return int.MinValue;
            }
            return (int)value;
        }

        public int CompareTo(BigNumberAlpha pOther)
        {
            // Numbers of different sign are ordered by sign alone, so any negative number is below
            // zero and zero is below any positive number.
            int sign = Math.Sign(mValue);
            int otherSign = Math.Sign(pOther.mValue);
            if (sign != otherSign)
            {
                return sign.CompareTo(otherSign);
            }
            // This relies on normalisation: a mantissa at pow > 0 is at least 1, and one at pow 0
            // is below 1000, so a higher pow means a larger magnitude. For negatives the result is
            // flipped, so -2K compares below -500.
            int result = mPow != pOther.mPow ? mPow.CompareTo(pOther.mPow) : Math.Abs(mValue).CompareTo(Math.Abs(pOther.mValue));
            return sign < 0 ? -result : result;
        }

        public int CompareTo(double pOther)
        {
            return CompareTo(new BigNumberAlpha(pOther));
        }

        /// <summary>pExact: the full value as GetString(true) is read back by Create; otherwise the short display form.</summary>
        public string GetString(bool pExact)
        {
            if (!pExact)
            {
                return GetKKKString();
            }
            string value = mValue.ToString("R", CultureInfo.InvariantCulture);
            return mPow == 0 ? value : value + "e" + mPow.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The short display form: at most two decimals and the unit letter, "999", "1.5K", "12.35M", "3aa".</summary>
        public string GetKKKString()
        {
            // Rounds before the carry check, so 999.996K rounds to 1000 and shows as "1M" rather
            // than "1000K".
            double value = Math.Round(mValue, 2);
            int pow = mPow;
            // One step is enough, because rounding a mantissa below 1000 to two decimals reaches
            // at most exactly 1000.
            if (Math.Abs(value) >= 1000)
            {
                value /= 1000;
                pow += 3;
            }
            return value.ToString("0.##", CultureInfo.InvariantCulture) + powToUnit(pow);
        }

        public override string ToString()
        {
            return GetKKKString();
        }

        // from double (not only int) so that a number argument picks the double overloads over the BigNumberAlpha ones
        public static implicit operator BigNumberAlpha(double pValue)
        {
            return new BigNumberAlpha(pValue);
        }

        public static BigNumberAlpha operator +(BigNumberAlpha pA, BigNumberAlpha pB)
        {
            BigNumberAlpha result = new BigNumberAlpha(pA);
            result.Add(pB);
            return result;
        }

        public static BigNumberAlpha operator -(BigNumberAlpha pA, BigNumberAlpha pB)
        {
            BigNumberAlpha result = new BigNumberAlpha(pA);
            result.Subtract(pB);
            return result;
        }

        public static BigNumberAlpha operator *(BigNumberAlpha pA, BigNumberAlpha pB)
        {
            return new BigNumberAlpha(pA.mValue * pB.mValue, pA.mPow + pB.mPow);
        }

        public static BigNumberAlpha operator *(BigNumberAlpha pA, double pB)
        {
            return pA.Multiply(pB);
        }

        public static BigNumberAlpha operator /(BigNumberAlpha pA, BigNumberAlpha pB)
        {
            return pA.Divide(pB);
        }

        public static BigNumberAlpha operator /(BigNumberAlpha pA, double pB)
        {
            return pA.Divide(new BigNumberAlpha(pB));
        }

        public static bool operator <(BigNumberAlpha pA, BigNumberAlpha pB)
        {
            return pA.CompareTo(pB) < 0;
        }

        public static bool operator >(BigNumberAlpha pA, BigNumberAlpha pB)
        {
            return pA.CompareTo(pB) > 0;
        }

        public static bool operator <=(BigNumberAlpha pA, BigNumberAlpha pB)
        {
            return pA.CompareTo(pB) <= 0;
        }

        public static bool operator >=(BigNumberAlpha pA, BigNumberAlpha pB)
        {
            return pA.CompareTo(pB) >= 0;
        }

        public static bool operator <(BigNumberAlpha pA, double pB)
        {
            return pA.CompareTo(pB) < 0;
        }

        public static bool operator >(BigNumberAlpha pA, double pB)
        {
            return pA.CompareTo(pB) > 0;
        }

        // keeps the value normalised: pow a multiple of 3 and not below 0, |value| in [1, 1000) when pow > 0
        private void set(double pValue, int pPow)
        {
            // Zero, NaN and infinity all become 0 at pow 0, so no later step takes the logarithm
            // of zero.
            if (pValue == 0 || double.IsNaN(pValue) || double.IsInfinity(pValue))
            {
                mValue = 0;
                mPow = 0;
                return;
            }
            // The largest multiple of 3 not above the value's decimal exponent: 1500 has log10
            // 3.18, giving a shift of 3 and a mantissa of 1.5.
            int shift = (int)Math.Floor(Math.Log10(Math.Abs(pValue)) / 3) * 3;
            int pow = pPow + shift;
            // C#'s % keeps the sign, so adding 3 and taking % 3 again yields a remainder in 0..2.
            // A pow of -1 gives a rest of 2 and a pow of -3.
            int rest = ((pow % 3) + 3) % 3;
            pow -= rest;
            // Moves the remainder's power into the mantissa: 25 at pow 4 becomes 250 at pow 3.
            double value = pValue / Math.Pow(10, shift - rest);
            // Powers below zero are folded into the mantissa at pow 0: 0.5 gives a shift of -3 and
            // 500 at pow -3, which becomes 0.5 at pow 0.
            if (pow < 0)
            {
                value *= Math.Pow(10, pow);
                pow = 0;
            }
            // These loops correct any case where the log-based shift leaves the mantissa outside
            // [1, 1000).
            while (Math.Abs(value) >= 1000)
            {
                value /= 1000;
                pow += 3;
            }
            // Requires pow > 0, so a mantissa below 1 can stay at pow 0.
            while (pow > 0 && Math.Abs(value) < 1)
            {
                value *= 1000;
                pow -= 3;
            }
            mValue = value;
            mPow = pow;
        }

        private double log10Abs()
        {
            return Math.Log10(Math.Abs(mValue)) + mPow;
        }

        private static BigNumberAlpha fromLog10(double pLog10, int pSign)
        {
            // Splits a logarithm into a multiple of 3 and a remainder: 30.103 gives pow 30 and a
            // mantissa of 10^0.103, about 1.27. A negative log gives a negative pow, which set
            // folds into pow 0.
            int pow = (int)Math.Floor(pLog10 / 3) * 3;
            return new BigNumberAlpha(pSign * Math.Pow(10, pLog10 - pow), pow);
        }

        private static string powToUnit(int pPow)
        {
            // Powers 0 to 12 use the named units: pow 9 is index 3, which is "B".
            int index = pPow / 3;
            if (index < NAMED_UNITS.Length)
            {
                return NAMED_UNITS[index];
            }
            // Counts from "aa" at pow 15. Pow 18 gives 1, which is "ab", and pow 93 gives 26,
            // which is "ba".
            int letters = (pPow - FIRST_LETTER_POW) / 3;
            // Past "zz" at pow 2040, the unit becomes "e" plus the power, such as "e2043".
            if (letters >= 26 * 26)
            {
                return "e" + pPow;
            }
            return new string(new[] { (char)('a' + letters / 26), (char)('a' + letters % 26) });
        }

        private static int unitToPow(string pUnit)
        {
            if (string.IsNullOrEmpty(pUnit))
            {
                return 0;
            }
            // Named units match regardless of case, so "k" reads as 3.
            for (int i = 0; i < NAMED_UNITS.Length; i++)
            {
                if (string.Equals(NAMED_UNITS[i], pUnit, StringComparison.OrdinalIgnoreCase))
                {
                    return i * 3;
                }
            }
            string unit = pUnit.ToLowerInvariant();
            if (unit.Length == 2 && unit[0] >= 'a' && unit[0] <= 'z' && unit[1] >= 'a' && unit[1] <= 'z')
            {
                // This inverts powToUnit: "ab" gives 15 + 1 x 3 = 18.
                return FIRST_LETTER_POW + ((unit[0] - 'a') * 26 + (unit[1] - 'a')) * 3;
            }
            return 0;
        }
    }
}
