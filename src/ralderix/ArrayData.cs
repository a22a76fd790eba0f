using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace ralderix
{
    // The list leaves of the saved data tree, saved as one comma-separated string. They start empty; a
    // position past the end reads as the default value, and setting it fills the gap with the default.

    public class IntArrayString : FunData
    {
        private readonly int mDefault;
        private readonly List<int> mValues = new List<int>();

        public IntArrayString(int pId, int pDefault) : base(pId)
        {
            mDefault = pDefault;
        }

        public static IntArrayString create(int pId, int pDefault)
        {
            return new IntArrayString(pId, pDefault);
        }

        public int getTotalValues()
        {
            return mValues.Count;
        }

        public int getValueAt(int pIndex)
        {
            return pIndex >= 0 && pIndex < mValues.Count ? mValues[pIndex] : mDefault;
        }

        public void setValueAt(int pIndex, int pValue)
        {
            if (pIndex < 0)
            {
                return;
            }
            while (mValues.Count <= pIndex)
            {
                mValues.Add(mDefault);
            }
            mValues[pIndex] = pValue;
        }

        public void addValue(int pValue)
        {
            mValues.Add(pValue);
        }

        public int getIndexOf(int pValue)
        {
            return mValues.IndexOf(pValue);
        }

        public bool containValue(int pValue)
        {
            return mValues.Contains(pValue);
        }

        public List<int> listValues()
        {
            return new List<int>(mValues);
        }

        public void clearValue()
        {
            mValues.Clear();
        }

        public override void load()
        {
            string saved = PlayerPrefs.GetString(getKey(), null);
            if (saved == null)
            {
                return;
            }
            mValues.Clear();
            foreach (string part in saved.Split(','))
            {
                int value;
                if (int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    mValues.Add(value);
                }
            }
        }

        public override void save()
        {
            if (isSaveEnabled())
            {
                PlayerPrefs.SetString(getKey(), string.Join(",", mValues.ConvertAll(v => v.ToString(CultureInfo.InvariantCulture))));
            }
        }

        public override void resetData()
        {
            mValues.Clear();
        }
    }

    public class FloatArrayString : FunData
    {
        private readonly float mDefault;
        private readonly List<float> mValues = new List<float>();

        public FloatArrayString(int pId, float pDefault) : base(pId)
        {
            mDefault = pDefault;
        }

        public static FloatArrayString create(int pId, float pDefault)
        {
            return new FloatArrayString(pId, pDefault);
        }

        public float getValueAt(int pIndex)
        {
            return pIndex >= 0 && pIndex < mValues.Count ? mValues[pIndex] : mDefault;
        }

        public void setValueAt(int pIndex, float pValue)
        {
            if (pIndex < 0)
            {
                return;
            }
            while (mValues.Count <= pIndex)
            {
                mValues.Add(mDefault);
            }
            mValues[pIndex] = pValue;
        }

        public void addValue(float pValue)
        {
            mValues.Add(pValue);
        }

        public List<float> listValues()
        {
            return new List<float>(mValues);
        }

        public void clearValue()
        {
            mValues.Clear();
        }

        public override void load()
        {
            string saved = PlayerPrefs.GetString(getKey(), null);
            if (saved == null)
            {
                return;
            }
            mValues.Clear();
            foreach (string part in saved.Split(','))
            {
                float value;
                if (float.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    mValues.Add(value);
                }
            }
        }

        public override void save()
        {
            if (isSaveEnabled())
            {
                PlayerPrefs.SetString(getKey(), string.Join(",", mValues.ConvertAll(v => v.ToString("R", CultureInfo.InvariantCulture))));
            }
        }

        public override void resetData()
        {
            mValues.Clear();
        }
    }
}
