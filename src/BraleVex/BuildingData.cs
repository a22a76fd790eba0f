/*
 * Holds the saved state shared by every building: its rank, an upgrade-in-progress flag, an
 * upgrade timer and the time of the last watched ad, each a child data object under a fixed id.
 * The per-rank cost, build time and requirement tables are indexed by the current rank. Entry r
 * describes the step from rank r to r + 1, so the requirement table's length is the maximum rank.
 * Upgrade checks and pays bricks, then either starts the timer or completes at once. Timer
 * completion, Unlock and the zero-time path all go through OnUpgradeComplete, which raises the
 * rank by one; gems can shorten or finish the timer, and cancelling refunds the brick cost.
 */
using System;
using System.Text;
using ralderix;
using Utilities.Common;

namespace BraleVex
{

    /// <summary>
    /// Parent class for other building, stores common data unique info
    /// </summary>
    public class BuildingData : UpgradableData
    {
        /// <summary>
        /// Entry r lists the buildings and ranks needed to go from rank r to r + 1.
        /// </summary>
        private BuildingRequirement[] mUnlockCondition;
        private int[] mCost;
        private int[] mBuildTime;
        private string mName;
        private ralderix.IntegerData mRank;
        private ralderix.TimerTask mUpgradeTimer;
        private bool mUnlockByDefault;
        private BoolData mIsUpgrading;
        private bool mUnlockByPay;
        /// <summary>
        /// Holds the text form of a DateTime.
        /// </summary>
        private StringData mLastTimeWatchAd;

        public int rank
        {
            get { return mRank.getValue(); }
            private set { mRank.setValue(value); }
        }

        public DateTime lastTimeWatchAd
        {
            get
            {
                DateTime result = DateTime.MinValue;
                // Text that fails to parse yields DateTime.MinValue, so the ad cooldown in
                // CanSpeedUpByAds counts as elapsed.
                DateTime.TryParse(mLastTimeWatchAd.getValue(), out result);
                return result;
            }
            set { mLastTimeWatchAd.setValue(value.ToString()); }
        }

        public bool isUpgrading
        {
            get
            {
                return mIsUpgrading.getValue();
            }
            private set { mIsUpgrading.setValue(value); }
        }

        public System.Action onUpgradeCompleted;
        public System.Action onRankChanged;

        public System.Action onStartUpgrade;
        public System.Action onCancelUpgrade;

        public GameData gameData
        {
            get { return GameData.getInstance(); }
        }

        public BuildingData(int pId, string pNameKey, int[] pCost, int[] pBuildTime, BuildingRequirement[] pUnlockCondition, bool pUnlockByDefault, bool pUnlockByPay) :
            base(pId)
        {
            // Child ids 10 to 13 are taken here; subclasses register their own children under
            // other ids, such as 20 in the blacksmith.
            mUpgradeTimer = addData(new ralderix.TimerTask(10, RGame.getInstance().getTimerTaskManager(), false));
            mIsUpgrading = addData(new ralderix.BoolData(11));

            mRank = addData(new ralderix.IntegerData(12));
            mLastTimeWatchAd = addData(new StringData(13));

            // Routes timer completion into OnUpgradeComplete, the same path used by zero-time
            // upgrades and Unlock.
            mUpgradeTimer.setTaskFinishListener(OnUpgradeComplete);

            mName = pNameKey;
            mCost = pCost;
            mBuildTime = pBuildTime;
            mUnlockCondition = pUnlockCondition;
            mUnlockByDefault = pUnlockByDefault;
            mUnlockByPay = pUnlockByPay;
        }

        public override void postLoad()
        {
            base.postLoad();
            // A building unlocked by default is raised to rank 1 after loading if its saved rank
            // is still 0.
            if (mUnlockByDefault && rank == 0)
            {
                RankUp();
            }
        }

        /// <summary>
        /// Checks run in this order: the cheat flag, any building in the group already upgrading,
        /// max rank or locked without pay-unlock, brick affordability, then each listed
        /// requirement. Required ids not found in the group are skipped. With requirement ids {1,
        /// 3} and levels {2, 0}, building 1 at rank 1 blocks the upgrade.
        /// </summary>
        public bool CanUpgrade() //not whole city requirement (temple lv, palace lv, ...)
        {
            if (DevSetting.CheatBuilding)
            {
                return true;
            }
            BuildingGroup buildingGroup = gameData.buildingGroup;
            if (buildingGroup.IsUpgrading())
            {
                return false; //stop when current is upgrading
            }

            if (IsMaxRank() || (!IsUnlocked() && !mUnlockByPay))
            {
                return false; //can not update if max rank or not unlock yet
            }

            if (!gameData.currencyGroup.canPayBrick(GetUpgradeCost()))
            {
                return false;
            }

            BuildingRequirement requirement = mUnlockCondition[rank];
            bool resultCheck = true;
            for (int i = 0; i < requirement.buildingId.Length; i++)
            {
                BuildingData requiredBuildingData = buildingGroup.GetBuildingById(requirement.buildingId[i]);
                if (requiredBuildingData != null)
                {
                    if (requiredBuildingData.rank < requirement.levelRequired[i])
                    {
                        resultCheck = false;
                        break;
                    }
                }
            }

            return resultCheck;
        }

        public bool CanPayToUnlock()
        {
            if (DevSetting.CheatBuilding)
            {
                return true;
            }
            return mUnlockByPay;
        }

        /// <summary>
        /// Each found required building becomes one coloured line, red when its rank is below the
        /// needed level and green otherwise; when none is found the result is an empty string
        /// rather than the bare heading.
        /// </summary>
        public string GetUpgradeRequirementMessage()
        {
            BuildingGroup buildingGroup = gameData.buildingGroup;
            if (IsMaxRank())
            {
                return "MAX RANK";
            }

            int totalRequirement = 0;
            StringBuilder sb = new StringBuilder();
            sb.Append("Requirements\n");
            BuildingRequirement requirement = mUnlockCondition[rank];
            for (int i = 0; i < requirement.buildingId.Length; i++)
            {
                BuildingData requiredBuildingData = buildingGroup.GetBuildingById(requirement.buildingId[i]);
                if (requiredBuildingData != null)
                {
                    sb.Append(string.Format("<color={2}>{0} rank {1}</color>\n", requiredBuildingData.GetName(), requirement.levelRequired[i], requiredBuildingData.rank < requirement.levelRequired[i] ? "#FF2B2BFF" : "#00FF6BFF"));
                    totalRequirement++;
                }
            }

            if (totalRequirement == 0)
            {
                sb.Clear();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns -1 at max rank, otherwise the cost of the step from the current rank.
        /// </summary>
        public int GetUpgradeCost()
        {
            if (IsMaxRank())
            {
                return -1;
            }

            return mCost[rank];
        }

        public int GetUpgradeTime()
        {
            if (IsMaxRank())
            {
                return -1;
            }

            return mBuildTime[rank];
        }

        /// <summary>
        /// The flag must be set before the zero-time branch runs, because OnUpgradeComplete clears
        /// it there; in that branch the rank has already risen when onStartUpgrade is raised.
        /// </summary>
        public virtual bool Upgrade()
        {
            if (CanUpgrade())
            {
                mIsUpgrading.setValue(true);
                gameData.currencyGroup.payBrick(GetUpgradeCost());
                if (mBuildTime[rank] > 0)
                {
                    mUpgradeTimer.start(mBuildTime[rank]);
                }
                else
                {
                    OnUpgradeComplete(null, 0);
                }
                onStartUpgrade.Raise();
                return true;
            }

            return false;
        }

        public bool InstantFinish()
        {
            if (isUpgrading)
            {
                CurrencyGroup currencyGroup = gameData.currencyGroup;
                // Charges gems for the whole remaining time before marking the timer finished.
                if (gameData.currencyGroup.payGem(GetInstantFinishCost()))
                {
                    mUpgradeTimer.markFinished();
                    return true;
                }
            }

            return false;
        }

        public bool SpeedUpgrade(bool pFree)
        {
            if (isUpgrading)
            {
                if (pFree || this.gameData.currencyGroup.payGem(GetSpeedUpradeCost()))
                {
                    // Skips 15 minutes of the timer; pFree bypasses the gem charge.
                    mUpgradeTimer.passSeconds(15 * 60);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlocking costs nothing and goes through OnUpgradeComplete, so a locked building reaches
        /// rank 1 with the same events as an upgrade, plus BuildingUnlockedEvent.
        /// </summary>
        public void Unlock()
        {
            if (!IsUnlocked())
            {
                OnUpgradeComplete(null, 0);
                RGame.raiseEvent(new BuildingUnlockedEvent(getId()));
            }
        }

        public virtual bool CancelUpgrading()
        {
            if (isUpgrading)
            {
                mUpgradeTimer.stop();
                mIsUpgrading.setValue(false);
                // The rank does not change while upgrading, so GetUpgradeCost returns the same
                // amount that Upgrade paid.
                gameData.currencyGroup.addBrick(GetUpgradeCost());
                onCancelUpgrade.Raise();
                return true;
            }

            return false;
        }

        public string GetName()
        {
            return mName;
        }

        public string GetDefaultName()
        {
            return mName;
        }

        public bool IsUnlocked()
        {
            return rank > 0;
        }

        public long GetUpgradeRemainSeconds()
        {
            return mUpgradeTimer.getRemainSeconds();
        }

        /// <summary>
        /// Null tables, as given to the rooftop, mean the building is always at max rank.
        /// </summary>
        public bool IsMaxRank()
        {
            if (mUnlockCondition == null)
            {
                return true;
            }

            return rank >= mUnlockCondition.Length; //0 based
        }

        public int GetInstantFinishCost()
        {
            long remainSeconds = mUpgradeTimer.getRemainSeconds();
            return CalcGemToInstantFinish(remainSeconds);
        }

        /// <summary>
        /// Prices at most 15 minutes, clamped to the remaining time: 10 minutes left is 2 blocks,
        /// 50 gems; 40 minutes left prices 900 s, 3 blocks, 75 gems.
        /// </summary>
        public int GetSpeedUpradeCost()
        {
            long remainSeconds = mUpgradeTimer.getRemainSeconds();
            long speedUpSeconds = 15 * 60;
            if (speedUpSeconds > remainSeconds)
            {
                speedUpSeconds = remainSeconds;
            }

            var gameData = this.gameData;
            CurrencyGroup currencyGroup = gameData.currencyGroup;
            return CalcGemToInstantFinish(speedUpSeconds);
        }

        public BuildingRequirement GetNextUpgradeRequirement()
        {
            return mUnlockCondition[rank];
        }

        public bool CanSpeedUpByAds()
        {
            if (!isUpgrading)
            {
                return false;
            }

            DateTime? current = ServerManager.GetCurrentTime();
            if (current == null)
            {
                return false;
            }

            // Needs server time and more than 10 minutes since the last recorded ad; without
            // server time it returns false.
            return (current.Value - lastTimeWatchAd).TotalSeconds > 10 * 60;
        }

        private void RankUp()
        {
            mRank.addValue(1);
            onRankChanged.Raise();
            RGame.raiseEvent(new BuildingRankUpEvent(getId()));
        }

        protected virtual void OnUpgradeComplete(TimerTask task, long secondsRemain)
        {
            RankUp();
            mIsUpgrading.setValue(false);
            onUpgradeCompleted.Raise();
        }

        /// <summary>
        /// Charges 25 gems per started 5-minute block: 0 s costs 0, 300 s costs 25, 301 s costs 50.
        /// </summary>
        private int CalcGemToInstantFinish(long pSecondsRemain)
        {
            int counter = 0;
            while (pSecondsRemain > 0)
            {
                pSecondsRemain -= 5 * 60;
                counter++;
            }

            return counter * 25;
        }

        /// <summary>
        /// Parallel arrays: building buildingId[i] must reach rank levelRequired[i].
        /// </summary>
        public struct BuildingRequirement
        {
            public int[] buildingId;
            public int[] levelRequired;

            public BuildingRequirement(int[] pBuildingId, int[] pLevelRequired)
            {
                buildingId = pBuildingId;
                levelRequired = pLevelRequired;
            }
        }
    }
}
