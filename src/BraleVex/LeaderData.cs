/*
 * Holds one leader's state: attributes copied from its LeaderDefinition, a level that also marks
 * it unlocked, and pet and skin selections looked up by leader id through GameData's groups.
 * GetAttributeValue adds equipped pets' values to the base. HP is computed from the Stage and
 * World set by setConfig rather than from the level, while damage and level-up cost use the level.
 * Rank and skill points are fixed at zero.
 */
using ralderix;
using UnityEngine;
using System;
using System.Collections.Generic;
using Utilities.Common;

namespace BraleVex
{
    public class LeaderData : UpgradableData, IHeroData
    {
        public Action onSkinChanged;

        public LeaderDefinition baseData { get; private set; }

        private Sprite mIcon;
        public bool hasMeleeBaseDmg { get; private set; }
        /// <summary>
        /// Set only by setConfig; getHP passes Stage as its level and getHpByLevel reads World as
        /// the second curve input.
        /// </summary>
        private int Stage { get; set; }
        private int World { get; set; }

        public GameData gameData => GameData.getInstance();

        /// <summary>
        /// Copies the definition's attributes into the inherited attribute list; the leader with id
        /// 0 starts unlocked at level 1.
        /// </summary>
        public LeaderData(int pId, LeaderDefinition pBaseData) : base(pId)
        {
            this.baseData = pBaseData;

            for (int i = 0; i < baseData.Attributes.Count; i++)
            {
                AttributeParse attributeData = baseData.Attributes[i];
                getAttributes().Add(new Attribute(attributeData.id, attributeData.value));
            }

            if (pId == 0)
            {
                unlock();
            }
        }

        public override void postLoad()
        {
            base.postLoad();
            CheckSkins();
        }

        /// <summary>
        /// Id 0 gives the key "leader_01_common"; without an equipped skin, the non-original path
        /// falls back to it.
        /// </summary>
        public Sprite GetIcon(bool pOriginal)
        {
            if (pOriginal)
            {
                return GeneralSetting.instance.GetSkinIcon($"leader_{(getId() + 1).ToString().PadLeft(2, '0')}_common", SkinType.LeaderSkin);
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

        public Sprite GetIcon()
        {
            return GetIcon(false);
        }

        public List<PetData> GetPets()
        {
            return gameData.petsGroup.GetPets(getId());
        }

        public void EquipPet(PetData pPet)
        {
            EquipPet(pPet.getId());
        }

        /// <summary>
        /// Unlocks every pet returned for this leader; equip state is left as it is.
        /// </summary>
        public void UnlockAllPets()
        {
            var pets = GetPets();
            for (int i = 0; i < pets.Count; i++)
            {
                pets[i].Unlock();
            }
        }

        /// <summary>
        /// Calls Equip on every pet of this leader with true only for the matching id, so an
        /// unknown id leaves none equipped. PetEquipChange is raised either way.
        /// </summary>
        public void EquipPet(int pId)
        {
            var allPets = GetPets();
            foreach (var pet in allPets)
            {
                pet.Equip(pet.getId() == pId);
            }
            RGame.getInstance().getEventDispatcher().raise(new PetEquipChange(this, pId));
        }

        #region Skin

        public List<SkinData> GetSkins()
        {
            return gameData.skinGroup.GetLeaderSkins(getId());
        }

        /// <summary>
        /// Passes true to the matching skin and false to the others in list order. If the loop
        /// reaches the requested skin already equipped, it returns without raising onSkinChanged
        /// and leaves later skins untouched.
        /// </summary>
        public void EquipSkin(int pSkinId)
        {
            var allSkins = GetSkins();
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

        public void UnlockAllSkins()
        {
            var allSkins = GetSkins();
            foreach (var skin in allSkins)
            {
                skin.Unlock();
            }
        }

        /// <summary>
        /// Unlocks skins with condition -1, and those with condition 0 once rank reaches the value.
        /// Rank is always 0 here, so condition 0 unlocks only at a value of 0 or less, and other
        /// conditions stay locked. If nothing is equipped afterwards, the first unlocked skin is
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

        /// <summary>
        /// Returns null without logging when no skin is equipped.
        /// </summary>
        public SkinData GetEquipedSkin()
        {
            List<SkinData> allSkins = GetSkins();
            if (allSkins != null)
            {
                foreach (var skin in allSkins)
                {
                    if (skin.Equiped)
                    {
                        return skin;
                    }
                }
            }
            return null;
        }

        #endregion Skin

        /// <summary>
        /// Adds the values only of pets whose equiped flag is set.
        /// </summary>
        public override float GetAttributeValue(int pAttribute, bool pCheckLevelCondition = true)
        {
            float result = base.GetAttributeValue(pAttribute, pCheckLevelCondition);

            List<PetData> pets = GetPets();
            foreach (var pet in pets)
            {
                if (pet.equiped)
                {
                    result += pet.GetAttributeValue(pAttribute, pCheckLevelCondition);
                }
            }

            return result;
        }

        /// <summary>
        /// A leader counts as unlocked when its level is above 0; unlock raises a level of 0 or
        /// less to 1 and leaves higher levels alone.
        /// </summary>
        public bool isUnlocked()
        {
            return getLevel() > 0;
        }

        public void unlock()
        {
            if (getLevel() < 1)
            {
                setLevel(1);
            }
        }

        public string getName()
        {
            return baseData.name;
        }

        public int getRarity()
        {
            return baseData.rarity;
        }

        #region Formula

        public int getHeroType()
        {
            return HeroType.CHAR_KING;
        }

        public int getBigLevel(int pLevel)
        {
            return LogicGeneral.getBigLevel(pLevel, 10);
        }

        /// <summary>
        /// Sets any level, including a lower one, with no save and no skill points, then raises
        /// CharacterLevelUpEvent.
        /// </summary>
        public override void levelUpTo(int pLevel)
        {
            mLevel.setValue(pLevel);
            RGame.getInstance().getEventDispatcher().raise(new CharacterLevelUpEvent(this));
        }

        /// <summary>
        /// Returns true only when stage or world actually changed.
        /// </summary>
        public bool setConfig(int pStage, int pWorld)
        {
            if (Stage != pStage || World != pWorld)
            {
                Stage = pStage;
                World = pWorld;
                return true;
            }
            return false;
        }

        public BuffData getArtifactBonus()
        {
            ArtifactGroup artifactGroup = GameData.getInstance().CurrentGameMode().getArtifactManager();
            if (artifactGroup == null)
            {
                return BuffData.ZERO;
            }
            return artifactGroup.getKingArtifactBonus();
        }

        #endregion Formula

        /// <summary>
        /// rank and skillPoint always read 0, and SpendSkillPoint always returns false.
        /// </summary>
        public int rank { get { return 0; } }

        public int skillPoint { get { return 0; } }

        public bool SpendSkillPoint(int number)
        {
            return false;
        }

        public BigNumberAlpha getHP()
        {
            return getHpByLevel(Stage);
        }

        /// <summary>
        /// Treats pLevel as the stage and the stored World as the second input; the leader's own
        /// level plays no part.
        /// </summary>
        public BigNumberAlpha getHpByLevel(int pLevel)
        {
            int pStage = pLevel;
            int pWorld = World;
            return LogicGeneral.getValue(this, 0, pStage, pWorld, 0, 0, 0, 1.5f, 2f);
        }

        public BigNumberAlpha getDamage(bool isMelee)
        {
            return getDamageByLevel(isMelee, getLevel());
        }

        /// <summary>
        /// Uses attribute 149 for melee and 5 otherwise, with the second input fixed at 1 and no
        /// buffs applied.
        /// </summary>
        public BigNumberAlpha getDamageByLevel(bool isMelee, int pLevel)
        {
            return LogicGeneral.getValue(this, isMelee ? 149 : 5, pLevel, 1, 0, 0, 6f, 1.6f, 1.5f);
        }

        /// <summary>
        /// Uses the same curve as the hero's level-up cost, but the reduction comes from artifact
        /// attribute 131.
        /// </summary>
        public BigNumberAlpha getLevelUpCost(int pLevel)
        {
            var cost = LogicGeneral.getValue(this, 12, pLevel, 1, 0, 0, 5f, 1.8f, 0f);
            float reduce = getArtifactBonus().getAttribute(131);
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
        /// Returns -1 when the list is null or no pet is equipped, so hasEquippedPet is true for
        /// any id of 0 or more.
        /// </summary>
        public int getEquippedPetId()
        {
            var allPets = GetPets();
            if (allPets != null)
            {
                foreach (var pet in allPets)
                {
                    if (pet.equiped)
                    {
                        return pet.getId();
                    }
                }
            }
            return -1;
        }

        public bool hasEquippedPet()
        {
            return getEquippedPetId() >= 0;
        }

        public int getBountyCoinQuantity()
        {
            return 1;
        }

        /// <summary>
        /// Resets an unlocked leader to level 1; pets and skins are untouched.
        /// </summary>
        public void prestige()
        {
            if (isUnlocked())
            {
                setLevel(1);
            }
        }
    }
}
