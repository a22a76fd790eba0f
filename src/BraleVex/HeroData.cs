/*
 * Tracks one hero's progression (rarity, shard-based rank, level and skill points) and derives its
 * combat stats from it. Rarity, skill points and total skill points live in IntegerData entries
 * registered with addData. Gear, skills and skins are not stored here; they are fetched by hero id
 * from GameData's groups on every call. postLoad clamps rarity, unlocks and equips skins, then
 * auto-unlocks default heroes. Evolve and RankUp spend crystals, change rarity or rank and unlock
 * skins tied to the new value, and the stat formulas read GetAttributeValue, which sums the base
 * value, all gear and any skill above level 0.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ralderix;
using Utilities.Common;

namespace BraleVex
{
    public class HeroData : CardData, IHeroData, IComparable<HeroData>
    {
        /// <summary>
        /// Raised by levelUpTo once per point granted and by SpendSkillPoint; unlock and prestige
        /// change skill points without raising it.
        /// </summary>
        public Action onSkillPointChanged;
        /// <summary>
        /// Raised by collectCard; RankUp subtracts shards without raising it.
        /// </summary>
        public Action onCollectedChanged;
        /// <summary>
        /// Raised by Evolve and Degenerate; the clamp in postLoad sets rarity without raising it.
        /// </summary>
        public Action onRarityChanged;
        public Action onRankChanged;
        /// <summary>
        /// Raised by EquipSkin when it changes the selection; CheckSkins equips a skin without
        /// raising it.
        /// </summary>
        public Action onSkinChanged;

        /// <summary>
        /// When true, postLoad unlocks the hero if it is still locked.
        /// </summary>
        private bool mIsDefault;

        private string mName;
        public int rarity => mRarity.getValue();
        private IntegerData mRarity;

        public int skillPoint => mSkillPoint.getValue();
        private IntegerData mSkillPoint;

        public int totalSkillPoint => mTotalSkillPoint.getValue();
        private IntegerData mTotalSkillPoint;

        private GameData gameData => GameData.getInstance();

        /// <summary>
        /// Raised by EquipHighestGear after the gear's own rarity upgrade.
        /// </summary>
        public Action onEquipmentChanged;

        /// <summary>
        /// Exposes the inherited default rarity passed to the base constructor; postLoad never lets
        /// rarity stay below it.
        /// </summary>
        public int defaulRarity => mDefaultRarity;

        /// <summary>
        /// Registers the three counters with addData under keys 10, 12 and 11, each starting at 0,
        /// then copies each parsed attribute id and value into the inherited attribute list.
        /// </summary>
        public HeroData(int pId, string pName, bool pIsDefault, int pDefaultRarity, List<AttributeParse> pAttributes)
            : base(pDefaultRarity, pId)
        {

            mRarity = this.addData(new IntegerData(10, 0));
            mSkillPoint = this.addData(new IntegerData(12, 0));
            mTotalSkillPoint = this.addData(new IntegerData(11, 0));

            this.mIsDefault = pIsDefault;
            this.mName = pName;

            mAttributes = new List<Attribute>();
            for (int i = 0; i < pAttributes.Count; i++)
            {
                mAttributes.Add(new Attribute(pAttributes[i].id, pAttributes[i].value));
            }
        }

        /// <summary>
        /// Clamps rarity into the range from the default to 4 before anything else. With default 2,
        /// a saved 0 becomes 2 and a saved 6 becomes 4. The skin rarity checks that follow
        /// therefore see the clamped value.
        /// </summary>
        public override void postLoad()
        {
            base.postLoad();
            if (rarity < mDefaultRarity)
            {
                mRarity.setValue(mDefaultRarity);
            }
            if (rarity > 4)
            {
                mRarity.setValue(4);
            }

            CheckSkins();
            CheckAutoUnlock();
        }

        /// <summary>
        /// Goes through the overridden unlock, so on the first load where a default hero is still
        /// locked it gets its first skill point, a level on its first skill and a
        /// CharacterUnlockedEvent.
        /// </summary>
        protected void CheckAutoUnlock()
        {
            if (mIsDefault && !isUnlocked())
            {
                unlock();
            }
        }

        /// <summary>
        /// Adds every gear returned for this hero id, with no equipped check, and only skills above
        /// level 0. Base 5, gears 2 and 3, one levelled skill worth 1 and one unlearned skill give
        /// 11. A null list adds nothing.
        /// </summary>
        public override float GetAttributeValue(int attribute, bool pCheckLevelCondition = true)
        {
            float result = base.GetAttributeValue(attribute, pCheckLevelCondition);

            List<EquipmentData> gears = GetAllGears();
            if (gears != null)
            {
                for (int i = 0; i < gears.Count; i++)
                {
                    result += gears[i].GetAttributeValue(attribute, pCheckLevelCondition);
                }
            }

            List<SkillData> skills = GetSkills();
            if (skills != null)
            {
                for (int i = 0; i < skills.Count; i++)
                {
                    SkillData skill = skills[i];
                    if (skill.getLevel() > 0)
                    {
                        result += skill.GetAttributeValue(attribute, pCheckLevelCondition);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The original key uses id+1 padded to two digits, so id 0 gives "hero_01_common" and id
        /// 11 gives "hero_12_common". Without an equipped skin the non-original path falls back to
        /// that key.
        /// </summary>
        public Sprite GetIcon(bool pOriginal)
        {
            if (pOriginal)
            {
                return GeneralSetting.instance.GetSkinIcon($"hero_{(getId() + 1).ToString().PadLeft(2, '0')}_common", SkinType.HeroSkin);
            }
            else
            {
                SkinData skin = GetEquipedSkin();
                if (skin != null)
                {
                    return skin.GetIcon();
                }
                else
                {
                    return GetIcon(true);
                }
            }
        }

        public string getName()
        {
            return mName;
        }

        public string GetDefaultName()
        {
            return mName;
        }

        public int getRarity()
        {
            return rarity;
        }

        /// <summary>
        /// Puts unlocked heroes before locked ones and sorts by ascending id within each group.
        /// When this hero is unlocked and the other is locked, false.CompareTo(true) gives -1, so
        /// this hero sorts first.
        /// </summary>
        public int CompareTo(HeroData other)
        {
            if ((other.isUnlocked() && isUnlocked()) || (!other.isUnlocked() && !isUnlocked()))
            {
                return getId().CompareTo(other.getId());
            }
            else
            {
                return other.isUnlocked().CompareTo(isUnlocked());
            }
        }

        #region Gear

        /// <summary>
        /// May return null; the callers in this class check for null before iterating.
        /// </summary>
        public List<EquipmentData> GetAllGears()
        {
            return gameData.equipmentGroup.GetEquipments(getId());
        }

        /// <summary>
        /// Returns null for a negative slot, a null list or a slot past the end. With 3 gears,
        /// slots 0 to 2 are valid and slot 3 gives null.
        /// </summary>
        public EquipmentData GetGear(int pSlot)
        {
            var allEquipments = GetAllGears();
            if (pSlot < 0 || allEquipments == null || pSlot > allEquipments.Count - 1)
            {
                return null;
            }
            return allEquipments[pSlot];
        }

        public void EquipHighestGear(EquipmentData pGearData)
        {
            pGearData.EquipHighestRarity();
            onEquipmentChanged.Raise();
        }

        #endregion Gear

        #region Skills

        public List<SkillData> GetSkills()
        {
            return gameData.skillTreeGroup.GetSkills(getId());
        }

        /// <summary>
        /// Returns the first skill in list order whose rankRequirement equals pRank, or null when
        /// none matches or the list is null.
        /// </summary>
        public SkillData GetNewSkillAtRank(int pRank)
        {
            var allSkills = GetSkills();
            if (allSkills != null)
            {
                foreach (var skill in allSkills)
                {
                    if (skill.baseData.rankRequirement == pRank)
                    {
                        return skill;
                    }
                }
            }
            return null;
        }

        #endregion Skills


        #region Skin


        /// <summary>
        /// Passes true to the skin matching pSkinId and false to the others, in list order. If the
        /// loop reaches the requested skin already equipped, the method returns at once:
        /// onSkinChanged is not raised and later skins are left untouched. A null list does
        /// nothing.
        /// </summary>
        public void EquipSkin(int pSkinId)
        {
            var allSkins = GetSkins();
            if (allSkins != null)
            {
                foreach (var skin in allSkins)
                {
                    if (skin.Equiped && skin.getId() == pSkinId)
                    {
                        return;
                    }
                    else
                    {
                        skin.Equip(skin.getId() == pSkinId);
                    }
                }
                onSkinChanged.Raise();
            }
        }

        /// <summary>
        /// Returns the first equipped skin in list order; when none is equipped or the list is
        /// null, it logs an error and returns null.
        /// </summary>
        public SkinData GetEquipedSkin()
        {
            List<SkinData> heroSkins = GetSkins();
            if (heroSkins != null)
            {
                foreach (var skin in heroSkins)
                {
                    if (skin.Equiped)
                    {
                        return skin;
                    }
                }
            }
            Debug.LogError("Current skin is null!");
            return null;
        }

        public List<SkinData> GetSkins()
        {
            return gameData.skinGroup.GetHeroSkins(getId());
        }

        /// <summary>
        /// Unlocks each locked skin whose condition is met: condition -1 always, 1 once rarity
        /// reaches the value, 0 once rank reaches it. For example, condition 1 with value 2 unlocks
        /// at rarity 2. If no skin is equipped afterwards, the first unlocked skin in list order is
        /// equipped.
        /// </summary>
        private void CheckSkins()
        {
            bool hasValidSkin = false;
            var allSkins = GetSkins();

            if (allSkins == null)
            {
                return;
            }

            foreach (var skin in allSkins)
            {
                if (!skin.Unlocked)
                {
                    int unlockCondition = skin.baseData.UnlockCondition;
                    int unlockConditionValue = skin.baseData.UnlockConditionValue;

                    if (unlockCondition == -1)
                    {
                        skin.Unlock();
                    }
                    else if (unlockCondition == 1 && rarity >= unlockConditionValue)
                    {
                        skin.Unlock();
                    }
                    else if (unlockCondition == 0 && rank >= unlockConditionValue)
                    {
                        skin.Unlock();
                    }
                }

                if (skin.Equiped)
                {
                    hasValidSkin = true;
                }
            }

            if (!hasValidSkin)
            {
                foreach (var skin in allSkins)
                {
                    if (skin.Unlocked)
                    {
                        skin.Equip(true);
                        return;
                    }
                }
            }
        }

        #endregion Skin

        /// <summary>
        /// For each level crossed where level-1 is a positive multiple of 10 (11, 21, 31 and so
        /// on), adds one current and one total skill point. Going from 5 to 23 grants two points,
        /// at 11 and 21. A target at or below the current level does nothing, so this never lowers
        /// the level or saves.
        /// </summary>
        public override void levelUpTo(int pLevel)
        {
            int oldLevel = getLevel();
            if (pLevel > oldLevel)
            {
                for (int i = oldLevel + 1; i <= pLevel; i++)
                {
                    if (i > 1 && ((i - 1) % 10 == 0))
                    {
                        mTotalSkillPoint.addValue(1);
                        mSkillPoint.addValue(1);
                        onSkillPointChanged.Raise();
                    }
                }
                mLevel.setValue(pLevel);
                save();
                RGame.getInstance().getEventDispatcher().raise(new CharacterLevelUpEvent(this));
            }
        }

        /// <summary>
        /// Returns false and leaves the count unchanged when skillPoint is below number;
        /// totalSkillPoint is never reduced here.
        /// </summary>
        public bool SpendSkillPoint(int number)
        {
            if (skillPoint < number)
            {
                Debug.Log("Not enough skill point");
                return false;
            }
            mSkillPoint.addValue(-number);
            onSkillPointChanged.Raise();

            return true;
        }

        public int getBountyCoinQuantity()
        {
            return 1;
        }

        /// <summary>
        /// Computes 10 × 1.5^(rarity+1) and passes it through MathUtils.floorToInt; rarity 0 gives
        /// 10 × 1.5 = 15.
        /// </summary>
        public int GetEvoleCost()
        {
            return MathUtils.floorToInt(10 * MathUtils.pow(1.5f, rarity + 1));
        }

        /// <summary>
        /// Requires an unlocked hero below rarity 4, enough crystals for GetEvoleCost, and every
        /// gear already at rarity+1 or higher; at rarity 1, each gear must be at 2. A null gear
        /// list skips the gear check.
        /// </summary>
        public bool CanEvolve()
        {
            if (!isUnlocked())
            {
                return false;
            }

            if (rarity == 4)
            {
                return false;
            }

            int cost = GetEvoleCost();
            if (!gameData.currencyGroup.canPayCrystal(cost))
            {
                return false;
            }

            var allGears = GetAllGears();
            if (allGears != null)
            {
                for (int i = 0; i < allGears.Count; i++)
                {
                    if (allGears[i].GetCurrentRarity() < (rarity + 1))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// After paying and raising rarity, unlocks the locked skins whose rarity condition the new
        /// value meets and equips the last one unlocked in list order. If none unlock, the equipped
        /// skin stays.
        /// </summary>
        public bool Evolve()
        {
            if (!CanEvolve())
            {
                return false;
            }
            int cost = GetEvoleCost();
            gameData.currencyGroup.payCrystal(cost);

            mRarity.addValue(1);
            onRarityChanged.Raise();
            RGame.raiseEvent(new CharacterRarirtyChangedEvent(this));

            var allSkins = GetSkins();
            if (allSkins != null)
            {
                int unlockedSkin = -1;
                foreach (var skin in allSkins)
                {
                    if (!skin.Unlocked)
                    {
                        int unlockCondition = skin.baseData.UnlockCondition;
                        int unlockConditionValue = skin.baseData.UnlockConditionValue;
                        if (unlockCondition == 1 && rarity >= unlockConditionValue)
                        {
                            skin.Unlock();
                            unlockedSkin = skin.getId();
                        }
                    }
                }
                if (unlockedSkin != -1)
                {
                    EquipSkin(unlockedSkin);
                }
            }

            return true;
        }

        /// <summary>
        /// Lowers rarity by one with no refund and no skin changes. It can drop below the default
        /// rarity, which postLoad raises back on the next load.
        /// </summary>
        public void Degenerate()
        {
            if (rarity > 0)
            {
                mRarity.addValue(-1);
                onRarityChanged.Raise();
            }
        }

        /// <summary>
        /// Takes step as the highest RankRequirements entry for the next rarity across all gears.
        /// It adds a rank line when step exceeds rank and a gear line when any gear is below the
        /// next rarity. Gear requirements 2 and 3 at rank 2 give step 3 and a rank line. Returns an
        /// empty string when nothing is missing.
        /// </summary>
        public string GetEvoleRequirementMessage()
        {
            int step = 0;
            int nextRarity = rarity + 1;
            bool hasAllGears = true;

            var allGears = GetAllGears();
            if (allGears != null)
            {
                foreach (var gear in allGears)
                {
                    int gearReqStep = gear.baseData.RankRequirements[nextRarity];
                    if (step < gearReqStep)
                    {
                        step = gearReqStep;
                    }

                    if (gear.GetCurrentRarity() < (rarity + 1))
                    {
                        hasAllGears = false;
                    }
                }
            }

            if (step > rank || !hasAllGears)
            {
                var sb = new System.Text.StringBuilder();
                sb.Append(Localization.Get(106));
                if (step > rank)
                {
                    sb.AppendLine().Append(string.Format(Localization.Get(107), step));
                }

                if (!hasAllGears)
                {
                    sb.AppendLine().Append(string.Format(Localization.Get(108), GeneralSetting.instance.GetRarityName(rarity + 1, true)));
                }
                return sb.ToString();
            }

            return "";
        }

        /// <summary>
        /// Reports missing shards (text 109 for more than one, 110 for exactly one) and a tavern
        /// line when the tavern rank is below rank+1. Crystal cost is not reported, although
        /// CanRankUp checks it. Returns an empty string when shards and tavern rank suffice.
        /// </summary>
        public string GetRankUpRequirementMessage()
        {
            int remainShards = getNextTarget() - collected;
            BuildingTavernData buildingData = gameData.buildingGroup.tavernData;
            int buildingRank = buildingData.rank;

            if (remainShards > 0 || buildingRank < (rank + 1))
            {
                var sb = new System.Text.StringBuilder();
                sb.Append(Localization.Get(106));
                if (remainShards > 1)
                {
                    sb.AppendLine().Append(string.Format(Localization.Get(109), remainShards));
                }
                else if (remainShards == 1)
                {
                    sb.AppendLine().Append(string.Format(Localization.Get(110), remainShards));
                }
                if (buildingRank < (rank + 1))
                {
                    sb.AppendLine().Append(string.Format(Localization.Get(111), buildingData.GetName(), rank + 1));
                }
                return sb.ToString();
            }

            return "";
        }

        /// <summary>
        /// Subtracts only the target from collected, so surplus shards carry over: 25 collected
        /// against a target of 20 leaves 5. The target is read before the rank changes. Afterwards,
        /// locked skins whose rank condition is now met are unlocked, and the last one unlocked is
        /// equipped.
        /// </summary>
        public bool RankUp()
        {
            if (!CanRankUp())
            {
                return false;
            }

            gameData.currencyGroup.payCrystal(GetRankUpCost());

            int target = getNextTarget();
            mCollected.addValue(-target);
            SetCurrentRank(rank + 1);
            onRankChanged.Raise();
            RGame.raiseEvent(new CharacterRankUpEvent(this));

            var allSkins = GetSkins();
            if (allSkins != null)
            {
                int unlockedSkin = -1;
                foreach (var skin in allSkins)
                {
                    if (!skin.Unlocked)
                    {
                        int unlockCondition = skin.baseData.UnlockCondition;
                        int unlockConditionValue = skin.baseData.UnlockConditionValue;
                        if (unlockCondition == 0 && rank >= unlockConditionValue)
                        {
                            skin.Unlock();
                            unlockedSkin = skin.getId();
                        }
                    }
                }
                if (unlockedSkin != -1)
                {
                    EquipSkin(unlockedSkin);
                }
            }

            return true;
        }

        /// <summary>
        /// Grants the first skill point, current and total, only when skillPoint is 0 or less, so
        /// no extra point is added while points remain. Also raises the first skill by one level.
        /// </summary>
        public override void unlock()
        {
            base.unlock();

            if (skillPoint <= 0)
            {
                mTotalSkillPoint.addValue(1);
                mSkillPoint.addValue(1);
            }
            var allSkills = GetSkills();
            if (allSkills != null && allSkills.Count > 0)
            {
                allSkills[0].levelUp();
            }
            
            RGame.getInstance().getEventDispatcher().raise(new CharacterUnlockedEvent(this));
        }

        /// <summary>
        /// Ignores zero or negative quantities. The first shard unlocks a locked hero before it is
        /// counted. ReadyForRankUpEvent needs all of CanRankUp's conditions, while the tutorial
        /// event needs only enough shards.
        /// </summary>
        public void collectCard(int pQuantity)
        {
            if (pQuantity > 0)
            {
                if (!isUnlocked())
                {
                    unlock();
                }
                mCollected.addValue(pQuantity);
                onCollectedChanged.Raise();
                if (CanRankUp())
                {
                    RGame.raiseEvent(new ReadyForRankUpEvent(this));
                }
                if (EnoughShardForNextRank())
                {
                    RGame.raiseEvent(new TriggerTutorialEvent(30));
                }
            }
        }

        /// <summary>
        /// Rank 0 is free; otherwise 10 × 1.5^(rank-1) through floorToInt, so rank 1 costs 10 and
        /// rank 2 costs 15.
        /// </summary>
        public int GetRankUpCost()
        {
            if (rank == 0)
            {
                return 0;
            }
            return MathUtils.floorToInt(10 * MathUtils.pow(1.5f, rank - 1));
        }

        /// <summary>
        /// Needs shards at or above the next target, rank below the tavern's rank (tavern rank 3
        /// allows ranking up while rank is 2 or less), and crystals for GetRankUpCost.
        /// </summary>
        public bool CanRankUp()
        {
            BuildingGroup buildingGroup = gameData.buildingGroup;
            CurrencyGroup currencyGroup = gameData.currencyGroup;
            if (collected < getNextTarget())
            {
                return false;
            }
            if (rank >= buildingGroup.tavernData.rank)
            {
                return false;
            }
            if (!currencyGroup.canPayCrystal(GetRankUpCost()))
            {
                return false;
            }
            return true;
        }

        public bool EnoughShardForNextRank()
        {
            return collected >= getNextTarget();
        }

        /// <summary>
        /// Falls back to BuffData.ZERO when the current game mode has no artifact manager.
        /// </summary>
        public BuffData getArtifactBonus()
        {
            ArtifactGroup artifactGroup = GameData.getInstance().CurrentGameMode().getArtifactManager();
            if (artifactGroup != null)
            {
                return artifactGroup.getHeroArtifactBonus();
            }
            return BuffData.ZERO;
        }

        #region Formula

        public int getHeroType()
        {
            return HeroType.CHAR_HERO;
        }

        public int getBigLevel(int pLevel)
        {
            return LogicGeneral.getBigLevel(pLevel, 10);
        }

        public BigNumberAlpha getHP()
        {
            return getHP(rank);
        }

        public float getArmor()
        {
            return GetAttributeValue(9);
        }

        public float getResistannce()
        {
            return GetAttributeValue(10);
        }

        public BigNumberAlpha getDamage(bool isMelee)
        {
            return getDamage(isMelee, rank);
        }

        public BigNumberAlpha getHP(int pRank)
        {
            return getHpByLevelAndRank(getLevel(), pRank);
        }

        public BigNumberAlpha getHpByLevel(int pLevel)
        {
            return getHpByLevelAndRank(pLevel, rank);
        }

        /// <summary>
        /// Takes the base value from attribute 0 on LogicGeneral's curve. It then applies artifact
        /// attribute 99 plus own attribute 21 as one combined buff, and attribute 204 as a second,
        /// separate buff. A zero amount skips its step.
        /// </summary>
        public BigNumberAlpha getHpByLevelAndRank(int pLevel, int pRank)
        {
            var result = LogicGeneral.getValue(this, 0, pLevel, pRank, 0, 0, 6f, 1.6f, 1.5f);
            float hpBonus = getArtifactBonus().getAttribute(99) +
                            GetAttributeValue(21);
            if (hpBonus != 0)
            {
                result = LogicGeneral.calcBuffValue(result, hpBonus);
            }
            float haveHeroBonus = GetAttributeValue(204);
            if (haveHeroBonus != 0)
            {
                result = LogicGeneral.calcBuffValue(result, haveHeroBonus);
            }
            return result;
        }

        public BigNumberAlpha getDamage(bool isMelee, int pRank)
        {
            return getDamageByLevelAndRank(isMelee, getLevel(), pRank);
        }

        public BigNumberAlpha getDamageByLevel(bool isMelee, int pLevel)
        {
            return getDamageByLevelAndRank(isMelee, pLevel, rank);
        }

        public BigNumberAlpha getDamageByLevelAndRank(bool isMelee, int pLevel, int pRank)
        {
            // Melee reads attribute 2 and is buffed by attribute 18; ranged reads attribute 5 with
            // no buff.
            int attr = isMelee ? 2 : 5;
            var result = LogicGeneral.getValue(this, attr, pLevel, pRank, 0, 0, 6f, 1.6f, 1.5f);
            if (isMelee)
            {
                return LogicGeneral.calcBuffValue(result, GetAttributeValue(18));
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Scales the base value (attribute 4 for melee, 8 otherwise) by attribute 19. A
        /// non-positive bonus multiplies by (100 - bonus)/100, a positive one by 100/(100 + bonus).
        /// Base 2 with bonus 25 gives 1.6, and with bonus -20 gives 2.4. Results at or below 0
        /// become 0.1.
        /// </summary>
        public float getAtkSpeed(bool mMelee)
        {
            float finalAtkSpeed = 0;

            float baseAS = GetAttributeValue(mMelee ? 4 : 8);
            float bonusAS = GetAttributeValue(19);
            if (bonusAS <= 0)
            {
                finalAtkSpeed = baseAS * (100 - bonusAS) / 100;
            }
            else
            {
                finalAtkSpeed = baseAS * (100 / (100 + bonusAS));
            }
            if (finalAtkSpeed <= 0)
            {
                finalAtkSpeed = 0.1f;//min attackspeed
            }

            return finalAtkSpeed;
        }

        /// <summary>
        /// Applies artifact attribute 114 to attribute 15 only when the artifact value is non-zero.
        /// </summary>
        public float getCritChance()
        {
            float critchance = GetAttributeValue(15);
            float critBonus = getArtifactBonus().getAttribute(114);
            if (critBonus != 0)
            {
                return LogicGeneral.calcBuffValue(critchance, critBonus);
            }
            return critchance;
        }

        /// <summary>
        /// Uses the attribute 12 curve with rank fixed at 1. Artifact attribute 130 is applied
        /// negated, so a positive value lowers the cost.
        /// </summary>
        public BigNumberAlpha getLevelUpCost(int pLevel)
        {
            var cost = LogicGeneral.getValue(this, 12, pLevel, 1, 0, 0, 5f, 1.8f, 0f);
            float reduce = getArtifactBonus().getAttribute(130);
            if (reduce != 0)
            {
                cost = LogicGeneral.calcBuffValue(cost, -reduce);
            }

            return cost;
        }

        public BigNumberAlpha getBounty(WaveData pWave)
        {
            return null;
        }

        public BigNumberAlpha getBountyByLevel(int pLevel, WaveData pWave)
        {
            return null;
        }

        /// <summary>
        /// Produces the current HP followed by "(+gain)", where gain is the HP at rank+1 minus the
        /// HP at the current rank, both at the current level.
        /// </summary>
        public string getBaseRankUpHPInfo()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append(getHP());
            sb.Append(" (+");
            sb.Append((getHP(rank + 1) - getHP(rank)).ToString());
            sb.Append(")");
            return sb.ToString();
        }

        public string getBaseRankUpDMGInfo()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append(getDamage(true));
            sb.Append(" (+");
            sb.Append((getDamage(true, rank + 1) - getDamage(true, rank)).ToString());
            sb.Append(")");
            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// Affects only unlocked heroes: sets the level and both skill-point counters to 1, then
        /// raises the first skill one level. Rank, rarity and shards are left unchanged.
        /// </summary>
        public void prestige()
        {
            if (isUnlocked())
            {
                setLevel(1);
                mSkillPoint.setValue(1);
                mTotalSkillPoint.setValue(1);
                var allSkills = GetSkills();
                if (allSkills != null && allSkills.Count > 0)
                {
                    allSkills[0].levelUp();
                }
            }
        }

        public Sprite GetIcon()
        {
            return GetIcon(false);
        }
    }
}
