/*
 * Active skill that delivers a base-currency gift sized from the current wave's gold. hasTarget
 * computes and caches the gift once per wave. The cast event then hands the cached amount to the
 * courier, or drops it when there is no courier. When A6Skill05_LavishGift is enabled, its bonus
 * is added to the percentage.
 */
namespace BraleVex
{
    public class A6Skill03_CallGift : BaseSkillBehavior
    {
        /// <summary>
        /// Starts at -1, so the first hasTarget call computes a gift unless the current wave number
        /// is itself -1.
        /// </summary>
        private int mLastWave = -1;
        private bool mHasGift;
        private ralderix.BigNumberAlpha mGift;

        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            // mGift stays null until hasTarget has computed a gift, and a cast before that
            // delivers nothing.
            if (mGift != null)
            {
                CourierController rCourier = GiftManager.instance.Courier;
                if (rCourier != null)
                {
                    rCourier.ActiveCourierForcefully(new RewardInfo(RewardInfo.RESOURCE, GameData.getInstance().CurrentGameMode().getBaseCurrencyId(), mGift));
                }
                else
                {
                    GiftManager.instance.Drop(new RewardInfo(RewardInfo.RESOURCE, GameData.getInstance().CurrentGameMode().getBaseCurrencyId(), mGift), 20);
                }
            }
        }

        protected override bool hasTarget()
        {
            calcGiftReward();
            return mHasGift;
        }

        public override UnityEngine.Rect getEffectRange()
        {
            UnityEngine.Vector3 rPos = getCharacter().transform.position;
            return new UnityEngine.Rect(rPos.x, rPos.y, 0f, 0f);
        }

        protected override string getSkillAnimation()
        {
            return "skill3";
        }

        private void calcGiftReward()
        {
            int rWave = GameData.getInstance().CurrentGameMode().getCurrentWave();
            // The gift is recalculated only when the wave changes. Upgrade or LavishGift changes
            // made mid-wave take effect from the next wave.
            if (rWave != mLastWave)
            {
                mLastWave = rWave;
                ralderix.BigNumberAlpha rBaseGold = GameManager.instance.calcCurrentWaveGold();
                float rPercentage = GetAttributeValue(188);
                A6Skill05_LavishGift rBonusGift = getCharacter().getSkillController().getSkill<A6Skill05_LavishGift>();
                if (rBonusGift != null && rBonusGift.isEnable())
                {
                    rPercentage += rBonusGift.getGoldBonus();
                }
                // The percentage passed here is the sum. For example, attribute 188 of 5 plus a
                // bonus of 3 passes 8 to calcPercentage.
                var rGift = LogicGeneral.calcPercentage(rBaseGold, ralderix.BigNumberAlpha.Create(rPercentage));
                // Any result at or below 1 is raised to exactly 1, so mHasGift below is true after
                // every recalculation.
                if (rGift.CompareTo(1f) <= 0)
                {
                    rGift = ralderix.BigNumberAlpha.Create(1);
                }
                mGift = rGift;
                mHasGift = mGift.CompareTo(1f) >= 0;
            }
        }
    }
}
