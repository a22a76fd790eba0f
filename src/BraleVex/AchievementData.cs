/*
 * Tracks one multi-tier achievement: a progress counter counts toward a target that grows with
 * each claimed tier, and each claim pays a reward that can grow the same way. postLoad gives the
 * counter the current tier's target and subscribes OnCounterUpdated. Each Claim advances the tier,
 * or finishes at maxBreak, then retargets the counter and subscribes again. OnCounterUpdated
 * unsubscribes itself and raises HasClaimableChallengeEvent once progress reaches 1. Counts are
 * plain ints unless the definition names a big-number unit; then every target and progress path
 * uses BigNumberAlpha.
 */
using Utilities.Common;
using UnityEngine;
using ralderix;

namespace BraleVex
{
    public class AchievementData : ChallengeData
    {
        /// <summary>
        /// Values for growType and rewardGrowType: 0 adds the grow once per tier and 1 multiplies
        /// by it; any other value leaves the base amount unchanged.
        /// </summary>
        const int GROW_TYPE_ADD = 0;
        const int GROW_TYPE_MULTIPLY = 1;
        public AchievementDefinition baseData { get; private set; }
        ProgressCounterData mCounterData;
        /// <summary>
        /// Current tier. The grow formulas treat tier 1 as the base tier and apply the grow once
        /// for each tier above it.
        /// </summary>
        IntegerData mCurrentTarget;
        BoolData mSubmited;

        //The target always start from 0, thus need to offset by +1 when this target need to start from 1 instead.
        int mOffset = 0;
        LocalizationGetter mLocalizedDesc;
        LocalizationGetter mLocalizedName;
        string mTargetName;
        public int CurrentCount { get { return mCounterData.CurrentCount; } }
        public BigNumberAlpha CurrentCountBig { get { return mCounterData.CurrentCountBig; } }
        public int CurrentTarget { get { return mCurrentTarget.getValue(); } }
        public bool Submited { get { return mSubmited.getValue(); } }
        public bool ShouldAddGrow { get { return baseData.growType == GROW_TYPE_ADD; } }
        public bool ShouldMultiplyGrow { get { return baseData.growType == GROW_TYPE_MULTIPLY; } }
        public bool ShouldAddReward { get { return baseData.rewardGrowType == GROW_TYPE_ADD; } }
        public bool ShouldMultiplyReward { get { return baseData.rewardGrowType == GROW_TYPE_MULTIPLY; } }

        /// <summary>
        /// True when the definition gives a big-number unit for the target; every target, progress
        /// and text path then uses BigNumberAlpha instead of int.
        /// </summary>
        public bool CountBig { get { return !string.IsNullOrEmpty(baseData.targetUnitBigNumber); } }
        public AchievementData(int pId, AchievementDefinition pBaseData) : base(pId)
        {
            baseData = pBaseData;
            mCounterData = addData(new ProgressCounterData(10, baseData.countType));
            mCurrentTarget = addData(new IntegerData(11, 1));
            mSubmited = addData(new BoolData(12));

            // Only count types 12 and 102 take the offset; the same two types show a rarity name
            // in GetDescription.
            switch (baseData.countType)
            {
                case 12:
                case 102:
                    mOffset = 1;
                    break;
            }

            // The description key depends on whether a target id is set (-1 means none) and,
            // without one, on whether a condition number is used; each key ends with the count
            // type, and the definition's own text is passed along.
            if (baseData.targetId == -1)
            {
                if (baseData.conditionNumber != 0)
                {
                    mLocalizedDesc = new LocalizationGetter("COUNT_DESCRIPTION_HAS_2_CONDITIONS_" + baseData.countType, baseData.description);
                }
                else
                {
                    mLocalizedDesc = new LocalizationGetter("COUNT_DESCRIPTION_" + baseData.countType, baseData.description);
                }
            }
            else
            {
                mLocalizedDesc = new LocalizationGetter("COUNT_DESCRIPTION_HAS_TARGET_" + baseData.countType, baseData.description);
            }

            mLocalizedName = new LocalizationGetter("ACHIEVEMENT_NAME_" + baseData.id, baseData.name);
        }

        public override void postLoad()
        {
            base.postLoad();

            // The target comes from the restored tier and is set before ManualCheck is called.
            // Finished achievements are not subscribed, as they have no further tier to reach.
            mCounterData.ActiveCounter(true);
            if (!CountBig)
            {
                mCounterData.SetTarget(baseData.targetId, GetNextTarget());
            }
            else
            {
                mCounterData.SetTarget(baseData.targetId, GetNextTargetBig());
            }
            SubmitAchievement();
            mCounterData.ManualCheck();

            if (!finished)
            {
                mCounterData.onProgressChanged += OnCounterUpdated;
            }
        }

        /// <summary>
        /// Adds a tenth of the current target, e.g. 5 for a target of 50 (integer division), or a
        /// tenth of the big-number target.
        /// </summary>
        public void CheatProgress()
        {
            if (!CountBig)
            {
                mCounterData.AddCount(GetNextTarget() / 10);
            }
            else
            {
                mCounterData.AddCount(GetNextTargetBig() / 10f);
            }
        }

        /// <summary>
        /// Returns null when already finished. The reward is computed before the tier changes, so
        /// it uses the tier being claimed. Afterwards the counter is retargeted to the next tier,
        /// or stays on the last tier when maxBreak is reached and the achievement finishes.
        /// </summary>
        public override RewardInfo Claim(int alternativeId = -1)
        {
            if (finished) { return null; }
            // With resetWhenBreak the claimed target is subtracted rather than cleared, so any
            // surplus carries over: a count of 25 against a target of 20 leaves 5 for the next
            // tier.
            if (baseData.resetWhenBreak)
            {
                if (!CountBig)
                {
                    mCounterData.AddCount(-GetNextTarget());
                }
                else
                {
                    mCounterData.AddCount(GetNextTargetBig().Multiply(-1));
                }
            }

            int reward = GetRewardAmount();
            // Claiming below maxBreak advances the tier and claiming at maxBreak finishes, so from
            // tier 1 a maxBreak of 3 allows three claims.
            if (CurrentTarget < baseData.maxBreak)
            {
                mCurrentTarget.addValue(1);
            }
            else
            {
                mFinished.setValue(true);
            }


            if (!CountBig)
            {
                mCounterData.SetTarget(baseData.targetId, GetNextTarget());
            }
            else
            {
                mCounterData.SetTarget(baseData.targetId, GetNextTargetBig());
            }

            // OnCounterUpdated removes itself after it fires, so it is added back for the new
            // tier; removing it first keeps a single subscription if it was still attached.
            if (!finished)
            {
                mCounterData.onProgressChanged -= OnCounterUpdated;
                mCounterData.onProgressChanged += OnCounterUpdated;
            }

            RewardInfo info = new RewardInfo(baseData.rewardType, baseData.rewardId, reward, baseData.rewardRarity);
            if (alternativeId >= 0)
            {
                info.SetId(alternativeId);
            }
            SubmitAchievement();

            return LogicGeneral.CollectReward(info);
        }

        /// <summary>
        /// Finished achievements always report 1. Int mode divides the count by the target (with
        /// the offset) or, when a condition number is set, by the grown condition number. Big mode
        /// keeps two decimals, so 1 of 3 gives 0.33.
        /// </summary>
        public override float GetCurrentProgress()
        {
            if (finished) { return 1; }
            if (!CountBig)
            {
                if (baseData.conditionNumber == 0)
                {
                    // Example with offset 1: a count of 2 toward a target of 5 gives 3/6 = 0.5.
                    return (CurrentCount + mOffset) / (float)(GetNextTarget() + mOffset);
                }
                else
                {
                    return CurrentCount / (float)GetConditionNumber();
                }
            }
            else
            {
                return CurrentCountBig.Multiply(100).Divide(GetNextTargetBig()).ToInt() / 100f;
            }

        }

        /// <summary>
        /// The current value is clamped to the target, so a count of 30 against 20 shows 20/20.
        /// Offset and condition-number handling match GetCurrentProgress, and big numbers are shown
        /// with GetKKKString.
        /// </summary>
        public override string GetCurrentProgressText()
        {
            if (!CountBig)
            {
                if (baseData.conditionNumber == 0)
                {
                    int target = GetNextTarget();
                    int current = CurrentCount > target ? target : CurrentCount;
                    return $"{current + mOffset}/{target + mOffset}";
                }
                else
                {
                    int target = GetConditionNumber();
                    int current = CurrentCount > target ? target : CurrentCount;
                    return $"{current}/{target}";
                }
            }
            else
            {
                var target = GetNextTargetBig();
                var current = CurrentCountBig.CompareTo(target) > 0 ? target : CurrentCountBig;
                return $"{current.GetKKKString()}/{target.GetKKKString()}";
            }

        }

        public override string GetName()
        {
            return mLocalizedName.Get();
        }

        /// <summary>
        /// Fills the localized template. {0} is the formatted target plus offset or, for count
        /// types 12 and 102, the rarity name of the target value. {1} is the target's name. {2} is
        /// the grown condition number, or empty when there is none.
        /// </summary>
        public override string GetDescription()
        {
            string rarityNumberString = "";
            switch (baseData.countType)
            {
                case 12:
                case 102:
                    rarityNumberString = GeneralSetting.instance.GetRarityName(GetNextTarget());
                    break;
            }

            // The target name is looked up once and then cached; definitions without a target
            // leave it unset.
            if (baseData.targetId != -1 && string.IsNullOrEmpty(mTargetName))
            {
                mTargetName = GetTargetName();
            }
            string[] values = new string[] {
                CountBig ? GetNextTargetBig().GetKKKString() : ralderix.Utils.formatUnit(GetNextTarget() + mOffset, 3),
                mTargetName,
                baseData.conditionNumber == 0 ? "" : GetConditionNumber().ToString()
            };
            if (!string.IsNullOrEmpty(rarityNumberString))
            {
                values[0] = rarityNumberString;
            }
            return string.Format(mLocalizedDesc.Get(), values);
        }

        public void ManualAddCount(int pValue)
        {
            mCounterData.AddCount(pValue);
        }

        public bool HasNextTarget()
        {
            return CurrentTarget < baseData.maxBreak;
        }

        /// <summary>
        /// Reward for the current tier: add mode gives rewardAmount + (tier-1)*rewardGrow and
        /// multiply mode gives rewardAmount*rewardGrow^(tier-1), truncated to int. Example: 10 with
        /// grow 2 at tier 3 is 14 added or 40 multiplied. A rewardGrow of 0 or less keeps the base
        /// amount.
        /// </summary>
        public override int GetRewardAmount()
        {
            float reward = baseData.rewardAmount;
            if (baseData.rewardGrow > 0)
            {
                if (ShouldAddReward)
                {
                    reward = CurrentTarget == 1 ? baseData.rewardAmount : baseData.rewardAmount + (CurrentTarget - 1) * baseData.rewardGrow;
                }
                else if (ShouldMultiplyReward)
                {
                    reward = CurrentTarget == 1 ? baseData.rewardAmount : baseData.rewardAmount * Mathf.Pow(baseData.rewardGrow, CurrentTarget - 1);
                }
            }
            return (int)reward;
        }

        public void SubmitAchievement()
        {
            //Do nothing
            if (Submited || finished) { return; }

        }

        /// <summary>
        /// Claimable once progress reaches 1 and the achievement is not finished; finished ones
        /// report progress 1 but still return false.
        /// </summary>
        public override bool CanClaim()
        {
            if (finished) { return false; }
            return GetCurrentProgress() >= 1;
        }

        public override void AddProgressChangeEvent(System.Action pEvent)
        {
            mCounterData.onProgressChanged += pEvent;
        }

        public override void RemoveProgressChangeEvent(System.Action pEvent)
        {
            mCounterData.onProgressChanged -= pEvent;
        }

        /// <summary>
        /// Target for the current tier, by the same rule as rewards: count 10 with grow 5 at tier 3
        /// gives 20 in add mode, and count 10 with grow 2 gives 40 in multiply mode. A grow of 0 or
        /// less keeps count for every tier.
        /// </summary>
        int GetNextTarget()
        {
            float value = baseData.count;
            if (baseData.grow > 0)
            {
                if (ShouldAddGrow)
                {
                    value = CurrentTarget == 1 ? baseData.count : baseData.count + baseData.grow * (CurrentTarget - 1);
                }
                else if (ShouldMultiplyGrow)
                {
                    value = baseData.count * Mathf.Pow(baseData.grow, (CurrentTarget - 1));
                }
            }
            return (int)value;
        }

        /// <summary>
        /// Condition numbers only grow by addition: 3 with grow 2 at tier 3 gives 7. Zero or
        /// negative values are returned unchanged.
        /// </summary>
        int GetConditionNumber()
        {
            int number = baseData.conditionNumber;
            if (baseData.conditionNumber > 0)
            {
                number = CurrentTarget == 1 ? baseData.conditionNumber : baseData.conditionNumber + baseData.conditionNumberGrow * (CurrentTarget - 1);
            }

            return number;
        }

        /// <summary>
        /// Big-number form of GetNextTarget. Count and grow each carry their own unit string, and
        /// growth applies only when grow compares above zero.
        /// </summary>
        BigNumberAlpha GetNextTargetBig()
        {
            BigNumberAlpha value = new BigNumberAlpha(baseData.count, baseData.targetUnitBigNumber);
            BigNumberAlpha grow = new BigNumberAlpha(baseData.grow, baseData.growUnitBigNumber);
            if (grow.CompareTo(0) > 0)
            {
                var count = new BigNumberAlpha(baseData.count, baseData.targetUnitBigNumber);
                if (ShouldAddGrow)
                {
                    value = CurrentTarget == 1 ? count : count + grow * (CurrentTarget - 1);
                }
                else if (ShouldMultiplyGrow)
                {
                    value = count * grow.Pow(CurrentTarget - 1);
                }
            }

            return value;

        }

        /// <summary>
        /// Resolves the target id to a display name through the group that the count type refers
        /// to; unknown count types or missing entries fall back to the id as text.
        /// </summary>
        string GetTargetName()
        {
            var gameData = GameData.getInstance();
            string targetName = baseData.targetId.ToString();

            switch (baseData.countType)
            {
                //Enemy killed 
                case 4:
                    var enemy = gameData.enemiesGroup.getEnemyById(baseData.targetId);
                    if (enemy != null)
                    {
                        targetName = enemy.getName();
                    }
                    break;
                case 100:
                    var building = gameData.buildingGroup.GetBuildingById(baseData.targetId);
                    if (building != null)
                    {
                        targetName = building.GetName();
                    }
                    break;
                case 101:
                case 102:
                    var hero = gameData.heroesGroup.getHero(baseData.targetId);
                    if (hero != null)
                    {
                        targetName = hero.getName();
                    }
                    break;
                case 103:
                    var pet = gameData.petsGroup.GetPet(baseData.targetId);
                    if (pet != null)
                    {
                        targetName = pet.GetName();
                    }
                    break;
            }

            return targetName;
        }

        /// <summary>
        /// Fires once per tier: after raising HasClaimableChallengeEvent it unsubscribes, and Claim
        /// subscribes it again for the next tier.
        /// </summary>
        void OnCounterUpdated()
        {
            if (GetCurrentProgress() >= 1f)
            {
                mCounterData.onProgressChanged -= OnCounterUpdated;
                RGame.raiseEvent(new HasClaimableChallengeEvent());
            }
        }

    }
}
