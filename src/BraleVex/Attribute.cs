using System;

namespace BraleVex
{
    /// <summary>
    /// One attribute of a hero, skill, gear, pet or artifact: a base value that grows by increase per level
    /// (up to max when max is set), active from level unlock. Names and texts come from Data/Attributes.
    /// </summary>
    public class Attribute
    {
        public int id;
        public float value;
        public int unlock;
        public float increase;
        public float max;

        public Attribute(int pId, float pValue, int pUnlock = 0, float pIncrease = 0, float pMax = 0)
        {
            id = pId;
            value = pValue;
            unlock = pUnlock;
            increase = pIncrease;
            max = pMax;
        }

        /// <summary>
        /// Level 1 and below give the base value; each further level adds increase. Example: value
        /// 10, increase 2, level 4 gives 16.
        /// </summary>
        public float GetValue(int pLevel)
        {
            float result = value + Math.Max(pLevel - 1, 0) * increase;
            // A max of 0 means no cap. With a negative increase, max works as a floor instead of a
            // ceiling.
            if (max != 0)
            {
                result = increase >= 0 ? Math.Min(result, max) : Math.Max(result, max);
            }
            return result;
        }

        public string GetName()
        {
            AttributeDefinition definition = AttributesCollection.instance.Get(id);
            // Falls back to the numeric id when Data/Attributes has no entry for it.
            return definition != null ? definition.name : id.ToString();
        }

        // The attribute's short text ("+{0}% Attack") with its value at pLevel, the value coloured when pColored.
        public string GetLocalizedBonusDesc(int pLevel, bool pColored = false)
        {
            AttributeDefinition definition = AttributesCollection.instance.Get(id);
            string valueText = GetValue(pLevel).ToString("0.##");
            if (pColored)
            {
                valueText = "<color=#009438FF>" + valueText + "</color>";
            }
            // The value fills {0} in shortDesc; without a definition or text the result is "Name
            // +value".
            return definition != null && !string.IsNullOrEmpty(definition.shortDesc)
                ? string.Format(definition.shortDesc, valueText)
                : GetName() + " +" + valueText;
        }
    }

    [Serializable]
    public class AttributeParse
    {
        public int id;
        public float value;
        public float[] values;
        public int unlock;
        public float increase;
        public float max;
    }
}
