/*
 * Defines quests loaded from data and the per-player quest state built on them. QuestDefinition
 * holds configured texts, the count type, an optional target and the need for each difficulty.
 * QuestData persists the active flag, the chosen difficulty and a ProgressCounterData that listens
 * for that count type's events. Active stores the difficulty, subscribes the counter and hands it
 * the target and need. Counter changes reach OnCounterUpdated, which announces a claimable quest
 * once progress reaches 1. Claim then marks the quest finished, raises QuestCompletedEvent and
 * grants a reward scaled by difficulty.
 */
using ralderix;
using System;

namespace BraleVex
{
    [Serializable]
    public class QuestDefinition : ChallengeDefinition
    {
        public string name;
        public string description;
        public int type;
        public int countType;
        /// <summary>
        /// A value of -1 means no specific target; any other value selects the description variant,
        /// the target name and the counter's target.
        /// </summary>
        public int targetId;
        public int needEasy;
        public int needNormal;
        public int needHard;
        public int stageUnlock;
    }

    public class QuestData : ChallengeData
    {
        /// <summary>
        /// Completing a quest advances FINISHED_ANY_QUEST counters only when the quest has this
        /// type.
        /// </summary>
        public const int TYPE_NORMAL = 0;
        public const int TYPE_FIXED = 1;

        // what a quest counts (QuestDefinition.countType): IDs.COUNT_*
        public static class EventType
        {
            /// <summary>
            /// The counter codes 10, 12, 13, 14 and 100 to 103 have no entry here and appear as
            /// literal numbers in ProgressCounterData and below.
            /// </summary>
            public const int FINISHED_ANY_QUEST = IDs.COUNT_QUEST_COMPLETED;
            public const int STAGE_REACHED = IDs.COUNT_STAGE_PASSED;
            public const int GO_HOME = IDs.COUNT_PRESTIGE;
            public const int CATCH_COURIER = IDs.COUNT_CHICKEN_CATCHED;
            public const int KILL_ENEMY = IDs.COUNT_ENEMY_KILLED;
            public const int EQUIPMENT_BROKEN = IDs.COUNT_ITEM_BROKEN;
            public const int EQUIPMENT_CRAFTED = IDs.COUNT_ITEM_CRAFTED;
            public const int CHARACTER_USED_SKILLS = IDs.COUNT_HERO_ULTIMATE;
            public const int USE_SPECIAL_ATTACK = IDs.COUNT_KING_ULTIMATE;
            public const int CHARACTER_HEALED = IDs.COUNT_HERO_HEALING;
            public const int GIFT_RECEIVED = IDs.COUNT_GIFT_RECEIVED;
            public const int ARTIFACT_USE = IDs.COUNT_NORMAL_ARTIFACT;
            public const int UNLOCK_ANY_SKIN = IDs.COUNT_HERO_SPECIAL_SKIN;
            public const int ARTIFACT_ROLL_COUNT = IDs.COUNT_ARTIFACT_REROLL;
            public const int OPEN_CHEST = IDs.COUNT_CHEST_OPEN;
            public const int OPEN_COIN_POT = IDs.COUNT_HIDDEN_OBJECT;
            public const int CRITICAL_DEAL = IDs.COUNT_CRITICAL_HIT;
            public const int ARCHIVED_EQUIPMENT = IDs.COUNT_ITEM_COLLECTED;
            public const int ARTIFACT_MYTH = IDs.COUNT_MYTHICAL_ARTIFACT;
            public const int SPENT_GOLD = IDs.COUNT_GOLD_COLLECTED;
            public const int UNLOCK_ANY_CHARACTER = IDs.COUNT_HERO_UNLOCKED;
        }

        public QuestDefinition baseData { get; private set; }

        private BoolData mActivated;
        private ProgressCounterData mCounterData;
        public IntegerData mCurrentDiff;
        public bool activated { get { return mActivated.getValue(); } }

        public int currentCount { get { return mCounterData.CurrentCount; } }
        public Difficulty currentDiff { get { return (Difficulty)mCurrentDiff.getValue(); } }
        /// <summary>
        /// Returns the need for the stored difficulty; a stored value outside Easy, Normal and Hard
        /// falls back to needNormal.
        /// </summary>
        public int currentNeed
        {
            get
            {
                switch (mCurrentDiff.getValue())
                {
                    case (int)Difficulty.Easy:
                        return baseData.needEasy;
                    case (int)Difficulty.Normal:
                        return baseData.needNormal;
                    case (int)Difficulty.Hard:
                        return baseData.needHard;
                }
                return baseData.needNormal;
            }
        }

        /// <summary>
        /// Set to 1 for count types 12 and 102 and added to both count and need. For example, need
        /// 2 and count 1 show "2/3", with progress 2/3.
        /// </summary>
        private int mOffset = 0;//some type need to +1 to be display correctly
        private LocalizationGetter mLocalizedDesc;
        private LocalizationGetter mLocalizedName;
        private string mTargetName;
        public QuestData(int pId, QuestDefinition pBaseData) : base(pId)
        {
            baseData = pBaseData;
            mActivated = addData(new BoolData(10));
            mCounterData = addData(new ProgressCounterData(11, baseData.countType));
            mCurrentDiff = addData(new IntegerData(12));
            if(baseData.countType == 12
                || baseData.countType == 102)
            {
                mOffset = 1;
            }
            //desc
            if (baseData.targetId == -1)
            {
                // The description key combines the count type with a HAS_TARGET variant when a
                // target is set, and the definition's own description is passed alongside it.
                mLocalizedDesc = new LocalizationGetter("COUNT_DESCRIPTION_" + baseData.countType, baseData.description);
            }
            else
            {
                mLocalizedDesc = new LocalizationGetter("COUNT_DESCRIPTION_HAS_TARGET_" + baseData.countType, baseData.description);
            }
            //name
            mLocalizedName = new LocalizationGetter("QUEST_NAME_" + baseData.id, baseData.name);
        }

        public override void postLoad()
        {
            base.postLoad();
            // Finished quests do not listen for progress; Start reattaches the listener.
            if (!finished)
            {
                mCounterData.onProgressChanged += OnCounterUpdated;
            }
        }

        /// <summary>
        /// Slot {0} receives the need plus offset, or a rarity name for types 12 and 102. Slot {1}
        /// receives the target name, looked up once and cached while non-empty. Slot {2} is always
        /// empty.
        /// </summary>
        public override string GetDescription()
        {
            string needRarityName = "";
            if (baseData.countType == 12
                || baseData.countType == 102)
            {
                needRarityName = GeneralSetting.instance.GetRarityName(currentNeed, false);
            }
            if (baseData.targetId != -1 && string.IsNullOrEmpty(mTargetName))
            {
                mTargetName = GetTargetName();
            }
            return string.Format(mLocalizedDesc.Get(),
                string.IsNullOrEmpty(needRarityName) ? (currentNeed + mOffset).ToString() : needRarityName,
                mTargetName,
                "");
        }

        public override float GetCurrentProgress()
        {
            // A zero need counts as complete even before activation, because this check runs
            // first.
            if(currentNeed == 0)
            {
                return 1;
            }
            if(activated == false)
            {
                return 0;
            }
            // The result is not capped at 1: count 7 against need 5 gives 1.4.
            return (currentCount + mOffset) * 1f / (currentNeed + mOffset);
        }

        public override string GetCurrentProgressText()
        {
            // The shown count is capped at the need, so count 7 with need 5 shows "5/5".
            int displayCount = currentCount > currentNeed ? currentNeed : currentCount;
            return string.Format("{0}/{1}", displayCount + mOffset, currentNeed + mOffset);
        }

        //cheat
        public void CheatProgress()
        {
            // Adds a tenth of the current count, rounded down by integer division: 25 adds 2, and
            // any count below 10 adds nothing.
            mCounterData.AddCount(currentCount / 10);
        }

        /// <summary>
        /// Difficulty is written before ActiveCounter runs, so SetTarget receives the need for the
        /// new difficulty.
        /// </summary>
        public void Active(bool pValue, Difficulty pDiff)
        {
            mActivated.setValue(pValue);
            mCurrentDiff.setValue((int)pDiff);
            ActiveCounter(pValue);
        }

        public void AddCount(int v)
        {
            mCounterData.AddCount(v);
        }

        public override int GetRewardAmount()
        {
            switch (currentDiff)
            {
                case Difficulty.Easy:
                    return baseData.rewardAmount;
                case Difficulty.Normal:
                    // Normal doubles and Hard triples the base amount, so 50 becomes 100 or 150.
                    return baseData.rewardAmount * 2;
                case Difficulty.Hard:
                    return baseData.rewardAmount * 3;
                default:
                    return baseData.rewardAmount;
            }
        }

        public void Start()
        {
            if(activated == false)
            {
                return;
            }
            // Resets progress and the finished flag. Removing before adding keeps OnCounterUpdated
            // from being attached twice, since += on a delegate appends duplicates.
            mCounterData.SetCount(0);
            mFinished.setValue(false);
            mCounterData.onProgressChanged -= OnCounterUpdated;
            mCounterData.onProgressChanged += OnCounterUpdated;
        }

        /// <summary>
        /// Returns null for a finished or inactive quest but does not check progress, which
        /// CanClaim does. A non-negative alternativeId replaces the reward id.
        /// </summary>
        public override RewardInfo Claim(int alternativeId = -1)
        {
            if (finished || activated == false)
            {
                return null;
            }

            mFinished.setValue(true);

            RewardInfo ret = new RewardInfo(baseData.rewardType, baseData.rewardId, GetRewardAmount(), baseData.rewardRarity);
            if(alternativeId >= 0)
            {
                ret.SetId(alternativeId);
            }

            // Other quests' FINISHED_ANY_QUEST counters count this event when this quest is
            // TYPE_NORMAL.
            RGame.raiseEvent(new QuestCompletedEvent(this));
            FirebaseManager.LogEvent("complete_daily_quest", new string[] { "total" }, new int[] { 1 });

            return LogicGeneral.CollectReward(ret);
        }

        public override bool CanClaim()
        {
            if(finished || activated == false)
            {
                return false;
            }
            return GetCurrentProgress() >= 1;
        }

        public override void AddProgressChangeEvent(Action pEvent)
        {
            mCounterData.onProgressChanged += pEvent;
        }
        public override void RemoveProgressChangeEvent(Action pEvent)
        {
            mCounterData.onProgressChanged -= pEvent;
        }
        /// <summary>
        /// The counter subscribes or unsubscribes first. It then receives targetId, plus
        /// currentNeed as its conditionNumber, which the threshold-counting types compare against.
        /// </summary>
        internal void ActiveCounter(bool pVal)
        {
            mCounterData.ActiveCounter(pVal);
            mCounterData.SetTarget(baseData.targetId, currentNeed);
        }
        public override string GetName()
        {
            return mLocalizedName.Get();
        }

        /// <summary>
        /// Detaches itself on the first update that reaches full progress, so the claimable event
        /// fires once until Start or a reload reattaches it.
        /// </summary>
        private void OnCounterUpdated()
        {
            if(GetCurrentProgress() >= 1 && finished == false)
            {
                mCounterData.onProgressChanged -= OnCounterUpdated;
                RGame.raiseEvent(new HasClaimableChallengeEvent());
            }
        }

        /// <summary>
        /// Falls back to the target id as text when the lookup returns null or the count type has
        /// no name lookup.
        /// </summary>
        private string GetTargetName()
        {
            GameData gameData = GameData.getInstance();
            string name = baseData.targetId.ToString();
            switch(baseData.countType)
            {
                case QuestData.EventType.KILL_ENEMY:
                    {
                        var enemy = gameData.enemiesGroup.getEnemyById(baseData.targetId);
                        if (enemy != null)
                        {
                            name = enemy.getName();
                        }
                    }
                    break;
                case 100:
                    {
                        var building = gameData.buildingGroup.GetBuildingById(baseData.targetId);
                        if(building != null)
                        {
                            name = building.GetName();
                        }
                    }
                    break;
                case 101:
                case 102:
                    {
                        var hero = gameData.heroesGroup.getHero(baseData.targetId);
                        if(hero != null)
                        {
                            name = hero.getName();
                        }
                    }
                    break;
                case 103:
                    {
                        var pet = gameData.petsGroup.GetPet(baseData.targetId);
                        if(pet != null)
                        {
                            name = pet.GetName();
                        }
                    }
                    break;
            }
            return name;
        }

        public enum Difficulty
        {
            Easy,
            Normal,
            Hard
        }
    }
}
