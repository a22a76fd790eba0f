/*
 * Builds every building from text assets at construction and keeps each as a child of one data
 * group, beside a timer that spaces out hidden gifts. Data/Buildings supplies each building's id,
 * name and unlock flags. The per-building tables supply one row per rank, which each Init method
 * splits into parallel arrays of cost, build time, a two-pair requirement and building-specific
 * values. Lookups by id or index, the upgrading check and unlocking all scan the same child group.
 * Gifts are offered while the countdown is idle, and taking one restarts it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utilities.Common;

namespace BraleVex
{
    /// <summary>
    /// Hold and manage state for all buildings, able to check any upgrading progress for the city
    /// </summary>
    public class BuildingGroup : ralderix.DataGroup
    {
        /// <summary>
        /// Child group, id 0, holding the buildings.
        /// </summary>
        private ralderix.DataGroup mBuildingsGroup;
        /// <summary>
        /// Child timer, id 1; while it runs, HasGift is false.
        /// </summary>
        private ralderix.TimerTask mGiftCountdown;

        public List<BuildingDefinition> buildings { get; private set; }

        /// <summary>
        /// The rooftop has no rank tables, so it is always at max rank.
        /// </summary>
        public BuildingData rooftop { get; private set; }
        public BuildingCastleData castleData { get; private set; }
        public BuildingTavernData tavernData { get; private set; }
        public BuildingBlacksmithData blacksmithData { get; private set; }
        public BuildingMagicLabData magicLabData { get; private set; }
        public BuildingMineData mineData { get; private set; }

        public BuildingGroup(int pId) : base(pId)
        {
            // InitBuildingList has to run first, because every later Init reads its definitions
            // through GetBuildingDef; each definition id from 0 to 5 must be present or that Init
            // fails on a null definition.
            mBuildingsGroup = this.addData( new ralderix.DataGroup(0));
            mGiftCountdown = addData(new ralderix.TimerTask(1, ralderix.RGame.getInstance().getTimerTaskManager(), false));
            InitBuildingList();
            InitRooftop();
            InitCastle();
            InitTavern();
            InitBlacksmith();
            InitMagicLab();
            InitMine();
        }

        public BuildingData GetBuildingById(int pId)
        {
            return mBuildingsGroup.getDataById<BuildingData>(pId);
        }

        public BuildingData GetBuildingByIndex(int pIndex)
        {
            return mBuildingsGroup.getDataByIndex<BuildingData>(pIndex);
        }

        public int GetTotalBuildings()
        {
            return mBuildingsGroup.size();
        }

        /// <summary>
        /// Because CanUpgrade returns false while this is true, at most one building upgrades at a
        /// time; GetUpgradingBuilding returns the first one found.
        /// </summary>
        public bool IsUpgrading() //check whether has building in upgrading process
        {
            foreach (var building in mBuildingsGroup.getChildDatas())
            {
                BuildingData buildingData = building as BuildingData;
                if (buildingData != null && buildingData.isUpgrading)
                {
                    return true;
                }
            }

            return false;
        }

        public BuildingData GetUpgradingBuilding()
        {
            foreach (var building in mBuildingsGroup.getChildDatas())
            {
                BuildingData buildingData = building as BuildingData;
                if (buildingData != null && buildingData.isUpgrading)
                {
                    return buildingData;
                }
            }

            return null;
        }

        /// <summary>
        /// True when the countdown is idle and the gift group can produce a building gift; nothing
        /// is taken or started here.
        /// </summary>
        public bool HasGift()
        {
            return !mGiftCountdown.isRunning() && GameData.getInstance().giftGroup.RandomizeBuildingGift() != null;
        }

        public RewardInfo TakeGift(int pBuildingId)
        {
            // The countdown restarts for 150 to 299 seconds, since the integer Range excludes its
            // maximum. It restarts before the gift roll, so it runs even when no gift comes back.
            mGiftCountdown.start(UnityEngine.Random.Range(150, 300));
            GiftData giftData = GameData.getInstance().giftGroup.RandomizeBuildingGift();
            if (giftData != null)
            {
                ralderix.RGame.raiseEvent(new OpenHiddenObject(pBuildingId));
                GiftDefinition baseData = giftData.baseData;
                // The gift's reward fields become a RewardInfo with 0 as its last argument and are
                // collected at once.
                return LogicGeneral.CollectReward(new RewardInfo(baseData.rewardType, baseData.rewardId, baseData.rewardAmount, baseData.rewardRarity, 0f));
            }

            return null;
        }

        /// <summary>
        /// An id not in the group does nothing; a match goes through BuildingData.Unlock, which
        /// ignores buildings already unlocked.
        /// </summary>
        public void UnlockBuilding(int pId)
        {
            foreach (var building in mBuildingsGroup.getChildDatas())
            {
                if (building.getId() == pId)
                {
                    ((BuildingData)building).Unlock();
                    break;
                }
            }
        }

        /// <summary>
        /// Returns a new list on each call, in child order; every child this class adds is a
        /// BuildingData, so the cast holds for them.
        /// </summary>
        public List<BuildingData> GetBuildings()
        {
            List<BuildingData> result = new List<BuildingData>();
            foreach (var building in mBuildingsGroup.getChildDatas())
            {
                result.Add((BuildingData) building);
            }

            return result;
        }

        private void InitBuildingList()
        {
            string text = ParserUtils.getTextContent("Data/Buildings", true);
            buildings = JsonHelper.getJsonList<BuildingDefinition>(text);
        }

        private void InitRooftop()
        {
            var rooftopDef = GetBuildingDef(0);
            // Null cost, time and requirement tables make IsMaxRank true, so CanUpgrade refuses
            // the rooftop unless the cheat flag is on.
            rooftop = new BuildingData(rooftopDef.id, rooftopDef.name, null, null, null, rooftopDef.unlockByDefault, rooftopDef.unlockByPay);
            mBuildingsGroup.addData(rooftop);
        }

        private void InitCastle()
        {
            List<CastleRankDataHelper> castleRankData = JsonHelper.getJsonList<CastleRankDataHelper>(ParserUtils.getTextContent("Data/Castle", true));
            int[] cost = new int[castleRankData.Count];
            int[] buildTime = new int[castleRankData.Count];
            int[] maxOfflineSeconds = new int[castleRankData.Count];
            BuildingData.BuildingRequirement[] unlockConditions = new BuildingData.BuildingRequirement[castleRankData.Count];

            // Row i gives the cost, build time and requirements of the step from rank i to i + 1.
            // GetMaxOfflineSeconds reads maxOfflineSeconds at the rank itself, so row i's offline
            // cap applies at rank i.
            for (int i = 0; i < castleRankData.Count; i++)
            {
                CastleRankDataHelper rankData = castleRankData[i];
                cost[i] = rankData.Cost;
                buildTime[i] = rankData.BuildTime;
                maxOfflineSeconds[i] = rankData.MaxOfflineSeconds;

                // Every rank requirement has exactly two building and level pairs, taken from the
                // fields numbered 1 and 2.
                int[] buildingId = new int[] {rankData.Requirement1, rankData.Requirement2};
                int[] levelRequired = new int[] {rankData.Level1, rankData.Level2};
                unlockConditions[i] = new BuildingData.BuildingRequirement(buildingId, levelRequired);
            }

            var castleDef = GetBuildingDef(1);
            castleData = new BuildingCastleData(castleDef.id, castleDef.name, cost, buildTime, maxOfflineSeconds, unlockConditions, 
                castleDef.unlockByDefault, castleDef.unlockByPay);
            mBuildingsGroup.addData(castleData);
        }

        private void InitTavern()
        {
            List<TavernRankDataHelper> tavernRankData = JsonHelper.getJsonList<TavernRankDataHelper>(ParserUtils.getTextContent("Data/Tavern", true));
            int[] cost = new int[tavernRankData.Count];
            int[] buildTime = new int[tavernRankData.Count];
            BuildingData.BuildingRequirement[] unlockConditions = new BuildingData.BuildingRequirement[tavernRankData.Count];
            int[] hireMax = new int[tavernRankData.Count];

            // Same per-rank splitting as the castle, adding each row's HeroesRankMax.
            for (int i = 0; i < tavernRankData.Count; i++)
            {
                TavernRankDataHelper rankData = tavernRankData[i];
                hireMax[i] = rankData.HeroesRankMax;
                cost[i] = rankData.Cost;
                buildTime[i] = rankData.BuildTime;

                int[] buildingId = new int[] { rankData.Requirement1, rankData.Requirement2};
                int[] levelRequired = new int[] { rankData.Level1, rankData.Level2};
                unlockConditions[i] = new BuildingData.BuildingRequirement(buildingId, levelRequired);
            }

            var tavernDef = GetBuildingDef(2);
            tavernData = new BuildingTavernData(tavernDef.id, tavernDef.name, cost, buildTime, unlockConditions, hireMax, 
                tavernDef.unlockByDefault, tavernDef.unlockByPay);
            mBuildingsGroup.addData(tavernData);
        }

        private void InitBlacksmith()
        {
            List<BlacksmithRankDataHelper> blacksmithRankData = JsonHelper.getJsonList<BlacksmithRankDataHelper>(ParserUtils.getTextContent("Data/Blacksmith", true));
            int[] cost = new int[blacksmithRankData.Count];
            int[] buildTime = new int[blacksmithRankData.Count];
            BuildingData.BuildingRequirement[] unlockConditions = new BuildingData.BuildingRequirement[blacksmithRankData.Count];
            int[] breakSlot = new int[blacksmithRankData.Count];
            int[] craftSlot = new int[blacksmithRankData.Count];

            // Row i's slot counts are what GetBreakSlotAtRank and GetCraftSlotAtRank return at
            // rank i + 1, the rank that row i's upgrade reaches.
            for (int i = 0; i < blacksmithRankData.Count; i++)
            {
                BlacksmithRankDataHelper rankData = blacksmithRankData[i];
                breakSlot[i] = rankData.BreakSlot;
                craftSlot[i] = rankData.CraftSlot;
                cost[i] = rankData.Cost;
                buildTime[i] = rankData.BuildTime;

                int[] buildingId = new int[] { rankData.Requirement1, rankData.Requirement2};
                int[] levelRequired = new int[] { rankData.Level1, rankData.Level2};
                unlockConditions[i] = new BuildingData.BuildingRequirement(buildingId, levelRequired);
            }

            var blacksmithDef = GetBuildingDef(3);
            blacksmithData = new BuildingBlacksmithData(blacksmithDef.id, blacksmithDef.name, cost, buildTime, unlockConditions, breakSlot, 
                craftSlot, blacksmithDef.unlockByDefault, blacksmithDef.unlockByPay);
            mBuildingsGroup.addData(blacksmithData);
        }

        private void InitMagicLab()
        {
            // The magic lab's rows come from Data/Museum; its two slot arrays follow the same rank
            // i + 1 mapping as the blacksmith's.
            List<MagicLabRankDataHelper> magicLabRankData = JsonHelper.getJsonList<MagicLabRankDataHelper>(ParserUtils.getTextContent("Data/Museum", true));
            int[] cost = new int[magicLabRankData.Count];
            int[] buildTime = new int[magicLabRankData.Count];
            BuildingData.BuildingRequirement[] unlockConditions = new BuildingData.BuildingRequirement[magicLabRankData.Count];
            int[] normalArtifactSlot = new int[magicLabRankData.Count];
            int[] mythicalArtifactSlot = new int[magicLabRankData.Count];

            for (int i = 0; i < magicLabRankData.Count; i++)
            {
                MagicLabRankDataHelper rankData = magicLabRankData[i];
                normalArtifactSlot[i] = rankData.ArtifactSlot;
                mythicalArtifactSlot[i] = rankData.MythicalArtifactSlot;
                cost[i] = rankData.Cost;
                buildTime[i] = rankData.BuildTime;

                int[] buildingId = new int[] { rankData.Requirement1, rankData.Requirement2 };
                int[] levelRequired = new int[] { rankData.Level1, rankData.Level2 };
                unlockConditions[i] = new BuildingData.BuildingRequirement(buildingId, levelRequired);
            }

            var magicLabDef = GetBuildingDef(4);
            magicLabData = new BuildingMagicLabData(magicLabDef.id, magicLabDef.name, cost, buildTime, unlockConditions,
                normalArtifactSlot, mythicalArtifactSlot, magicLabDef.unlockByDefault, magicLabDef.unlockByPay);
            mBuildingsGroup.addData(magicLabData);
        }

        private void InitMine()
        {
            List<MineRankDataHelper> mineRankData = JsonHelper.getJsonList<MineRankDataHelper>(ParserUtils.getTextContent("Data/Mine", true));
            int[] cost = new int[mineRankData.Count];
            int[] buildTime = new int[mineRankData.Count];
            BuildingData.BuildingRequirement[] unlockConditions = new BuildingData.BuildingRequirement[mineRankData.Count];
            int[] resource1MiningRate = new int[mineRankData.Count];
            int[] resource1MiningTime = new int[mineRankData.Count];
            int[] resource2MiningRate = new int[mineRankData.Count];
            int[] resource2MiningTime = new int[mineRankData.Count];
            int[] resource3MiningRate = new int[mineRankData.Count];
            int[] resource3MiningTime = new int[mineRankData.Count];
            int[] miners = new int[mineRankData.Count];

            // Each row gives three rate and time pairs and a miner count, copied into seven
            // parallel arrays that BuildingMineData receives in this order.
            for (int i = 0; i < mineRankData.Count; i++)
            {
                MineRankDataHelper rankData = mineRankData[i];
                resource1MiningRate[i] = rankData.Resource1MiningRate;
                resource1MiningTime[i] = rankData.Resource1MiningTime;
                resource2MiningRate[i] = rankData.Resource2MiningRate;
                resource2MiningTime[i] = rankData.Resource2MiningTime;
                resource3MiningRate[i] = rankData.Resource3MiningRate;
                resource3MiningTime[i] = rankData.Resource3MiningTime;
                miners[i] = rankData.NumberMiner;

                cost[i] = rankData.Cost;
                buildTime[i] = rankData.BuildTime;

                int[] buildingId = new int[] { rankData.Requirement1, rankData.Requirement2 };
                int[] levelRequired = new int[] { rankData.Level1, rankData.Level2 };
                unlockConditions[i] = new BuildingData.BuildingRequirement(buildingId, levelRequired);
            }

            var mineDef = GetBuildingDef(5);
            mineData = new BuildingMineData(mineDef.id, mineDef.name, cost, buildTime, unlockConditions,
                resource1MiningRate, resource1MiningTime, resource2MiningRate, resource2MiningTime,
                resource3MiningRate, resource3MiningTime, miners, mineDef.unlockByDefault, mineDef.unlockByPay);
            mBuildingsGroup.addData(mineData);
        }


        /// <summary>
        /// Linear search by id; an id not in the list returns null.
        /// </summary>
        private BuildingDefinition GetBuildingDef(int pId)
        {
            foreach (BuildingDefinition buildingDefinition in buildings)
            {
                if (buildingDefinition.id == pId)
                {
                    return buildingDefinition;
                }
            }

            return null;
        }

        /// <summary>
        /// One entry of Data/Buildings; its id selects the Init method that uses it.
        /// </summary>
        [Serializable]
        public class BuildingDefinition
        {
            public int id;
            public string name;
            public bool unlockByDefault;
            public bool unlockByPay;
        }

        /// <summary>
        /// One row per blacksmith rank; InitBlacksmith copies the slot counts, requirement pairs,
        /// cost and build time.
        /// </summary>
        [Serializable]
        public struct BlacksmithRankDataHelper
        {
            public int Rank;
            public int BreakSlot;
            public int BreakSlotCapacity;
            public int CraftSlot;
            public int CraftSlotCapacity;
            public int Requirement1;
            public int Level1;
            public int Requirement2;
            public int Level2;
            public int Cost;
            public int BuildTime;
        }

        /// <summary>
        /// One row per castle rank, read by InitCastle.
        /// </summary>
        [Serializable]
        public struct CastleRankDataHelper
        {
            public int Rank;

            public int Requirement1;
            public int Level1;
            public int Requirement2;
            public int Level2;
            public int Cost;
            public int BuildTime;
            public int MaxOfflineSeconds;
        }

        /// <summary>
        /// One row per magic lab rank, read by InitMagicLab.
        /// </summary>
        [Serializable]
        public struct MagicLabRankDataHelper
        {
            public int Rank;
            public int ArtifactSlot;
            public int MythicalArtifactSlot;

            public int Requirement1;
            public int Level1;
            public int Requirement2;
            public int Level2;
            public int Cost;
            public int BuildTime;
        }

        /// <summary>
        /// One row per mine rank, read by InitMine.
        /// </summary>
        [Serializable]
        public struct MineRankDataHelper
        {
            public int Rank;
            public int Resource1MiningRate;
            public int Resource1MiningTime;
            public int Resource2MiningRate;
            public int Resource2MiningTime;
            public int Resource3MiningRate;
            public int Resource3MiningTime;

            public int Requirement1;
            public int Level1;
            public int Requirement2;
            public int Level2;
            public int Cost;
            public int BuildTime;
            public int NumberMiner;
        }

        /// <summary>
        /// One row per tavern rank, read by InitTavern.
        /// </summary>
        [Serializable]
        public struct TavernRankDataHelper
        {
            public int Rank;
            public int HeroesRankMax;

            public int Requirement1;
            public int Level1;
            public int Requirement2;
            public int Level2;
            public int Cost;
            public int BuildTime;
        }
    }
}
