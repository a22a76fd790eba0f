/*
 * Describes one reward as a type, id, amount and rarity, and turns it into what the UI and
 * tracking need: a buffed amount, an icon, a rarity background and a tracking name. Amounts are
 * stored raw, and the bonus is applied only when amount or bigAmount is read, so SetBonus changes
 * every later read. An id of -1 stands for a reward still to be chosen; PrePickReward fills it in,
 * and the icon and name lookups treat -1 as unresolved. Icons and names come from the GameData and
 * GeneralSetting singletons, which must be ready before those members are read.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

namespace BraleVex
{
    public class RewardInfo
    {
        /// <summary>
        /// Aliases of the Constant reward codes, so callers can write RewardInfo.TYPE_ names;
        /// RESOURCE and TYPE_CURRENCY share the same value.
        /// </summary>
        public const int TYPE_CURRENCY = Constant.REWARD_TYPE_CURRENCY;
        public const int RESOURCE = Constant.REWARD_TYPE_CURRENCY;
        public const int TYPE_CHEST = Constant.REWARD_TYPE_CHEST;
        public const int TYPE_HERO_CARD = Constant.REWARD_TYPE_HERO;
        public const int TYPE_POWERUP_CHANCE = Constant.REWARD_TYPE_UNLOCK_POWER_UP_SLOT;
        public const int TYPE_POWERUP = Constant.REWARD_TYPE_POWERUP;
        public const int TYPE_POWERUP_DURATION = Constant.REWARD_TYPE_POWERUP_DURATION;
        public const int TYPE_NORMAL_PACK = Constant.REWARD_TYPE_NORMAL_PACK;
        public const int TYPE_BUNDLE_PACK = Constant.REWARD_TYPE_BUNDLE_PACK;
        public const int TYPE_FLASH_PACK = Constant.REWARD_TYPE_FLASH_PACK;
        public const int TYPE_GEAR = Constant.REWARD_TYPE_EQUIPMENT;
        public const int TYPE_FULL_GEAR_SET = Constant.REWARD_TYPE_EQUIPMENT_SET;
        public const int TYPE_PET = Constant.REWARD_TYPE_PET;
        public const int TYPE_UNLOCK_LEADER = Constant.REWARD_TYPE_LEADER;
        public const int TYPE_UNLOCK_FEATURE = Constant.REWARD_TYPE_UNLOCK_FEATURE;
        public const int TYPE_UNLOCK_BUILDING = Constant.REWARD_TYPE_UNLOCK_BUILSING;
        public const int TYPE_UNLOCK_HERO_SKIN = Constant.REWARD_TYPE_HERO_SKIN;
        public const int TYPE_UNLOCK_LEADER_SKIN = Constant.REWARD_TYPE_LEADER_SKIN;
        public const int TYPE_UNLOCK_PET_SKIN = Constant.REWARD_TYPE_PET_SKIN;

        /// <summary>
        /// mType is fixed at construction; id and rarity can change later through their setters,
        /// SetId and PrePickReward.
        /// </summary>
        private int mType;
        private int mId;
        private int mAmount;
        private int mRarity;
        /// <summary>
        /// Set only by the big-amount constructor or the bigAmount setter; the int constructor
        /// leaves it null.
        /// </summary>
        private ralderix.BigNumberAlpha mBigAmount;
        /// <summary>
        /// The bonus passed to calcBuffValue on every read of amount or bigAmount; it is 0 unless
        /// given.
        /// </summary>
        private float mBonus;

        public int type { get => mType; }
        public int id { get => mId; set => mId = value; }
        public int amount
        {
            // Buffs the raw int amount and casts the result to int, which drops any fraction; for
            // a reward built with a big amount, the raw value is 0.
            get => (int)LogicGeneral.calcBuffValue(mAmount, mBonus);
        }
        public int rarity { get => mRarity; set => mRarity = value; }
        public ralderix.BigNumberAlpha bigAmount
        {
            // The bonus is applied on read and the setter stores the raw value, so reading back
            // after a write gives the buffed value, not the value that was written.
            get => LogicGeneral.calcBuffValue(mBigAmount, mBonus);
            set => mBigAmount = value;
        }

        /// <summary>
        /// When true, hero, equipment, pet and skin rewards show a generic icon instead of their
        /// specific one.
        /// </summary>
        public bool useDefaultIcon { get; set; }

        public Sprite icon
        {
            // Recomputed by GetIcon on every read, so it reflects the current id, rarity and
            // useDefaultIcon.
            get => GetIcon();
        }
        public Sprite rarityBoxBg
        {
            // Like icon, this and iconForAd are looked up fresh from GeneralSetting on each read,
            // by rarity or by type and id.
            get => GeneralSetting.instance.GetRarityBoxBg(rarity);
        }
        public Sprite iconForAd
        {
            get => GeneralSetting.instance.GetSpeicalRewardIcon(type, id);
        }
        /// <summary>
        /// Constructor for countable rewards with an explicit rarity; bigAmount stays null.
        /// </summary>
        public RewardInfo(int pType, int pId, int pAmount, int pRarity, float pBonus = 0)
        {
            mType = pType;
            mId = pId;
            mAmount = pAmount;
            mBigAmount = null;
            mRarity = pRarity;
            mBonus = pBonus;
        }

        /// <summary>
        /// Constructor for large amounts; rarity starts at -1 and the int amount at 0.
        /// </summary>
        public RewardInfo(int pType, int pId, ralderix.BigNumberAlpha pAmount, float pBonus = 0)
        {
            mType = pType;
            mId = pId;
            mAmount = 0;
            mBigAmount = pAmount;
            mRarity = -1;
            mBonus = pBonus;
        }

        public void SetBonus(float pBonus)
        {
            mBonus = pBonus;
        }
        /// <summary>
        /// Resolves a random reward into a concrete id, but only when mId is -1, and returns this
        /// so calls can be chained; once an id is set, later calls do nothing. Example: an
        /// equipment reward built with id -1 and rarity -1 gets an id from GetRandomRewardId and
        /// rarity 1, while a chest with id -1 only gets its id.
        /// </summary>
        public RewardInfo PrePickReward()
        {
            if (mId == -1)
            {
                mId = LogicGeneral.GetRandomRewardId(mType);

                // Only equipment and full equipment sets get a rarity here, and a rarity that is
                // already set is kept.
                if (mRarity == -1)
                {
                    if (mType == Constant.REWARD_TYPE_EQUIPMENT_SET || mType == Constant.REWARD_TYPE_EQUIPMENT)
                    {
                        mRarity = 1;
                    }
                }
            }
            return this;
        }
        public void SetId(int pId)
        {
            mId = pId;
        }
        /// <summary>
        /// Picks the icon by reward type. Shop items (chest, bundle, flash pack, normal pack)
        /// return null when their data is missing, while hero, equipment, pet and skin rewards fall
        /// back to a common icon. Types with no case, such as leader, feature and building unlocks,
        /// also return null.
        /// </summary>
        private Sprite GetIcon()
        {
            var gameData = GameData.getInstance();

            switch (mType)
            {
                case Constant.REWARD_TYPE_CURRENCY:
                    return GeneralSetting.instance.GetCurrencyIcon(mId);
                case Constant.REWARD_TYPE_CHEST:
                    ChestData chestData = gameData.shopItemGroup.GetChest(mId);
                    if (chestData != null)
                    {
                        return chestData.GetIcon();
                    }
                    break;
                case Constant.REWARD_TYPE_HERO:
                    HeroData heroData = gameData.heroesGroup.getHero(mId);
                    // A missing hero and a set useDefaultIcon both lead to the big generic hero
                    // icon.
                    if (heroData != null && !useDefaultIcon)
                    {
                        return heroData.GetIcon();
                    }
                    else
                    {
                        return GeneralSetting.instance.GetCommonIcon("iconBigHero");
                    }
                case Constant.REWARD_TYPE_BUNDLE_PACK:
                case Constant.REWARD_TYPE_BUNDLE_PACK_IAP:
                    BundleData bundleData = gameData.shopItemGroup.GetBundle(mId);
                    if (bundleData != null)
                    {
                        return bundleData.GetIcon();
                    }
                    break;
                case Constant.REWARD_TYPE_FLASH_PACK:
                    FlashPackData flashPackData = gameData.shopItemGroup.GetFlashPack(mId);
                    if (flashPackData != null)
                    {
                        return flashPackData.GetIcon();
                    }
                    break;
                case Constant.REWARD_TYPE_EQUIPMENT:
                    EquipmentData equipmentData = gameData.equipmentGroup.GetEquipment(mId);

                    if (equipmentData != null && !useDefaultIcon)
                    {
                        // A rarity of -1 asks the equipment for its own default icon; any other
                        // rarity picks the icon for that rarity.
                        if (mRarity == -1) //default rarity
                        {
                            return equipmentData.GetIcon();
                        }
                        else
                        {
                            return equipmentData.GetIcon(mRarity);
                        }
                    }
                    else
                    {
                        return GeneralSetting.instance.GetCommonIcon("iconSmallItem");
                    }
                case Constant.REWARD_TYPE_NORMAL_PACK:
                    NormalPackData packData = gameData.shopItemGroup.GetNormalPack(mId);
                    if (packData != null)
                    {
                        return packData.GetIcon();
                    }
                    break;
                case Constant.REWARD_TYPE_PET:
                    // Pets are looked up by id directly in GeneralSetting, without checking
                    // GameData.
                    if (mId != -1 && !useDefaultIcon)
                    {
                        return GeneralSetting.instance.GetPetIcon(mId);
                    }
                    else
                    {
                        return GeneralSetting.instance.GetCommonIcon("ICON PET HERE");
                    }
                case Constant.REWARD_TYPE_POWERUP:
                case Constant.REWARD_TYPE_POWERUP_DURATION:
                case Constant.REWARD_TYPE_UNLOCK_POWER_UP_SLOT:
                    // All three power-up types use the power-up icon for the id.
                    return GeneralSetting.instance.GetPowerUpIcon(mId);
                case Constant.REWARD_TYPE_HERO_SKIN:
                    if (mId != -1 && !useDefaultIcon)
                    {
                        // Falls through to the shared skin icon when the skin is not found, as
                        // well as when id is -1 or useDefaultIcon is set.
                        SkinData skin = gameData.skinGroup.GetSkin(mId, SkinType.HeroSkin);
                        if (skin != null)
                        {
                            return skin.GetIcon();
                        }
                    }
                    return GeneralSetting.instance.GetCommonIcon("skinIcon");
                case Constant.REWARD_TYPE_LEADER_SKIN:
                    if (mId != -1 && !useDefaultIcon)
                    {
                        SkinData skin = gameData.skinGroup.GetSkin(mId, SkinType.LeaderSkin);
                        if (skin != null)
                        {
                            return skin.GetIcon();
                        }
                    }
                    return GeneralSetting.instance.GetCommonIcon("skinIcon");
                case Constant.REWARD_TYPE_PET_SKIN:
                    if (mId != -1 && !useDefaultIcon)
                    {
                        SkinData skin = gameData.skinGroup.GetSkin(mId, SkinType.PetSkin);
                        if (skin != null)
                        {
                            return skin.GetIcon();
                        }
                    }
                    return GeneralSetting.instance.GetCommonIcon("skinIcon");
                case Constant.REWARD_TYPE_EQUIPMENT_SET:
                    // A full set shows the same icon whatever its id.
                    return GeneralSetting.instance.GetCommonIcon("iconFullSetItemBig");
            }

            return null;
        }

        /// <summary>
        /// Maps the type to a fixed English label for tracking; types not listed give an empty
        /// string.
        /// </summary>
        public string GetTypeTrackName()
        {
            switch (type)
            {
                case Constant.REWARD_TYPE_BUNDLE_PACK: return "Bundle Pack";
                case Constant.REWARD_TYPE_CHEST: return "Chest";
                case Constant.REWARD_TYPE_CURRENCY: return "Currency";
                case Constant.REWARD_TYPE_EQUIPMENT_SET: return "Equipment Set";
                case Constant.REWARD_TYPE_FLASH_PACK: return "Flash Pack";
                case Constant.REWARD_TYPE_NORMAL_PACK: return "Normal Pack";
                case Constant.REWARD_TYPE_HERO: return "Hero";
                case Constant.REWARD_TYPE_EQUIPMENT: return "Equipment";
                case Constant.REWARD_TYPE_HERO_SKIN: return "Hero Skin";
                case Constant.REWARD_TYPE_LEADER: return "Leader";
                case Constant.REWARD_TYPE_LEADER_SKIN: return "Leader Skin";
                case Constant.REWARD_TYPE_PET: return "Pet";
                case Constant.REWARD_TYPE_PET_SKIN: return "Pet Skin";
                case Constant.REWARD_TYPE_POWERUP: return "Powerup";
                case Constant.REWARD_TYPE_POWERUP_DURATION: return "Powerup Duration";
                case Constant.REWARD_TYPE_UNLOCK_BUILSING: return "Unlock Building";
                case Constant.REWARD_TYPE_UNLOCK_FEATURE: return "Unlock Feature";
                case Constant.REWARD_TYPE_UNLOCK_POWER_UP_SLOT: return "Unlock Powerup";
            }

            return "";
        }

        /// <summary>
        /// Looks up the display name of the concrete reward. An id of -1, an unhandled type or
        /// missing data all give an empty string, which GetTrackName treats as having no name.
        /// </summary>
        public string GetRewardTrackName()
        {
            if (id == -1)
            {
                return "";
            }

            var gameData = GameData.getInstance();
            var shopItemGroup = gameData.shopItemGroup;
            var heroesGroup = gameData.heroesGroup;
            var equipmentGroup = gameData.equipmentGroup;
            var skinGroup = gameData.skinGroup;
            var leadersGroup = gameData.leadersGroup;
            var petsGroup = gameData.petsGroup;

            switch (type)
            {
                case Constant.REWARD_TYPE_BUNDLE_PACK:
                    var bundle = shopItemGroup.GetBundle(id);
                    if (bundle != null)
                    {
                        return bundle.baseData.defaultName;
                    }
                    break;

                case Constant.REWARD_TYPE_CHEST:
                    var chest = shopItemGroup.GetChest(id);
                    if (chest != null)
                    {
                        return chest.baseData.defaultName;
                    }
                    break;

                case Constant.REWARD_TYPE_CURRENCY:
                    return GeneralSetting.instance.GetCurrencyName(id);

                case Constant.REWARD_TYPE_EQUIPMENT_SET:
                    // For a full equipment set, the id is looked up as a hero and the hero's name
                    // is used.
                    var setHero = heroesGroup.getHero(id);
                    if (setHero != null)
                    {
                        return setHero.GetDefaultName();
                    }
                    break;

                case Constant.REWARD_TYPE_FLASH_PACK:
                    var flashPack = shopItemGroup.GetFlashPack(id);
                    if (flashPack != null)
                    {
                        return flashPack.baseData.defaultName;
                    }
                    break;

                case Constant.REWARD_TYPE_NORMAL_PACK:
                    var normalPack = shopItemGroup.GetNormalPack(id);
                    if (normalPack != null)
                    {
                        return normalPack.baseData.defaultName;
                    }
                    break;

                case Constant.REWARD_TYPE_HERO:
                    var hero = heroesGroup.getHero(id);
                    if (hero != null)
                    {
                        return hero.GetDefaultName();
                    }
                    break;

                case Constant.REWARD_TYPE_EQUIPMENT:
                    var equipment = equipmentGroup.GetEquipment(id);
                    if (equipment != null)
                    {
                        return equipment.baseData.Name;
                    }
                    break;

                case Constant.REWARD_TYPE_HERO_SKIN:
                    var heroSkin = skinGroup.GetSkin(id, SkinType.HeroSkin);
                    if (heroSkin != null)
                    {
                        return heroSkin.baseData.name;
                    }
                    break;

                case Constant.REWARD_TYPE_LEADER:
                    var leader = leadersGroup.GetLeader(id);
                    if (leader != null)
                    {
                        return leader.baseData.name;
                    }
                    break;

                case Constant.REWARD_TYPE_LEADER_SKIN:
                    var leaderSkin = skinGroup.GetSkin(id, SkinType.LeaderSkin);
                    if (leaderSkin != null)
                    {
                        return leaderSkin.baseData.name;
                    }
                    break;

                case Constant.REWARD_TYPE_PET:
                    var pet = petsGroup.GetPet(id);
                    if (pet != null)
                    {
                        return pet.baseData.name;
                    }
                    break;

                case Constant.REWARD_TYPE_PET_SKIN:
                    var petSkin = skinGroup.GetSkin(id, SkinType.PetSkin);
                    if (petSkin != null)
                    {
                        return petSkin.baseData.name;
                    }
                    break;

                case Constant.REWARD_TYPE_POWERUP:
                case Constant.REWARD_TYPE_POWERUP_DURATION:
                case Constant.REWARD_TYPE_UNLOCK_POWER_UP_SLOT:
                    // Names for all three power-up types come from the shop's power-up data.
                    var powerUp = shopItemGroup.GetPowerUp(id);
                    if (powerUp != null)
                    {
                        return powerUp.baseData.defaultName;
                    }
                    break;

                case Constant.REWARD_TYPE_UNLOCK_BUILSING:
                    var building = gameData.buildingGroup.GetBuildingById(id);
                    if (building != null)
                    {
                        return building.GetDefaultName();
                    }
                    break;
            }


            return "";
        }

        /// <summary>
        /// Joins the type label and the reward name with an underscore, lowercases the result, then
        /// strips every underscore, including any inside the names. Example: a chest named Gold
        /// Chest gives Chest_Gold Chest, then chest_gold chest, then chestgold chest; spaces are
        /// kept. With no reward name, the result is just the lowercased label, such as chest.
        /// </summary>
        public string GetTrackName()
        {
            string result = "";

            var typeTrackName = GetTypeTrackName();
            var rewardTrackName = GetRewardTrackName();

            if (rewardTrackName != "")
            {
                result = string.Format("{0}_{1}", typeTrackName, rewardTrackName);
            }
            else
            {
                result = typeTrackName;
            }

            return result.ToLower().Replace("_", "");
        }

        /// <summary>
        /// Builds the copy through the big-amount constructor, which resets the int amount and
        /// rarity to 0 and -1, then restores both in the initializer; type, id, big amount and
        /// bonus are passed through.
        /// </summary>
        public RewardInfo Clone()
        {
            return new RewardInfo(mType, mId, mBigAmount, mBonus)
            {
                mAmount = mAmount,
                mRarity = mRarity
            };
        }
    }
}
