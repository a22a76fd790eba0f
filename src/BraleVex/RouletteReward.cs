/*
 * A reward with an added ratio field; both constructors pass through to RewardInfo with its
 * default bonus of 0 and store pRatio as given.
 */
namespace BraleVex
{
    public class RouletteReward : RewardInfo
    {
        public float ratio;

        public RouletteReward(int pType, int pId, ralderix.BigNumberAlpha pAmount, float pRatio) : base(pType, pId, pAmount)
        {
            ratio = pRatio;
        }

        public RouletteReward(int pType, int pId, int pAmount, int pRarity, float pRatio) : base(pType, pId, pAmount, pRarity)
        {
            ratio = pRatio;
        }
    }
}
