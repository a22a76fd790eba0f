/*
 * Persisted state of one pet: collected cards, feeding progress, rank, rarity and equipped flag,
 * plus attributes copied from its PetDefinition. Rank 0 means locked. Unlock raises the rank to 1,
 * and CanUnlock reports when baseData.totalPieces cards are collected. Feeding then builds food
 * toward the next rank and carries any excess over. Skins come from the shared skin group keyed by
 * pet id. postLoad resolves the owning leader and runs CheckSkins, which unlocks skins whose
 * conditions are met and equips one unlocked skin if none is equipped.
 */
using UnityEngine;
using System.Collections.Generic;
using Utilities.Common;
using ralderix;
using System;

namespace BraleVex
{
    public class PetData : UpgradableData, IComparable<PetData>
    {
        private IntegerData mTotalCollectedCard;
        private BoolData mEquiped;
        private IntegerData mTotalFeedingValue;
        private IntegerData mRarity;
        private IntegerData mRank;

        public Action onRankChanged;

        public PetDefinition baseData
        {
            get;
            private set;
        }

        public LeaderData leaderData
        {
            get;
            private set;
        }

        public int totalCollectedCard
        {
            get
            {
                return mTotalCollectedCard.getValue();
            }
        }

        public bool equiped
        {
            get
            {
                return mEquiped.getValue();
            }
        }

        public int totalFeedingValue
        {
            get
            {
                return mTotalFeedingValue.getValue();
            }
        }

        public int rarity
        {
            get
            {
                return mRarity.getValue();
            }
        }

        public int rank
        {
            get
            {
                return mRank.getValue();
            }
        }

        /// <summary>
        /// Child ids 10 to 14 key the persisted values. Each definition attribute becomes an
        /// Attribute with its id, value, unlock, increase and max.
        /// </summary>
        public PetData(int pId, PetDefinition pBaseData) : base(pId)
        {
            baseData = pBaseData;
            mTotalCollectedCard = this.addData(new IntegerData(10));
            mTotalFeedingValue = this.addData(new IntegerData(11));
            mRarity = this.addData(new IntegerData(12));
            mRank = this.addData(new IntegerData(13));
            mEquiped = this.addData(new BoolData(14));

            for (int i = 0; i < baseData.Attributes.Count; i++)
            {
                AttributeParse attr = baseData.Attributes[i];
                getAttributes().Add(new Attribute(attr.id, attr.value, attr.unlock, attr.increase, attr.max));
            }
            mLocalization = new LocalizationGetter("PET_NAME_" + pId, baseData.name);
        }
        internal string GetName()
        {
            return mLocalization.Get();
        }
        public override void postLoad()
        {
            base.postLoad();

            leaderData = GameData.getInstance().leadersGroup.GetLeader(baseData.leaderId);

            CheckSkins();
        }

        /// <summary>
        /// Only a locked pet with the full card count qualifies.
        /// </summary>
        public bool CanUnlock()
        {
            if (rank == 0 && totalCollectedCard >= baseData.totalPieces)
            {
                return true;
            }
            return false;
        }

        public bool CanRankUp()
        {
            if (rank > 0 && totalFeedingValue >= GetNextRequiredFood())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cards are capped at totalPieces: with 8 of 10 collected, collecting 5 stores 10.
        /// </summary>
        public void Collect(int pAmount)
        {
            int totalPieces = mTotalCollectedCard.getValue() + pAmount;

            if (totalPieces > baseData.totalPieces)
            {
                totalPieces = baseData.totalPieces;
            }
            mTotalCollectedCard.setValue(totalPieces);
        }

        /// <summary>
        /// Food is paid first; if payment fails, nothing changes and false is returned. Reaching
        /// the requirement ranks up once and keeps the surplus: needing 100 with 80 stored, feeding
        /// 50 stores 30 and ranks up. At most one rank is gained per call, even if the surplus
        /// would cover the next requirement.
        /// </summary>
        public bool Feed(int pAmount)
        {
            if (GameData.getInstance().currencyGroup.payFood(pAmount))
            {
                int totalElement = mTotalFeedingValue.getValue() + pAmount;

                if (totalElement >= GetNextRequiredFood())
                {
                    int totalRemainFeed = totalElement - GetNextRequiredFood();
                    mTotalFeedingValue.setValue(totalRemainFeed);
                    RankUp();
                }
                else
                {
                    mTotalFeedingValue.setValue(totalElement);
                }
                
                return true;
            }
            return false;
        }

        /// <summary>
        /// Increments the rank, notifies onRankChanged and raises PetRankUpEvent with the pet id.
        /// </summary>
        public void RankUp()
        {
            mRank.addValue(1);
            onRankChanged.Raise();
            RGame.raiseEvent(new PetRankUpEvent(getId()));
        }

        /// <summary>
        /// Food needed for the rank after the current one.
        /// </summary>
        public int GetNextRequiredFood()
        {
            return LogicGeneral.CalcFoodToUpgradePet(rank + 1);
        }

        public bool IsUnlocked()
        {
            return rank > 0;
        }

        /// <summary>
        /// Only a pet with rank 0 or below ranks up, with no card check here; on an unlocked pet
        /// this does nothing.
        /// </summary>
        public void Unlock()
        {
            if(rank <= 0)
            {
                RankUp();
            }
        }

        public int CompareTo(PetData other)
        {
            return baseData.CompareTo(other.baseData);
        }

        private Sprite mSptIcon;

        /// <summary>
        /// The sprite is looked up once and then cached.
        /// </summary>
        public Sprite GetIcon()
        {
            if (mSptIcon != null)
            {
                return mSptIcon;
            }
            return mSptIcon = GeneralSetting.instance.GetPetIcon(getId());
        }

        public void Equip(bool pValue)
        {
            mEquiped.setValue(pValue);
        }

        private LocalizationGetter mLocalization;

        public SkinData GetEquipedSkin()
        {
            List<SkinData> skinDatas = GetSkins();
            if(skinDatas != null)
            {
                foreach(SkinData skinData in skinDatas)
                {
                    if (skinData.Equiped)
                    {
                        return skinData;
                    }
                }
            }
            return null;
        }

        public List<SkinData> GetSkins()
        {
            return GameData.getInstance().skinGroup.GetPetsSkins(getId());
        }

        /// <summary>
        /// Equips the matching skin and unequips every other one; if no id matches, all skins end
        /// up unequipped.
        /// </summary>
        public void EquipSkin(int pSkinId)
        {
            foreach (SkinData skinData in GetSkins())
            {
                skinData.Equip(skinData.getId() == pSkinId);
            }
        }

        public void UnlockAllSkins()
        {
            foreach(SkinData skin in GetSkins())
            {
                skin.Unlock();
            }
        }

        /// <summary>
        /// The rank serves as the level.
        /// </summary>
        public override int getLevel()
        {
            return mRank.getValue();
        }

        /// <summary>
        /// Condition -1 unlocks a skin unconditionally and 0 unlocks it when rank &gt;=
        /// UnlockConditionValue; other conditions are left alone here. If no skin is equipped after
        /// the pass, the first unlocked skin in list order is equipped.
        /// </summary>
        void CheckSkins()
        {
            bool hasEquipedSkin = false;
            List<SkinData> skins = GetSkins();

            if (skins == null)
            {
                return;
            }
            foreach (SkinData skinData in skins)
            {
                if (!skinData.Unlocked)
                {
                    int condition = skinData.baseData.UnlockCondition;
                    int value = skinData.baseData.UnlockConditionValue;
                    if (condition == -1)
                    {
                        skinData.Unlock();
                    }
                    else if (condition == 0)
                    {
                        if (mRank.getValue() >= value)
                        {
                            skinData.Unlock();
                        }
                    }
                }

                if (skinData.Equiped)
                {
                    hasEquipedSkin = true;
                }
            }

            if (!hasEquipedSkin)
            {
                foreach (SkinData skinData in skins)
                {
                    if (skinData.Unlocked)
                    {

                        skinData.Equip(true);
                        break;
                    }
                }
            }
        }
    }
}
