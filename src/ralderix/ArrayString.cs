/*
 * Keeps a list in memory and stores it in PlayerPrefs under the node's key. Subclasses supply the
 * parse and format for one element. The int and float versions use the invariant culture, so a
 * save reads back the same in any locale. load replaces the list only when a saved key exists, and
 * save writes only while saving is enabled up the tree.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace ralderix
{
    // The list leaves of the saved data tree, saved as one comma-separated string. They start empty; a
    // position past the end reads as the default value, and setting it fills the gap with the default.

    public abstract class ArrayString<T> : FunData
    {
        /// <summary>
        /// Returned for reads out of range and used to pad the list on writes past the end.
        /// </summary>
        private readonly T mDefault;
        protected readonly List<T> mValues = new List<T>();

        protected ArrayString(int pId, T pDefault) : base(pId)
        {
            mDefault = pDefault;
        }

        protected abstract bool tryParse(string pText, out T pValue);

        protected abstract string format(T pValue);

        public T getValueAt(int pIndex)
        {
            // With [4, 7] and a default of 0, index 1 gives 7, while index 5 and index -1 both
            // give 0.
            return pIndex >= 0 && pIndex < mValues.Count ? mValues[pIndex] : mDefault;
        }

        public void setValueAt(int pIndex, T pValue)
        {
            // A negative index is ignored without error.
            if (pIndex < 0)
            {
                return;
            }
            // With [4, 7] and a default of 0, setValueAt(4, 9) gives [4, 7, 0, 0, 9].
            while (mValues.Count <= pIndex)
            {
                mValues.Add(mDefault);
            }
            mValues[pIndex] = pValue;
        }

        public void addValue(T pValue)
        {
            mValues.Add(pValue);
        }

        public List<T> listValues()
        {
            // Returns a copy; changing it does not touch the stored values.
            return new List<T>(mValues);
        }

        public void clearValue()
        {
            mValues.Clear();
        }

        public override void load()
        {
            // With no saved key the list is left as it is. A saved empty list is "", which splits
            // into one empty part that fails to parse, so it loads as empty.
            string saved = PlayerPrefs.GetString(getKey(), null);
            if (saved == null)
            {
                return;
            }
            mValues.Clear();
            foreach (string part in saved.Split(','))
            {
                T value;
                // Parts that fail to parse are dropped, not replaced by the default, so later
                // elements shift down: "1,x,3" loads as [1, 3].
                if (tryParse(part, out value))
                {
                    mValues.Add(value);
                }
            }
        }

        public override void save()
        {
            if (isSaveEnabled())
            {
                // For example, [1, -2, 30] is stored as "1,-2,30".
                PlayerPrefs.SetString(getKey(), string.Join(",", mValues.ConvertAll(format)));
            }
        }

        public override void resetData()
        {
            // Clears memory only; the stored string stays until the next save.
            mValues.Clear();
        }
    }

    public class IntArrayString : ArrayString<int>
    {
        public IntArrayString(int pId, int pDefault) : base(pId, pDefault)
        {
        }

        public static IntArrayString create(int pId, int pDefault)
        {
            return new IntArrayString(pId, pDefault);
        }

        public int getTotalValues()
        {
            return mValues.Count;
        }

        public int getIndexOf(int pValue)
        {
            // -1 when the value is absent; otherwise the first matching position.
            return mValues.IndexOf(pValue);
        }

        public bool containValue(int pValue)
        {
            return mValues.Contains(pValue);
        }

        protected override bool tryParse(string pText, out int pValue)
        {
            // NumberStyles.Integer allows surrounding whitespace and a leading sign.
            return int.TryParse(pText, NumberStyles.Integer, CultureInfo.InvariantCulture, out pValue);
        }

        protected override string format(int pValue)
        {
            return pValue.ToString(CultureInfo.InvariantCulture);
        }
    }

    public class FloatArrayString : ArrayString<float>
    {
        public FloatArrayString(int pId, float pDefault) : base(pId, pDefault)
        {
        }

        public static FloatArrayString create(int pId, float pDefault)
        {
            return new FloatArrayString(pId, pDefault);
        }

        protected override bool tryParse(string pText, out float pValue)
        {
            return float.TryParse(pText, NumberStyles.Float, CultureInfo.InvariantCulture, out pValue);
        }

        protected override string format(float pValue)
        {
            // The "R" round-trip format makes a saved float parse back to the same value.
            return pValue.ToString("R", CultureInfo.InvariantCulture);
        }
    }
}
