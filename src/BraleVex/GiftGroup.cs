/*
 * Defines gift rewards and draws them at random by weight. The GiftGroup constructor fills three
 * tables, each a pair of lists with a gift and its weight at the same index, through Add. Each
 * public Randomize method hands one pair to Randomize. That method zeroes the weight of ad gifts
 * unless ads are allowed, then lets LogicGeneral.CalcRandomWithChances pick an index. GiftData
 * wraps a GiftDefinition as baseData.
 */
using System.Collections.Generic;

namespace BraleVex
{
    /// <summary>A gift: a reward row; hasAd gifts are given for watching an ad.</summary>
    public class GiftDefinition : RewardDefinition
    {
        /// <summary>
        /// When set, Randomize gives the gift weight 0 unless the caller allows ads.
        /// </summary>
        public bool hasAd;

        public GiftDefinition(int pRewardType, int pRewardId, int pRewardAmount, int pRewardRarity, bool pHasAd = false)
        {
            rewardType = pRewardType;
            rewardId = pRewardId;
            rewardAmount = pRewardAmount;
            rewardRarity = pRewardRarity;
            hasAd = pHasAd;
        }
    }

    public class GiftData
    {
        public GiftDefinition baseData;

        public GiftData(GiftDefinition pBaseData)
        {
            baseData = pBaseData;
        }
    }

    /// <summary>
    /// The gifts found at home (a building's hidden gift), brought by the courier and dropped by bosses, each
    /// table drawn by weight. A gold amount counts waves' worth of gold; an id of -1 is drawn when collected.
    /// </summary>
    public class GiftGroup
    {
        /// <summary>
        /// Stands for an unspecified id or rarity in the tables below.
        /// </summary>
        private const int ANY = -1;

        /// <summary>
        /// Each gift list is paired with the weight list below it; the two are indexed together, so
        /// they must always stay the same length.
        /// </summary>
        private readonly List<GiftData> mBuildingGifts = new List<GiftData>();
        private readonly List<float> mBuildingRatios = new List<float>();
        private readonly List<GiftData> mCourierGifts = new List<GiftData>();
        private readonly List<float> mCourierRatios = new List<float>();
        private readonly List<GiftData> mBountyGifts = new List<GiftData>();
        private readonly List<float> mBountyRatios = new List<float>();

        public GiftGroup()
        {
            int currency = Constant.REWARD_TYPE_CURRENCY;
            Add(mBuildingGifts, mBuildingRatios, 10, new GiftDefinition(currency, IDs.CURRENCY_GEM, 5, ANY));
            Add(mBuildingGifts, mBuildingRatios, 30, new GiftDefinition(currency, IDs.CURRENCY_CRYSTAL, 50, ANY));
            Add(mBuildingGifts, mBuildingRatios, 30, new GiftDefinition(currency, IDs.CURRENCY_FOOD, 20, ANY));
            Add(mBuildingGifts, mBuildingRatios, 30, new GiftDefinition(currency, IDs.CURRENCY_BRICK, 20, ANY));

            Add(mCourierGifts, mCourierRatios, 40, new GiftDefinition(currency, IDs.CURRENCY_GOLD, 5, ANY));
            Add(mCourierGifts, mCourierRatios, 20, new GiftDefinition(currency, IDs.CURRENCY_GEM, 5, ANY));
            Add(mCourierGifts, mCourierRatios, 20, new GiftDefinition(Constant.REWARD_TYPE_HERO, ANY, 2, ANY));
            Add(mCourierGifts, mCourierRatios, 10, new GiftDefinition(Constant.REWARD_TYPE_CHEST, IDs.CHEST_0, 1, ANY));
            // The last two courier gifts have hasAd set. Without an ad the weights drawn are 40,
            // 20, 20, 10, 0, 0, summing to 90 instead of 130.
            Add(mCourierGifts, mCourierRatios, 30, new GiftDefinition(currency, IDs.CURRENCY_GOLD, 20, ANY, true));
            Add(mCourierGifts, mCourierRatios, 10, new GiftDefinition(currency, IDs.CURRENCY_GEM, 20, ANY, true));

            Add(mBountyGifts, mBountyRatios, 40, new GiftDefinition(Constant.REWARD_TYPE_HERO, ANY, 3, ANY));
            Add(mBountyGifts, mBountyRatios, 30, new GiftDefinition(Constant.REWARD_TYPE_EQUIPMENT, ANY, 1, IDs.RARITY_UNCOMMON));
            Add(mBountyGifts, mBountyRatios, 20, new GiftDefinition(Constant.REWARD_TYPE_CHEST, IDs.CHEST_0, 1, ANY));
            Add(mBountyGifts, mBountyRatios, 10, new GiftDefinition(Constant.REWARD_TYPE_PET, ANY, 1, ANY));
        }

        /// <summary>
        /// Adding to both lists in one place keeps gift and weight at the same index.
        /// </summary>
        private static void Add(List<GiftData> pGifts, List<float> pRatios, float pRatio, GiftDefinition pGift)
        {
            pGifts.Add(new GiftData(pGift));
            pRatios.Add(pRatio);
        }

        public GiftData RandomizeBuildingGift()
        {
            // The building and bounty tables hold no ad gifts, so passing false removes none of
            // their weights.
            return Randomize(mBuildingGifts, mBuildingRatios, false);
        }

        /// <summary>pAdReady: an ad can be shown, so the gifts for watching one are in the draw.</summary>
        public GiftData RandomizeCourierGift(bool pAdReady)
        {
            return Randomize(mCourierGifts, mCourierRatios, pAdReady);
        }

        public GiftData RandomizeBountyGift()
        {
            return Randomize(mBountyGifts, mBountyRatios, false);
        }

        private static GiftData Randomize(List<GiftData> pGifts, List<float> pRatios, bool pWithAd)
        {
            float[] chances = new float[pGifts.Count];
            bool any = false;
            for (int i = 0; i < pGifts.Count; i++)
            {
                // The weights are copied into a fresh array, so zeroing one leaves the stored
                // table unchanged.
                chances[i] = !pGifts[i].baseData.hasAd || pWithAd ? pRatios[i] : 0;
                any |= chances[i] > 0;
            }
            // If every weight is zero, including an empty table, the result is null instead of a
            // draw.
            return any ? pGifts[LogicGeneral.CalcRandomWithChances(chances)] : null;
        }
    }
}
