using System.Globalization;
using UnityEngine;

namespace ralderix
{
    // The single-value leaves of the saved data tree. Each starts at its default, load() takes the saved value
    // if there is one, save() writes the value, resetData() puts the default back.

    public class IntegerData : FunData
    {
        private readonly int mDefault;
        private int mValue;

        public IntegerData(int pId, int pDefault = 0) : base(pId)
        {
            mDefault = pDefault;
            mValue = pDefault;
        }

        public static IntegerData create(int pId, int pDefault = 0)
        {
            return new IntegerData(pId, pDefault);
        }

        public int getValue()
        {
            return mValue;
        }

        public void setValue(int pValue)
        {
            mValue = pValue;
        }

        public void addValue(int pValue)
        {
            mValue += pValue;
        }

        public override void load()
        {
            mValue = PlayerPrefs.GetInt(getKey(), mValue);
        }

        public override void save()
        {
            if (isSaveEnabled())
            {
                PlayerPrefs.SetInt(getKey(), mValue);
            }
        }

        public override void resetData()
        {
            mValue = mDefault;
        }
    }

    public class BoolData : FunData
    {
        private readonly bool mDefault;
        private bool mValue;

        public BoolData(int pId, bool pDefault = false) : base(pId)
        {
            mDefault = pDefault;
            mValue = pDefault;
        }

        public bool getValue()
        {
            return mValue;
        }

        public void setValue(bool pValue)
        {
            mValue = pValue;
        }

        public override void load()
        {
            mValue = PlayerPrefs.GetInt(getKey(), mValue ? 1 : 0) != 0;
        }

        public override void save()
        {
            if (isSaveEnabled())
            {
                PlayerPrefs.SetInt(getKey(), mValue ? 1 : 0);
            }
        }

        public override void resetData()
        {
            mValue = mDefault;
        }
    }

    public class FloatData : FunData
    {
        private readonly float mDefault;
        private float mValue;

        public FloatData(int pId, float pDefault = 0f) : base(pId)
        {
            mDefault = pDefault;
            mValue = pDefault;
        }

        public static FloatData create(int pId, float pDefault = 0f)
        {
            return new FloatData(pId, pDefault);
        }

        public float getValue()
        {
            return mValue;
        }

        public void setValue(float pValue)
        {
            mValue = pValue;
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
                PlayerPrefs.SetString(getKey(), mValue.ToString("R", CultureInfo.InvariantCulture));
            }
        }

        public override void resetData()
        {
            mValue = mDefault;
        }
    }

    public class LongData : FunData
    {
        private long mValue;

        public LongData(int pId) : base(pId)
        {
        }

        public long getValue()
        {
            return mValue;
        }

        public void setValue(long pValue)
        {
            mValue = pValue;
        }

        public override void load()
        {
            long value;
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

        public override void resetData()
        {
            mValue = 0;
        }
    }

    public class StringData : FunData
    {
        private readonly string mDefault;
        private string mValue;

        public StringData(int pId, string pDefault = "") : base(pId)
        {
            mDefault = pDefault;
            mValue = pDefault;
        }

        public string getValue()
        {
            return mValue;
        }

        public void setValue(string pValue)
        {
            mValue = pValue;
        }

        public override void load()
        {
            mValue = PlayerPrefs.GetString(getKey(), mValue);
        }

        public override void save()
        {
            if (isSaveEnabled())
            {
                PlayerPrefs.SetString(getKey(), mValue ?? "");
            }
        }

        public override void resetData()
        {
            mValue = mDefault;
        }
    }

    public class BigNumberData : FunData
    {
        private BigNumberAlpha mValue = BigNumberAlpha.Zero;

        public BigNumberData(int pId) : base(pId)
        {
        }

        public BigNumberAlpha GetValue()
        {
            return new BigNumberAlpha(mValue);
        }

        public void AddValue(BigNumberAlpha pValue)
        {
            mValue.Add(pValue);
        }

        public override void load()
        {
            string saved = PlayerPrefs.GetString(getKey(), null);
            if (!string.IsNullOrEmpty(saved))
            {
                mValue = BigNumberAlpha.Create(saved);
            }
        }

        public override void save()
        {
            if (isSaveEnabled())
            {
                PlayerPrefs.SetString(getKey(), mValue.GetString(true));
            }
        }

        public override void resetData()
        {
            mValue = BigNumberAlpha.Zero;
        }
    }
}
