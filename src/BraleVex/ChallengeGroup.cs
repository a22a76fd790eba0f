/*
 * Owns every achievement, milestone and daily quest, builds each from a JSON text resource at
 * construction and registers them as child data under three subgroups. Milestones are sorted by
 * stage, and many lookups rely on that order. Reaching a new highest stage triggers
 * CheckMilestonePassed through an event listener. Daily quests are rolled by StartNewDailyQuests
 * on a new-day event or on unlock, and postLoad rebuilds the active list from the saved activated
 * flags.
 */
using System.Collections.Generic;
using Utilities.Common;
using ralderix;

namespace BraleVex
{
    public class ChallengeGroup : DataGroup
    {
        /// <summary>
        /// Per-difficulty caps used when rolling normal daily quests.
        /// </summary>
        public const int TOTAL_EASY_QUEST = 2;
        public const int TOTAL_NORMAL_QUEST = 2;
        public const int TOTAL_HARD_QUEST = 2;
        const string ACHIEVEMENT_PATH = "Data/Achievements";
        const string MILESTONE_PATH = "Data/Milestones";
        const string QUEST_PATH = "Data/Quests";
        const int MAX_QUEST_BE_REPLACED = 3;
        DataGroup mAchievementGroup;
        DataGroup mMilestoneGroup;
        DataGroup mQuestGroup;
        List<AchievementData> mAchievements;
        List<MilestoneData> mMilestones;
        /// <summary>
        /// mActivatedQuests holds the current day's quests in roll order. GetActivatedQuests builds
        /// it, so accessors that read it directly expect postLoad to have run.
        /// </summary>
        List<QuestData> mQuests, mActivatedQuests;
        MilestoneResetMultiplier[] mResetMultiplierMilestones;
        BoolData mUnlockedDailyQuest;
        IntegerData mChangeQuestCount;
        public System.Action onQuestChanged;
        public bool UnlockedDailyQuest { get { return mUnlockedDailyQuest.getValue(); } }
        public int changeQuestCount { get { return mChangeQuestCount.getValue(); } }
        GameData mGameData { get { return GameData.getInstance(); } }
        /// <summary>
        /// The three subgroups receive their entries in the Init calls; the reset multiplier table
        /// is read but is not registered as child data.
        /// </summary>
        public ChallengeGroup(int pId) : base(pId)
        {
            mAchievementGroup = addData(new DataGroup(0));
            mMilestoneGroup = addData(new DataGroup(1));
            mQuestGroup = addData(new DataGroup(2));
            mChangeQuestCount = addData(new IntegerData(3));
            mUnlockedDailyQuest = addData(new BoolData(4));

            InitAchievements();
            InitMilestones();
            InitQuests();
            InitResetInfomation();
            RGame.addListener<HighestStageChangeEvent>(OnStageChanged);

        }

        public override void postLoad()
        {
            base.postLoad();

            GetActivatedQuests();
        }

        #region Achievements

        void InitAchievements()
        {
            // When getJsonArray returns null the list is left empty.
            AchievementDefinition[] definitions = JsonHelper.getJsonArray<AchievementDefinition>(ParserUtils.getTextContent(ACHIEVEMENT_PATH, true));


            mAchievements = new List<AchievementData>();
            if (definitions != null)
            {
                for (int i = 0; i < definitions.Length; i++)
                {
                    // Each entry takes its definition id as its data id.
                    AchievementData expedition = new AchievementData(definitions[i].id, definitions[i]);
                    mAchievementGroup.addData(expedition);
                    mAchievements.Add(expedition);
                }
            }
        }

        public List<AchievementData> GetAchievements() { return mAchievements; }

        public AchievementData GetAchievement(int pIndex)
        {
            if (pIndex >= mAchievements.Count || pIndex < 0) { return null; }
            return mAchievements[pIndex];
        }

        public bool HasClaimableAchievement()
        {
            for (int i = 0; i < mAchievements.Count; i++)
            {
                if (mAchievements[i].CanClaim()) { return true; }
            }

            return false;
        }
        #endregion

        #region Milestones
        void InitMilestones()
        {
            MilestoneDefinition[] definitions = JsonHelper.getJsonArray<MilestoneDefinition>(ParserUtils.getTextContent(MILESTONE_PATH, true));

            mMilestones = new List<MilestoneData>();
            if (definitions != null)
            {
                for (int i = 0; i < definitions.Length; i++)
                {
                    MilestoneData milestone = new MilestoneData(definitions[i].id, definitions[i]);
                    mMilestoneGroup.addData(milestone);
                    mMilestones.Add(milestone);
                }
            }

            // Sorting uses MilestoneDefinition's stage comparison. GetBreakableMilestones,
            // GetLastestPassedMilestone and the previous/next lookups depend on ascending stage
            // order.
            mMilestones.Sort();
        }

        void InitResetInfomation()
        {
            mResetMultiplierMilestones = JsonHelper.getJsonArray<MilestoneResetMultiplier>(ParserUtils.getTextContent("Data/ResetMilestone", true));
        }

        /// <summary>
        /// Returns the highest Value among table entries whose Stage is at or below the last passed
        /// milestone's stage, and never less than 1. Example: entries (50, 1.5) and (100, 2) with a
        /// passed milestone at stage 80 give 1.5; with no passed milestone the result is 1.
        /// </summary>
        public float GetResetMultiplier()
        {
            float value = 1f;
            MilestoneData pastMilestone = GetLastestPassedMilestone();
            if (pastMilestone != null)
            {
                for (int i = 0; i < mResetMultiplierMilestones.Length; i++)
                {
                    if (pastMilestone.baseData.stage >= mResetMultiplierMilestones[i].Stage)
                    {
                        var temp = mResetMultiplierMilestones[i].Value;
                        if (value < temp)
                        {
                            value = temp;
                        }
                    }
                }
            }

            return value;
        }

        public List<MilestoneData> GetMilestones() { return mMilestones; }

        /// <summary>
        /// Returns a new list, in stage order, holding only milestones flagged visible.
        /// </summary>
        public List<MilestoneData> GetVisibleMilestones()
        {
            List<MilestoneData> visibleMilestones = new List<MilestoneData>();
            foreach (MilestoneData m in mMilestones)
            {
                if (m.baseData.visible)
                {
                    visibleMilestones.Add(m);
                }
            }

            return visibleMilestones;
        }

        public MilestoneResetMultiplier[] GetResetMultiplierMilestones()
        {
            return mResetMultiplierMilestones;
        }

        /// <summary>
        /// pIndex counts visible milestones only, so index 1 is the second visible one even if
        /// hidden milestones sit between them. Returns null past the end.
        /// </summary>
        public MilestoneData GetVisibleMilestone(int pIndex)
        {
            int localIndex = 0;


            for (int i = 0; i < mMilestones.Count; i++)
            {
                MilestoneData mile = mMilestones[i];
                if (mile.baseData.visible)
                {
                    if (localIndex == pIndex) { return mile; }
                    localIndex++;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds pId, then walks backwards until it reaches a visible milestone. Returns null if
        /// pId is unknown or no visible milestone comes before it.
        /// </summary>
        public MilestoneData GetPreviousVisibleMilestone(int pId)
        {
            MilestoneData pre = null;
            for (int i = 0; i < mMilestones.Count; i++)
            {
                if (mMilestones[i].getId() == pId)
                {
                    for (int j = i - 1; j >= 0; j--)
                    {
                        if (pre != null) { break; }
                        pre = mMilestones[j].baseData.visible ? mMilestones[j] : null;
                    }
                    break;
                }
            }

            return pre;
        }

        /// <summary>
        /// Mirror of GetPreviousVisibleMilestone, walking forward to the next visible milestone
        /// after pId.
        /// </summary>
        public MilestoneData GetNextVisibleMilestone(int pId)
        {
            MilestoneData next = null;
            for (int i = 0; i < mMilestones.Count; i++)
            {
                if (mMilestones[i].getId() == pId)
                {
                    for (int j = i + 1; j < mMilestones.Count; j++)
                    {
                        if (next != null) { break; }
                        next = mMilestones[j].baseData.visible ? mMilestones[j] : null;
                    }
                    break;
                }
            }

            return next;
        }

        /// <summary>
        /// Scans down from the highest-stage milestone and returns the first finished one it meets;
        /// returns null if the scan finds none.
        /// </summary>
        public MilestoneData GetLastestPassedMilestone()
        {
            MilestoneData result = null;
            for (int i = mMilestones.Count - 1; i > 0; i--)
            {
                if (mMilestones[i].finished) { return mMilestones[i]; }
            }
            return result;
        }

        /// <summary>
        /// Raises a single MilestoneAchievedEvent when at least one milestone at or below the
        /// highest stage is unfinished.
        /// </summary>
        public void CheckMilestonePassed()
        {
            int stage = mGameData.gamePlayGroup.HighestStage;
            for (int i = 0; i < mMilestones.Count; i++)
            {
                if (stage >= mMilestones[i].baseData.stage && !mMilestones[i].finished)
                {
                    RGame.raiseEvent(new MilestoneAchievedEvent());
                    break;
                }
            }
        }

        /// <summary>
        /// Collects reached, unfinished, visible milestones for the player. Reached hidden ones are
        /// claimed on the spot, so their rewards are collected here. The scan stops at the first
        /// milestone above the highest stage, which relies on the stage-sorted list. Example:
        /// highest stage 30 with milestones at 10 (visible), 20 (hidden) and 40 returns the
        /// stage-10 entry, claims 20 and stops at 40.
        /// </summary>
        public List<MilestoneData> GetBreakableMilestones()
        {
            List<MilestoneData> result = new List<MilestoneData>();
            int stage = mGameData.gamePlayGroup.HighestStage;
            for (int i = 0; i < mMilestones.Count; i++)
            {
                MilestoneData mile = mMilestones[i];
                if (stage >= mile.baseData.stage && !mile.finished)
                {
                    if (mile.baseData.visible)
                    {
                        result.Add(mile);
                    }
                    else
                    {
                        mile.Claim(-1);
                    }
                }

                if (stage < mile.baseData.stage)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Only an exact stage match counts; a milestone at 20 does not count for pStage 25.
        /// </summary>
        public bool HasMilestoneReward(int pStage)
        {
            List<MilestoneData> milestone = GetMilestones();

            for (int i = 0, length = milestone.Count; i < length; i++)
            {
                var m = milestone[i];
                if (m.baseData.stage == pStage && !m.finished)
                {
                    return true;
                }
            }

            return false;
        }

        public void ResetMilestones()
        {
            foreach (MilestoneData m in mMilestones)
            {
                m.resetData();
            }
        }

        public List<MilestoneData> GetMilestones(int pRewardType)
        {
            List<MilestoneData> r = new List<MilestoneData>();
            foreach (MilestoneData m in mMilestones)
            {
                if (m.baseData.rewardType == pRewardType)
                {
                    r.Add(m);
                }
            }

            return r;
        }

        public MilestoneData GetLockFeature(int pFeatureId)
        {
            foreach (MilestoneData m in mMilestones)
            {
                if (m.baseData.rewardType == 19 && m.baseData.rewardId == pFeatureId)
                {
                    return m;
                }
            }

            return null;
        }
        #endregion

        #region DailyQuest
        void InitQuests()
        {
            QuestDefinition[] definitions = JsonHelper.getJsonArray<QuestDefinition>(ParserUtils.getTextContent(QUEST_PATH, true));

            mQuests = new List<QuestData>();
            if (definitions != null)
            {
                for (int i = 0; i < definitions.Length; i++)
                {
                    QuestData quest = new QuestData(definitions[i].id, definitions[i]);
                    mQuestGroup.addData(quest);
                    mQuests.Add(quest);
                }
            }

            // New-day events roll the daily quests again; the listener is registered once,
            // together with the quests.
            RGame.addListener<StartNewDayEvent>(OnStartNewDay);
        }

        void OnStartNewDay(StartNewDayEvent e)
        {
            StartNewDailyQuests();
        }

        public List<QuestData> GetQuests() { return mQuests; }

        public QuestData GetQuest(int pIndex)
        {
            if (pIndex >= mQuests.Count || pIndex < 0) { return null; }
            return mQuests[pIndex];
        }

        /// <summary>
        /// Builds the active list on first use or when it is empty. The list itself is returned, so
        /// callers share it.
        /// </summary>
        public List<QuestData> GetActivatedQuests()
        {
            if (mActivatedQuests == null || mActivatedQuests.Count == 0)
            {
                StartActivatedQuests();
            }

            return mActivatedQuests;
        }

        /// <summary>
        /// Restores quests saved as activated and restarts their counters. If none were saved, a
        /// fresh roll is made. While daily quests are locked that roll returns early and leaves the
        /// list empty, so the next GetActivatedQuests call tries again.
        /// </summary>
        void StartActivatedQuests()
        {
            mActivatedQuests = new List<QuestData>();
            for (int i = 0; i < mQuests.Count; i++)
            {
                if (mQuests[i].activated)
                {
                    mQuests[i].ActiveCounter(true);
                    mActivatedQuests.Add(mQuests[i]);
                }
            }
            if (mActivatedQuests.Count == 0)
            {
                StartNewDailyQuests();
            }
        }

        public QuestData GetActivatedQuest(int pIndex)
        {
            if (pIndex >= mActivatedQuests.Count || pIndex < 0) { return null; }
            return mActivatedQuests[pIndex];
        }

        /// <summary>
        /// Proceeds only when CanChangeQuest returns true. A random normal quest that is not active
        /// replaces pData in its slot and is activated with its own current difficulty. If no such
        /// quest exists, pData is deactivated and removed. Either way the change count rises and
        /// onQuestChanged is raised.
        /// </summary>
        public void ChangeQuest(QuestData pData)
        {
            if (!CanChangeQuest()) { return; }

            List<QuestData> customs = new List<QuestData>();

            foreach (QuestData q in mQuests)
            {
                if (!mActivatedQuests.Contains(q) && q.baseData.type == QuestData.TYPE_NORMAL)
                {
                    customs.Add(q);
                }
            }

            if (customs.Count > 0)
            {
                QuestData newQuest = customs[UnityEngine.Random.Range(0, customs.Count)];

                for (int i = 0; i < mActivatedQuests.Count; i++)
                {
                    if (mActivatedQuests[i].getId() == pData.getId())
                    {
                        mActivatedQuests[i].Active(false, mActivatedQuests[i].currentDiff);
                        mActivatedQuests[i] = newQuest;
                        mActivatedQuests[i].Active(true, mActivatedQuests[i].currentDiff);
                        break;
                    }
                }
            }
            else
            {
                pData.Active(false, pData.currentDiff);
                mActivatedQuests.Remove(pData);
            }

            mChangeQuestCount.addValue(1);
            onQuestChanged.Raise();
        }

        public bool CanChangeQuest()
        {
            return false;
        }

        public void CheatNewQuests()
        {
            StartNewDailyQuests();
        }

        /// <summary>
        /// Reads mActivatedQuests directly, so it needs the list that GetActivatedQuests builds.
        /// </summary>
        public bool HasClaimableQuest()
        {
            for (int i = 0; i < mActivatedQuests.Count; i++)
            {
                if (mActivatedQuests[i].CanClaim()) { return true; }
            }

            return false;
        }

        /// <summary>
        /// The unlock flag is set first, since StartNewDailyQuests does nothing while it is false.
        /// </summary>
        public void UnlockDailyQuest()
        {
            mUnlockedDailyQuest.setValue(true);

            StartNewDailyQuests();
        }

        /// <summary>
        /// Rolls a new day. Every quest is deactivated, the quest list is shuffled and walked from
        /// the end, and quests whose stageUnlock is above the highest stage are skipped. Fixed
        /// quests are always activated as Easy. Each normal quest takes the first open slot it
        /// supports (a need value above 0), checking Easy, then Hard, then Normal, with two slots
        /// per difficulty. Only quests given a difficulty are started and added, and the change
        /// count is reset.
        /// </summary>
        void StartNewDailyQuests()
        {
            if (!UnlockedDailyQuest)
            {
                return;
            }

            foreach (QuestData q in mQuests)
            {
                q.Active(false, q.currentDiff);
            }
            mActivatedQuests = new List<QuestData>();
            List<QuestData> listClone = mQuests;
            var rnd = new System.Random();
            rnd.Shuffle(listClone);

            int totalEasySet = 0;
            int totalNormalSet = 0;
            int totalHardSet = 0;

            int highestStage = mGameData.gamePlayGroup.HighestStage;

            for (int i = listClone.Count - 1; i >= 0; i--)
            {
                if (listClone[i].baseData.stageUnlock > highestStage) { continue; }
                if (listClone[i].baseData.type == QuestData.TYPE_FIXED)
                {
                    listClone[i].Active(true, QuestData.Difficulty.Easy);
                    listClone[i].Start();
                    mActivatedQuests.Add(listClone[i]);
                    continue;
                }
                else if (listClone[i].baseData.type == QuestData.TYPE_NORMAL)
                {
                    bool setDiff = false;

                    // Order matters: a quest that supports all three difficulties fills Easy
                    // first, then Hard, and reaches Normal only after both are full.
                    if (totalEasySet < TOTAL_EASY_QUEST && listClone[i].baseData.needEasy > 0)
                    {
                        listClone[i].Active(true, QuestData.Difficulty.Easy);
                        totalEasySet++;
                        setDiff = true;
                    }


                    if (!setDiff && totalHardSet < TOTAL_HARD_QUEST && listClone[i].baseData.needHard > 0)
                    {
                        listClone[i].Active(true, QuestData.Difficulty.Hard);

                        totalHardSet++;
                        setDiff = true;
                    }


                    if (!setDiff && totalNormalSet < TOTAL_NORMAL_QUEST && listClone[i].baseData.needNormal > 0)
                    {
                        listClone[i].Active(true, QuestData.Difficulty.Normal);
                        totalNormalSet++;
                        setDiff = true;
                    }

                    if (setDiff)
                    {
                        listClone[i].Start();
                        mActivatedQuests.Add(listClone[i]);
                    }
                }
            }

            mChangeQuestCount.setValue(0);
        }
        #endregion

        /// <summary>
        /// Fires on each highest-stage change, so new milestones are reported as soon as they are
        /// reached.
        /// </summary>
        void OnStageChanged(HighestStageChangeEvent e)
        {
            CheckMilestonePassed();
        }

        /// <summary>
        /// Milestones are not part of this check.
        /// </summary>
        public bool HasSomethingToClaim()
        {
            return HasClaimableAchievement() || HasClaimableQuest();
        }
    }
}
