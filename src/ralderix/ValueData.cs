/*
 * Each leaf reads and writes PlayerPrefs under the key from FunData.getKey and skips writing while
 * isSaveEnabled is false. setValue and addValue change only memory, so a change persists only when
 * save is called. FloatData, LongData and BigNumberData store invariant-culture strings. FloatData
 * and LongData keep their current value when the text is missing or unreadable.
 */
using System.Globalization;
using UnityEngine;

namespace ralderix
{
    // The single-value leaves of the saved data tree. Each starts at its default, load() takes the saved value
    // if there is one, save() writes the value, resetData() puts the default back.

    public abstract class ValueData<T> : FunData
    {
        /// <summary>
        /// Kept so resetData can restore the starting value.
        /// </summary>
        private readonly T mDefault;
        /// <summary>
        /// Protected so the subclasses' load and addValue methods write it directly.
        /// </summary>
        protected T mValue;

        protected ValueData(int pId, T pDefault) : base(pId)
        {
            mDefault = pDefault;
            mValue = pDefault;
        }

        public T getValue()
        {
            return mValue;
        }

        public void setValue(T pValue)
        {
            mValue = pValue;
        }

        public override void resetData()
        {
            mValue = mDefault;
        }
    }

    public class IntegerData : ValueData<int>
    {
        public IntegerData(int pId, int pDefault = 0) : base(pId, pDefault)
        {
        }

        public static IntegerData create(int pId, int pDefault = 0)
        {
            return new IntegerData(pId, pDefault);
        }

        public void addValue(int pValue)
        {
            mValue += pValue;
        }

        public override void load()
        {
            // Uses the current value as the fallback, so a missing key leaves the default, or
            // whatever was set before load.
            mValue = PlayerPrefs.GetInt(getKey(), mValue);
        }

        public override void save()
        {
            if (isSaveEnabled())
            {
                PlayerPrefs.SetInt(getKey(), mValue);
            }
        }
    }

    public class BoolData : ValueData<bool>
    {
        public BoolData(int pId, bool pDefault = false) : base(pId, pDefault)
        {
        }

        public override void load()
        {
            // Any non-zero stored int loads as true.
            mValue = PlayerPrefs.GetInt(getKey(), mValue ? 1 : 0) != 0;
        }

        public override void save()
        {
            if (isSaveEnabled())
            {
                PlayerPrefs.SetInt(getKey(), mValue ? 1 : 0);
            }
        }
    }

    public class FloatData : ValueData<float>
    {
        public FloatData(int pId, float pDefault = 0f) : base(pId, pDefault)
        {
        }

        public static FloatData create(int pId, float pDefault = 0f)
        {
            return new FloatData(pId, pDefault);
        }

        public void addValue(float pValue)
        {
            mValue += pValue;
        }

        public override void load()
        {
            float value;
            string saved = PlayerPrefs.GetString(getKey(), null);
            if (!string.IsNullOrEmpty(saved) && float.TryParse(saved, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                mValue = value;
            }
        }

        public override void save()
        {
            if (isSaveEnabled())
            {
                // The "R" format writes a float that parses back to the same value in load.
                PlayerPrefs.SetString(getKey(), mValue.ToString("R", CultureInfo.InvariantCulture));
            }
        }
    }

    public class LongData : ValueData<long>
    {
        public LongData(int pId) : base(pId, 0)
        {
        }

        public override void load()
        {
            long value;
            // Empty or non-integer text keeps the current value.
            string saved = PlayerPrefs.GetString(getKey(), null);
            if (!string.IsNullOrEmpty(saved) && long.TryParse(saved, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                mValue = value;
            }
        }

        public override void save()
        {
            if (isSaveEnabled())
            {
                PlayerPrefs.SetString(getKey(), mValue.ToString(CultureInfo.InvariantCulture));
            }
        }
    }

    public class StringData : ValueData<string>
    {
        public StringData(int pId, string pDefault = "") : base(pId, pDefault)
        {
        }

        public override void load()
        {
            mValue = PlayerPrefs.GetString(getKey(), mValue);
        }

        public override void save()
        {
            if (isSaveEnabled())
            {
                // A null value is written as "", so it loads back as "" rather than null.
                PlayerPrefs.SetString(getKey(), mValue ?? "");
            }
        }
    }

    public class BigNumberData : FunData
    {
        private BigNumberAlpha mValue = BigNumberAlpha.Zero;

        public BigNumberData(int pId) : base(pId)
        {
        }

        /// <summary>
        /// Returns a copy, because BigNumberAlpha.Add changes a number in place; a caller's
        /// arithmetic cannot alter the stored value.
        /// </summary>
        public BigNumberAlpha GetValue()
        {
            return new BigNumberAlpha(mValue);
        }

        public void AddValue(BigNumberAlpha pValue)
        {
            // Changes the stored number in place; pValue itself is not changed.
            mValue.Add(pValue);
        }

        public override void load()
        {
            string saved = PlayerPrefs.GetString(getKey(), null);
            if (!string.IsNullOrEmpty(saved))
            {
                // Reads the exact "1.5e6" form that save writes. Text that Create cannot parse
                // becomes Zero, while a missing key keeps the current value.
                mValue = BigNumberAlpha.Create(saved);
            }
        }

        public override void save()
        {
            if (isSaveEnabled())
            {
                // Saves the exact form rather than the rounded display form, so load gets the full
                // value back.
                PlayerPrefs.SetString(getKey(), mValue.GetString(true));
            }
        }

        public override void resetData()
        {
            mValue = BigNumberAlpha.Zero;
        }
    }
}
