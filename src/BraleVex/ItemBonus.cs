/*
 * Builds a bonus that carries a per-star gain: create initialises the base bonus, marks it as
 * added to base when the type is "B" or "X", and stores pGainPerStar.
 */
namespace BraleVex
{
    public class ItemBonus : BonusData
    {
        private float mGainPerStar;

        public float getGainPerStar()
        {
            return mGainPerStar;
        }

        public static ItemBonus create(int pId, int pStart, float pStep, int pValuePerStep, int pMaximum, string pType, int pTextID, float pGainPerStar)
        {
            ItemBonus bd = new ItemBonus();
            bd.init(pId, pStart, pStep, pValuePerStep, pMaximum, pTextID);
            bd.setAddToBase(pType == "B" || pType == "X");
            bd.mGainPerStar = pGainPerStar;

            return bd;
        }
    }
}
