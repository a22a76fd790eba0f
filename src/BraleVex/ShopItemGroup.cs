/*
 * Holds the shop's state as a tree of child data groups for chests, bundles, power-ups, normal
 * packs and flash packs, plus two timers, an unlock flag and an ad-reward counter. The constructor
 * reads JSON definition files and attaches each definition's rewards by matching ids, then wraps
 * every definition in an item object stored in its group. After loading, postLoad starts a
 * 7200-second cycle that picks one random flash pack per slot, and a 7200-second timer that
 * refills free ad rewards up to 5. The public methods look items up by id to report stock, add
 * stock, claim rewards, or list the items that can be shown.
 */
using System;
using System.Collections.Generic;
using ralderix;
using UnityEngine;

namespace BraleVex
{
    /// <summary>
    /// The numbers 0 to 9 passed to addData in the constructor identify each child within this
    /// group, so they must stay the same for lookups and stored values to keep pointing at the
    /// right child.
    /// </summary>
    public class ShopItemGroup : DataGroup
    {
        #region Json file paths
        /// <summary>
        /// Each item file is read through ParserUtils.getTextContent and paired with a rewards file
        /// whose entries are joined to items by id; bundle, normal pack and flash pack rewards all
        /// parse as PackRewardDefinition.
        /// </summary>
        private const string CHEST_PATH = "Data/Chests";
        private const string CHEST_REWARD_PATH = "Data/ChestRewards";
        private const string BUNDLE_PATH = "Data/Bundles";
        private const string BUNDLE_REWARD_PATH = "Data/BundleRewards";
        private const string POWERUP_PATH = "Data/PowerUps";
        private const string NORMAL_PACK_PATH = "Data/NormalPacks";
        private const string NORMAL_PACK_REWARDS_PATH = "Data/NormalPackRewards";
        private const string FLASH_PACK_PATH = "Data/FlashPacks";
        private const string FLASH_PACK_REWARDS_PATH = "Data/FlashPackRewards";
        #endregion

        /// <summary>
        /// Invoked only from the flash timer's finish listener; neither the first start in
        /// StartFlashRoutine nor a paid RefreshFlashDeals raises it.
        /// </summary>
        public Action onStartNewFlashDeals;

        private DataGroup mChestsGroup;
        private DataGroup mBundlesGroup;
        private DataGroup mPowerUpsGroup;
        private DataGroup mNormalPacksGroup;
        private DataGroup mFlashsGroup;
        private DataGroup mEventGroup;

        /// <summary>
        /// Runs the 7200-second cycle after which StartNewFlashDeals picks a new active pack in
        /// each slot.
        /// </summary>
        private TimerTask mFlashTimerTask;
        private BoolData mUnlocked;

        /// <summary>
        /// Built with 5 as its second argument, which matches the cap of 5 that StartAdsRewardTimer
        /// refills up to.
        /// </summary>
        private IntegerData mRemainedAdRewards;
        private TimerTask mAdRewardTimer;
        public float nextTimeAdReward;
        public bool Unlocked
        {
            get { return mUnlocked.getValue(); }
        }
        public int RemainedAdRewards
        {
            get { return mRemainedAdRewards.getValue(); }
        }

        /// <summary>
        /// The child groups are registered before the Init methods run, because each Init method
        /// adds its items into one of these groups and a null group would fail there.
        /// </summary>
        public ShopItemGroup(int pId) : base(pId)
        {
            mChestsGroup = addData(new DataGroup(0));
            mBundlesGroup = addData(new DataGroup(1));
            mPowerUpsGroup = addData(new DataGroup(2));
            mNormalPacksGroup = addData(new DataGroup(3));
            mFlashsGroup = addData(new DataGroup(4));
            mFlashTimerTask = addData(new TimerTask(5, RGame.getInstance().getTimerTaskManager(), false));
            mEventGroup = addData(new DataGroup(6));
            mUnlocked = addData(new BoolData(7));
            mAdRewardTimer = addData(new TimerTask(8, RGame.getInstance().getTimerTaskManager(), false));
            mRemainedAdRewards = addData(new IntegerData(9, 5));

            #region Init chests, bundles, powerups data
            InitChestsData();
            InitBundlesData();
            InitPowersUpItemsData();
            InitNormalPacksData();
            InitFlashPacksData();
            #endregion
        }

        /// <summary>
        /// StartFlashRoutine and StartAdsRewardTimer start their timers only when they are not
        /// running, so a timer that is already running after base.postLoad keeps its remaining time
        /// instead of restarting.
        /// </summary>
        public override void postLoad()
        {
            base.postLoad();

            StartFlashRoutine();
            StartAdsRewardTimer();

        }

        #region Chest

        /// <summary>
        /// Sorts the definitions, then for each chest gathers every reward whose chestId equals the
        /// chest id by scanning the whole rewards list. A chest with no matching rewards, or a
        /// rewards file that parses to null, ends up with an empty list rather than null. If the
        /// chest file parses to null, the group stays empty.
        /// </summary>
        void InitChestsData()
        {
            List<ChestRewardDefinition> chestsRewards = JsonHelper.getJsonList<ChestRewardDefinition>(ParserUtils.getTextContent(CHEST_REWARD_PATH));
            List<ChestDefinition> chestDefs = JsonHelper.getJsonList<ChestDefinition>(ParserUtils.getTextContent(CHEST_PATH));

            if (chestDefs != null)
            {
                chestDefs.Sort();

                for (int i = 0; i < chestDefs.Count; i++)
                {
                    chestDefs[i].rewards = new List<ChestRewardDefinition>();
                    if (chestsRewards != null)
                    {
                        for (int j = 0; j < chestsRewards.Count; j++)
                        {
                            if (chestDefs[i].id == chestsRewards[j].chestId)
                            {
                                chestDefs[i].rewards.Add(chestsRewards[j]);
                            }
                        }
                    }
                    ChestData item = new ChestData(chestDefs[i].id, chestDefs[i]);
                    mChestsGroup.addData(item);
                }
            }
        }

        internal ChestData GetChest(int pId)
        {
            return mChestsGroup.getDataById<ChestData>(pId);
        }

        /// <summary>
        /// Returns 0 for an id that has no chest, so callers cannot tell an unknown id from an
        /// empty stock.
        /// </summary>
        public int GetChestQuantity(int pChestId)
        {
            var chest = mChestsGroup.getDataById<ChestData>(pChestId);
            if (chest != null)
            {
                return chest.stockNumber;
            }

            return 0;
        }

        public void AddChestToStock(int pChestId, int pQuantity)
        {
            var chest = mChestsGroup.getDataById<ChestData>(pChestId);
            if (chest != null)
            {
                chest.AddToStock(pQuantity);
            }
        }

        /// <summary>
        /// Returns null for an unknown id; otherwise returns whatever ChestData.Claim produces.
        /// </summary>
        public List<RewardInfo> ClaimChest(int pId)
        {
            var data = mChestsGroup.getDataById<ChestData>(pId);

            if (data != null)
            {
                return data.Claim();
            }

            return null;
        }

        /// <summary>
        /// Returns the reward list built in InitChestsData, or null when no chest has this id.
        /// </summary>
        public List<ChestRewardDefinition> GetRewardOfChest(int pChestId)
        {
            var data = mChestsGroup.getDataById<ChestData>(pChestId);
            if(data != null)
            {
                return data.baseData.rewards;
            }

            return null;
        }

        /// <summary>
        /// Keeps the group's child order and drops chests whose CanShow is false.
        /// </summary>
        public List<ChestData> GetChests()
        {
            List<ChestData> result = new List<ChestData>();

            foreach (ChestData chest in mChestsGroup.getChildDatas())
            {
                if (chest.CanShow())
                {
                    result.Add(chest);
                }
            }

            return result;
        }

        /// <summary>
        /// The finish listener adds one reward while the count is below 5 and restarts the
        /// 7200-second timer only if the count is still below 5. For example, at 3 a finished timer
        /// gives 4 and starts again, while at 4 it gives 5 and stops. The final check never
        /// restarts a running timer, so calling this method again keeps the current countdown.
        /// </summary>
        public void StartAdsRewardTimer()
        {
            mAdRewardTimer.setTaskFinishListener((task, seconds) =>
            {
                if(mRemainedAdRewards.getValue() < 5)
                {
                    mRemainedAdRewards.addValue(1);
                }
                if (mRemainedAdRewards.getValue() < 5)
                {
                    mAdRewardTimer.start(7200);
                }
            });

            if (mRemainedAdRewards.getValue() < 5)
            {
                if (!mAdRewardTimer.isRunning())
                {
                    mAdRewardTimer.start(7200);
                }
            }
        }
        #endregion

        #region Bundle
        /// <summary>
        /// Same joining as InitChestsData, except that rewards are matched on packId; bundles with
        /// no matching rewards get an empty list.
        /// </summary>
        void InitBundlesData()
        {
            List<PackRewardDefinition> bundlesRewards = JsonHelper.getJsonList<PackRewardDefinition>(ParserUtils.getTextContent(BUNDLE_REWARD_PATH));
            List<PackDefinition> bundlesDefs = JsonHelper.getJsonList<PackDefinition>(ParserUtils.getTextContent(BUNDLE_PATH));

            if (bundlesDefs != null)
            {
                bundlesDefs.Sort();

                for (int i = 0; i < bundlesDefs.Count; i++)
                {
                    bundlesDefs[i].rewards = new List<PackRewardDefinition>();
                    if (bundlesRewards != null)
                    {
                        for (int j = 0; j < bundlesRewards.Count; j++)
                        {
                            if (bundlesDefs[i].id == bundlesRewards[j].packId)
                            {
                                bundlesDefs[i].rewards.Add(bundlesRewards[j]);
                            }
                        }
                    }
                    BundleData item = new BundleData(bundlesDefs[i].id, bundlesDefs[i]);
                    mBundlesGroup.addData(item);
                }
            }

        }

        /// <summary>
        /// Adds up stockNumber only for children that are active and whose id equals pId, so an
        /// inactive bundle reports 0.
        /// </summary>
        public int GetBundleQuantity(int pId)
        {
            int result = 0;
            foreach(var bundle in mBundlesGroup.getChildDatas())
            {
                BundleData data = bundle as BundleData;
                if (data.baseData.active && data.getId() == pId)
                {
                    result += data.stockNumber;
                }
            }
            return result;
        }

        public List<RewardInfo> ClaimBundle(int pId)
        {
            var data = mBundlesGroup.getDataById<BundleData>(pId);

            if (data != null)
            {
                return data.Claim();
            }

            return null;
        }

        /// <summary>
        /// With pExceptEvent true, bundles whose definition is AvailableForEvent are left out; with
        /// false, every showable bundle is returned.
        /// </summary>
        public List<BundleData> GetBundles(bool pExceptEvent)
        {
            List<BundleData> result = new List<BundleData>();

            foreach(BundleData bundle in mBundlesGroup.getChildDatas())
            {
                if (bundle.CanShow())
                {
                    if(!pExceptEvent || (pExceptEvent && !bundle.baseData.AvailableForEvent()))
                    {
                        result.Add(bundle);
                    }
                }
            }

            return result;
        }


        public void AddBundlePack(int pId, int pAmount)
        {
            var bundle = mBundlesGroup.getDataById<BundleData>(pId);
            if (bundle != null)
            {
                bundle.AddToStock(pAmount);
            }
        }

        public BundleData GetBundle(int pId)
        {
            return mBundlesGroup.getDataById<BundleData>(pId);
        }

        /// <summary>
        /// Returns the first bundle in child order whose main reward has the given type and id,
        /// whether or not it can be shown; null when none matches or when a bundle has no main
        /// reward.
        /// </summary>
        public BundleData FindBundlePackByReward(int pRewardType, int pRewardId)
        {
            foreach (BundleData bundle in mBundlesGroup.getChildDatas())
            {
                PackRewardDefinition mainReward = bundle.baseData.GetMainReward();
                if (mainReward != null
                    && mainReward.rewardType == pRewardType && mainReward.rewardId == pRewardId)
                {
                    return bundle;
                }
            }
            return null;
        }

        #endregion

        #region Power ups

        /// <summary>
        /// Power-ups have no separate rewards file; each sorted definition becomes one PowerUpData
        /// under its own id.
        /// </summary>
        private void InitPowersUpItemsData()
        {
            List<PowerUpDefinition> list = JsonHelper.getJsonList<PowerUpDefinition>(ParserUtils.getTextContent(POWERUP_PATH));

            if (list != null)
            {
                list.Sort();

                for (int i = 0; i < list.Count; i++)
                {
                    PowerUpData item = new PowerUpData(list[i].id, list[i]);
                    mPowerUpsGroup.addData(item);
                }
            }
        }

        public int GetPowerUpItemQuantity(int pId)
        {
            return mPowerUpsGroup.getDataById<PowerUpData>(pId).stockNumber;
        }

        public PowerUpData GetPowerUp(int pId)
        {
            return mPowerUpsGroup.getDataById<PowerUpData>(pId);
        }

        public List<RewardInfo> ClaimPowerUpItem(int pId)
        {
            var data = mPowerUpsGroup.getDataById<PowerUpData>(pId);

            if (data != null)
            {
                return data.Claim();
            }

            return null;
        }

        /// <summary>
        /// With pOnlyUnlocked false, every power-up is returned; with true, only those whose
        /// Unlocked is set.
        /// </summary>
        public List<PowerUpData> GetPowerUps(bool pOnlyUnlocked)
        {
            List<PowerUpData> result = new List<PowerUpData>();

            foreach(PowerUpData powerUp in mPowerUpsGroup.getChildDatas())
            {
                if(pOnlyUnlocked && powerUp.Unlocked)
                {
                    result.Add(powerUp);
                }
                else if(!pOnlyUnlocked)
                {
                    result.Add(powerUp);
                }
            }

            return result;
        }
        /// <summary>
        /// Same unlocked filter as GetPowerUps, but keeps only power-ups whose definition gameMode
        /// equals pMode.
        /// </summary>
        public List<PowerUpData> GetPowerups(bool pOnlyUnlocked, int pMode)
        {
            List<PowerUpData> result = new List<PowerUpData>();

            foreach (PowerUpData powerUp in mPowerUpsGroup.getChildDatas())
            {
                if(powerUp.baseData.gameMode == pMode)
                {
                    if ((pOnlyUnlocked && powerUp.Unlocked) || !pOnlyUnlocked)
                    {
                        result.Add(powerUp);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Passes false to Unlock, while UnlockPowerUp passes true for a single id.
        /// </summary>
        public void UnlockAllPowerUps()
        {
            foreach (PowerUpData powerUp in mPowerUpsGroup.getChildDatas())
            {
                powerUp.Unlock(false);
            }
        }

        internal void AddPowerUp(int pId, int pAmount)
        {
            var powerUp = mPowerUpsGroup.getDataById<PowerUpData>(pId);
            if (powerUp != null)
            {
                powerUp.AddToStock(pAmount);
            }
        }

        internal void UnlockPowerUp(int pId)
        {
            var powerUp = mPowerUpsGroup.getDataById<PowerUpData>(pId);
            if (powerUp != null)
            {
                powerUp.Unlock(true);
            }
        }

        /// <summary>
        /// Unknown ids are ignored; otherwise the amount goes to PowerUpData.AddDuration.
        /// </summary>
        internal void AddPowerUpDuration(int pId, int pAmount)
        {
            PowerUpData powerUp = mPowerUpsGroup.getDataById<PowerUpData>(pId);
            if (powerUp != null)
            {
                powerUp.AddDuration(pAmount);
            }
        }

        /// <summary>
        /// Stops at the first unlocked power-up, so it returns false only after checking every
        /// child, including when the group is empty.
        /// </summary>
        public bool HasAnyUnlockedPowerUp()
        {
            foreach (PowerUpData powerUp in mPowerUpsGroup.getChildDatas())
            {
                if(powerUp.Unlocked)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Normal Pack

        /// <summary>
        /// Builds normal packs the same way as bundles: sorted definitions, with rewards joined on
        /// packId.
        /// </summary>
        private void InitNormalPacksData()
        {
            List<PackRewardDefinition> packRewards = JsonHelper.getJsonList<PackRewardDefinition>(ParserUtils.getTextContent(NORMAL_PACK_REWARDS_PATH));
            List<PackDefinition> packDefs = JsonHelper.getJsonList<PackDefinition>(ParserUtils.getTextContent(NORMAL_PACK_PATH));

            if (packDefs != null)
            {
                packDefs.Sort();
                for (int i = 0; i < packDefs.Count; i++)
                {
                    packDefs[i].rewards = new List<PackRewardDefinition>();
                    if (packRewards != null)
                    {
                        for (int j = 0; j < packRewards.Count; j++)
                        {
                            if (packDefs[i].id == packRewards[j].packId)
                            {
                                packDefs[i].rewards.Add(packRewards[j]);
                            }
                        }
                    }

                    NormalPackData item = new NormalPackData(packDefs[i].id, packDefs[i]);
                    mNormalPacksGroup.addData(item);
                }
            }
        }

        /// <summary>
        /// Sets the flag that Unlocked reads; nothing in this class sets it back to false.
        /// </summary>
        public void UnlockFeature()
        {
            mUnlocked.setValue(true);
        }


        /// <summary>
        /// Returns null for an unknown id; otherwise the result of NormalPackData.Claim.
        /// </summary>
        public List<RewardInfo> ClaimNormalPack(int pId)
        {
            var data = mNormalPacksGroup.getDataById<NormalPackData>(pId);
            if (data != null)
            {
                return data.Claim();
            }

            return null;
        }

        public void AddNormalPack(int pId, int pAmount)
        {
            var normalPack = mNormalPacksGroup.getDataById<NormalPackData>(pId);
            if (normalPack != null)
            {
                normalPack.AddToStock(pAmount);
            }
        }

        /// <summary>
        /// Same event filter as GetBundles: pExceptEvent true drops packs whose definition is
        /// AvailableForEvent.
        /// </summary>
        public List<NormalPackData> GetNormalPacks(bool pExceptEvent)
        {
            List<NormalPackData> result = new List<NormalPackData>();

            foreach (NormalPackData normalPack in mNormalPacksGroup.getChildDatas())
            {
                if (normalPack.CanShow())
                {
                    if(!pExceptEvent || (pExceptEvent && !normalPack.baseData.AvailableForEvent()))
                    {
                        result.Add(normalPack);
                    }
                }
            }

            return result;
        }

        public NormalPackData GetNormalPack(int pId)
        {
            return mNormalPacksGroup.getDataById<NormalPackData>(pId);
        }



        private float GetAdsRewardCountdown()
        {
            return mAdRewardTimer.getRemainSeconds();
        }

        /// <summary>
        /// Lowers the count by one, then StartAdsRewardTimer starts the countdown only if it is not
        /// already running. Going from 5 to 4 starts a fresh 7200-second timer, while going from 3
        /// to 2 leaves the running countdown as it is.
        /// </summary>
        public void GetFreeReward()
        {
            mRemainedAdRewards.addValue(-1);
            StartAdsRewardTimer();
        }

        /// <summary>
        /// Returns the first normal pack in child order whose main reward matches the given type
        /// and id, or null.
        /// </summary>
        public NormalPackData FindNormalPackByReward(int pRewardType, int pRewardId)
        {
            foreach (NormalPackData normalPack in mNormalPacksGroup.getChildDatas())
            {
                PackRewardDefinition mainReward = normalPack.baseData.GetMainReward();
                if (mainReward != null
                    && mainReward.rewardType == pRewardType && mainReward.rewardId == pRewardId)
                {
                    return normalPack;
                }
            }
            return null;
        }
        #endregion

        #region Flash deal

        /// <summary>
        /// Unlike the other Init methods, this one does not sort the definitions, so flash packs
        /// keep their file order, which is also the order in which StartNewFlashDeals groups them
        /// by slot.
        /// </summary>
        private void InitFlashPacksData()
        {
            List<PackRewardDefinition> packRewards = JsonHelper.getJsonList<PackRewardDefinition>(ParserUtils.getTextContent(FLASH_PACK_REWARDS_PATH));
            List<FlashPackDefinition> packDefs = JsonHelper.getJsonList<FlashPackDefinition>(ParserUtils.getTextContent(FLASH_PACK_PATH));

            if (packDefs != null)
            {
                for (int i = 0; i < packDefs.Count; i++)
                {
                    packDefs[i].rewards = new List<PackRewardDefinition>();
                    if (packRewards != null)
                    {
                        for (int j = 0; j < packRewards.Count; j++)
                        {
                            if (packDefs[i].id == packRewards[j].packId)
                            {
                                packDefs[i].rewards.Add(packRewards[j]);
                            }
                        }
                    }

                    FlashPackData item = new FlashPackData(packDefs[i].id, packDefs[i]);
                    mFlashsGroup.addData(item);
                }
            }
        }
        /// <summary>
        /// When no timer is running, it starts a 7200-second cycle and picks deals at once. The
        /// finish listener then restarts the cycle, picks new deals and raises
        /// onStartNewFlashDeals, so deals rotate every 7200 seconds for as long as the listener
        /// stays set.
        /// </summary>
        void StartFlashRoutine()
        {
            if (!mFlashTimerTask.isRunning())
            {
                mFlashTimerTask.start(7200);
                StartNewFlashDeals();
            }

            mFlashTimerTask.setTaskFinishListener((task, remainSeconds) =>
            {
                mFlashTimerTask.start(7200);
                StartNewFlashDeals();
                if(onStartNewFlashDeals != null)
                {
                    onStartNewFlashDeals();
                }
            });
        }

        /// <summary>
        /// Groups the flash packs by their definition slot, then activates exactly one pack in each
        /// slot and deactivates the others. UnityEngine.Random.Range with int arguments excludes
        /// the upper bound, so a slot with 3 packs draws an index of 0, 1 or 2, each equally
        /// likely. The slot map is rebuilt on every call.
        /// </summary>
        void StartNewFlashDeals()
        {
            Dictionary<int, List<FlashPackData>> packSets = new Dictionary<int, List<FlashPackData>>();

            foreach(FlashPackData pack in mFlashsGroup.getChildDatas())
            {
                if (!packSets.ContainsKey(pack.baseData.slot))
                {
                    packSets.Add(pack.baseData.slot, new List<FlashPackData>());
                }

                packSets[pack.baseData.slot].Add(pack);
            }

            foreach(var set in packSets)
            {
                int activePack = UnityEngine.Random.Range(0, set.Value.Count);
                for(int i = 0; i < set.Value.Count; i++)
                {
                    if(i == activePack)
                    {
                        set.Value[i].Active(true);
                    }
                    else
                    {
                        set.Value[i].Active(false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without charging when the player cannot pay the cost. Otherwise it pays 15
        /// gems, restarts the cycle at a full 7200 seconds and picks new deals, without raising
        /// onStartNewFlashDeals.
        /// </summary>
        public bool RefreshFlashDeals()
        {
            if (!CanRefreshFlash())
            {
                return false;
            }
            GameData.getInstance().currencyGroup.payGem(GetRefreshFlashCost());
            mFlashTimerTask.start(7200);
            StartNewFlashDeals();
            return true;
        }

        /// <summary>
        /// Lists showable flash packs, leaving out those AvailableForEvent when pExceptEvent is
        /// true.
        /// </summary>
        public List<FlashPackData> GetFlashPacks(bool pExceptEvent)
        {
            List<FlashPackData> result = new List<FlashPackData>();

            foreach (FlashPackData flashPack in mFlashsGroup.getChildDatas())
            {
                if (flashPack.CanShow())
                {
                    if(!pExceptEvent || (pExceptEvent && !flashPack.baseData.AvailableForEvent()))
                    {
                        result.Add(flashPack);
                    }
                }
            }

            return result;
        }

        public float GetFlashRemainDuration()
        {
            return mFlashTimerTask.getRemainSeconds();
        }

        /// <summary>
        /// Asks the currency group whether GetRefreshFlashCost gems can be paid; RefreshFlashDeals
        /// relies on this check before paying.
        /// </summary>
        public bool CanRefreshFlash()
        {
            if(GameData.getInstance().currencyGroup.canPayGem(GetRefreshFlashCost()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both CanRefreshFlash and RefreshFlashDeals read the cost here, so the amount checked
        /// always equals the amount paid.
        /// </summary>
        public int GetRefreshFlashCost()
        {
            return 15;
        }

        internal void AddFlashPack(int pId, int pAmount)
        {
            var flash = mFlashsGroup.getDataById<FlashPackData>(pId);
            if (flash != null)
            {
                flash.AddToStock(pAmount);
            }
        }

        public FlashPackData GetFlashPack(int pId)
        {
            return mFlashsGroup.getDataById<FlashPackData>(pId);
        }
        /// <summary>
        /// Seconds left until the next ad reward is added by the StartAdsRewardTimer listener.
        /// </summary>
        internal float GetAdRewardCooldown()
        {
            return mAdRewardTimer.getRemainSeconds();
        }

        /// <summary>
        /// Searches every flash pack in child order, including inactive ones, and returns the first
        /// whose main reward matches the type and id, or null.
        /// </summary>
        public FlashPackData FindFlashlPackByReward(int pRewardType, int pRewardId)
        {
            foreach (FlashPackData flashPack in mFlashsGroup.getChildDatas())
            {
                PackRewardDefinition mainReward = flashPack.baseData.GetMainReward();
                if (mainReward != null
                    && mainReward.rewardType == pRewardType && mainReward.rewardId == pRewardId)
                {
                    return flashPack;
                }
            }
            return null;
        }
        #endregion

        #region Event deals
        /// <summary>
        /// Collects bundles, then normal packs, then flash packs whose definition EventType equals
        /// pEvent, in that order, without checking CanShow. Chests and power-ups are never
        /// included.
        /// </summary>
        internal List<ConsumableItemData> GetEventDeals(int pEvent)
        {
            List<ConsumableItemData> result = new List<ConsumableItemData>();

            foreach (ConsumableItemData bundle in mBundlesGroup.getChildDatas())
            {
                if (bundle.baseData.EventType == pEvent)
                {
                    result.Add(bundle);
                }
            }

            foreach (ConsumableItemData pack in mNormalPacksGroup.getChildDatas())
            {
                if (pack.baseData.EventType == pEvent)
                {
                    result.Add(pack);
                }
            }

            foreach (ConsumableItemData pack in mFlashsGroup.getChildDatas())
            {
                if (pack.baseData.EventType == pEvent)
                {
                    result.Add(pack);
                }
            }
            return result;
        }
        #endregion
    }
}
