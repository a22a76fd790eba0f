/*
 * Holds the definition of one piece of hero equipment and the player state built on it: a stock
 * count per owned rarity, a rank, and the equipped rarity. Rarities and counts live in two
 * parallel stored arrays where index i pairs a rarity with its count. The owning hero's rank and
 * rarity decide which rarities can be used or crafted; crafting turns pieces of one rarity plus
 * crystals into one of the next, and upgrading spends crystals to raise rank. After the equipped
 * rarity or rank changes, refreshAttributes rebuilds the attribute list and clears the cached
 * icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ralderix;

using Utilities.Common;
using System.Linq;
using System.Text;

namespace BraleVex
{
    /// <summary>
    /// RankRequirements and each attribute's per-rarity values are indexed by rarity, so they need
    /// an entry for every rarity this code reaches.
    /// </summary>
    [Serializable]
    public class EquipmentDefinition
    {
        public int ID;
        public string Name;
        public int HeroId;
        public int Slot;
        public int[] RankRequirements;
        public List<AttributeParse> Attributes;
    }

    public class EquipmentData : UpgradableData, IComparable<EquipmentData>
    {
        /// <summary>
        /// mRarities and mStockNumbers are parallel: entry i of one is a rarity and entry i of the
        /// other its stock count, so they must always grow together, as Add and Set do.
        /// </summary>
        private IntegerData mRank;
        private IntArrayString mRarities;
        private IntArrayString mStockNumbers;
        private Sprite mSptIcon;

        public EquipmentDefinition baseData
        {
            get; private set;
        }

        private HeroData mOwer;

        public int Rank
        {
            get
            {
                return mRank.getValue();
            }
        }

        public Action onRankChanged;

        public GameData GameData
        {
            get
            {
                return GameData.getInstance();
            }
        }

        private LocalizationGetter mLocalization;
        /// <summary>
        /// The rarity whose attributes and icon are active; -1 leaves the attribute list empty.
        /// </summary>
        private IntegerData mManualRarityEquipped;

        public EquipmentData(int pId, EquipmentDefinition pBaseData)
            : base(pId)
        {
            // Each record is added as a child of this data; rank starts at 1 and the equipped
            // rarity at 0.
            mRarities = addData(new IntArrayString(EquipmentDataId.RARITIES, -1));
            mStockNumbers = addData(new IntArrayString(EquipmentDataId.STOCK_NUMBERS, -1));
            mRank = addData(new IntegerData(EquipmentDataId.RANK, 1));
            mManualRarityEquipped = addData(new IntegerData(EquipmentDataId.MANUAL_RARITY_EQUIPED, 0));

            baseData = pBaseData;
            mLocalization = new LocalizationGetter("EQUIPMENT_NAME_" + pId, baseData.Name);
        }

        internal string GetName()
        {
            return baseData.Name;
        }

        public int ManualRarityEquipped
        {
            get
            {
                return mManualRarityEquipped.getValue();
            }
        }

        /// <summary>
        /// Runs after the stored data is loaded. Common stock is forced to 1 with Set, because Add
        /// ignores COMMON; Add with 0 then creates any missing entry for the other rarities with
        /// stock 0, leaves existing counts alone and raises no event. Attributes are rebuilt last,
        /// once the equipped rarity is known.
        /// </summary>
        public override void postLoad()
        {
            base.postLoad();

            //to make initial upgradable data no store weirld value
            Set(Rarity.COMMON, 1);
            Add(Rarity.SNOW, 0);
            Add(Rarity.FIRE, 0);
            Add(Rarity.THUNDER, 0);
            Add(Rarity.LIGHT, 0);

            refreshAttributes();
        }

        /// <summary>
        /// Returns the count of the first matching entry, or 0 when the rarity was never added.
        /// </summary>
        public int GetStockNumber(int pRarity)
        {
            for (var i = 0; i < mRarities.getTotalValues(); i++)
            {
                if (mRarities.getValueAt(i) == pRarity)
                {
                    return mStockNumbers.getValueAt(i);
                }
            }

            return 0;
        }

        /// <summary>
        /// Common entries are skipped; every other count is wrapped in a color tag chosen by its
        /// offset from COMMON, and a "|" follows each entry that is not at the last array index.
        /// E.g. rarities [COMMON, COMMON+1] with stock [1, 3] give
        /// "&lt;color=#28F794FF&gt;3&lt;/color&gt;".
        /// </summary>
        public string GetDisplayStockNumber()
        {
            var vStrBuilder = new StringBuilder();
            var vTotalEquipment = mRarities.getTotalValues();
            for (var i = 0; i < vTotalEquipment; i++)
            {
                var vRarity = mRarities.getValueAt(i);
                if (vRarity != Rarity.COMMON)
                {
                    var vStockNumber = mStockNumbers.getValueAt(i);
                    switch (vRarity)
                    {
                        case Rarity.COMMON:
                            vStrBuilder.Append("<color=#B5C8DEFF>");
                            break;

                        case Rarity.COMMON + 1:
                            vStrBuilder.Append("<color=#28F794FF>");
                            break;

                        case Rarity.COMMON + 2:
                            vStrBuilder.Append("<color=#2189FEFF>");
                            break;

                        case Rarity.COMMON + 3:
                            vStrBuilder.Append("<color=#D658FFFF>");
                            break;

                        case Rarity.COMMON + 4:
                            vStrBuilder.Append("<color=#FF7200FF>");
                            break;
                    }

                    vStrBuilder.Append(vStockNumber);
                    vStrBuilder.Append("</color>");
                    if (i < vTotalEquipment - 1)
                    {
                        vStrBuilder.Append("|");
                    }
                }
            }

            return vStrBuilder.ToString();
        }

        /// <summary>
        /// Orders by owning hero id, then by slot.
        /// </summary>
        public int CompareTo(EquipmentData other)
        {
            if (baseData.HeroId == other.baseData.HeroId)
            {
                return baseData.Slot.CompareTo(other.baseData.Slot);
            }

            return baseData.HeroId.CompareTo(other.baseData.HeroId);
        }

        /// <summary>
        /// The icon depends on slot, owner and equipped rarity and is cached once found;
        /// refreshAttributes clears the cache so a new rarity fetches a new icon. Without an owner
        /// it returns null and caches nothing.
        /// </summary>
        public Sprite GetIcon()
        {
            if (mSptIcon != null)
            {
                return mSptIcon;
            }

            if (GetOwner() != null)
            {
                var vHeroId = GetOwner().getId();
                return mSptIcon = GeneralSetting.instance.GetEquipmentIcon(baseData.Slot, vHeroId, mManualRarityEquipped.getValue());
            }

            return null;
        }

        public Sprite GetIcon(int pRarity)
        {
            if (GetOwner() != null)
            {
                var vHeroId = GetOwner().getId();
                return GeneralSetting.instance.GetEquipmentIcon(baseData.Slot, vHeroId, pRarity);
            }

            return null;
        }

        public bool IsUnlocked()
        {
            return IsUnlocked(Rarity.COMMON);
        }

        /// <summary>
        /// Both conditions must hold: owner rank at least RankRequirements[pRarity], and owner
        /// rarity plus one at least pRarity. GetOwner must return a hero here, or the access
        /// throws.
        /// </summary>
        public bool IsUnlocked(int pRarity)
        {
            var vHeroRank = GetOwner().rank;
            var vHeroRarity = GetOwner().rarity + 1;//rarity start at 0, equipment rarity starts at 1

            var vRequiredRank = baseData.RankRequirements[pRarity];
            if (vHeroRank >= vRequiredRank && vHeroRarity >= pRarity)
            {
                return true;
            }

            return false;
        }

        public HeroData GetOwner()
        {
            if (mOwer == null)
            {
                mOwer = GameData.heroesGroup.getHero(baseData.HeroId);
            }
            return mOwer;
        }

        /// <summary>
        /// After postLoad the common entry holds 1, so this is true unless every count has since
        /// been set to 0 or below.
        /// </summary>
        public bool HasItem()
        {
            for (var i = 0; i < mStockNumbers.getTotalValues(); i++)
            {
                if (mStockNumbers.getValueAt(i) > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Equips the best owned rarity the owner qualifies for; when none qualifies it stores -1,
        /// which leaves the attribute list empty.
        /// </summary>
        public void EquipHighestRarity()
        {
            var vRarity = GetHighestRarity(true);
            if (mManualRarityEquipped.getValue() == vRarity)
            {
                return;
            }

            mManualRarityEquipped.setValue(vRarity);
            refreshAttributes();
        }

        /// <summary>
        /// Picks the highest rarity with positive stock; with pAllConditions it must also fit the
        /// owner's rarity plus one and rank, both treated as 0 without an owner. E.g. entries
        /// COMMON (1), COMMON+1 (2), COMMON+2 (0) and a qualifying owner give COMMON+1, since
        /// COMMON+2 has no stock. Returns -1 when nothing matches.
        /// </summary>
        public int GetHighestRarity(bool pAllConditions)
        {
            var vHero = GetOwner();
            var vHeroRarity = 0;
            var vHeroRank = 0;
            if (vHero != null)
            {
                vHeroRarity = vHero.rarity + 1;//start from 0
                vHeroRank = vHero.rank;
            }

            var vRarity = -1;

            for (var i = 0; i < mRarities.getTotalValues(); i++)
            {
                var vThisRarity = mRarities.getValueAt(i);
                var vThisStockNumber = mStockNumbers.getValueAt(i);
                // Read for every entry, so RankRequirements needs an index for each stored rarity.
                var vRequiredRank = baseData.RankRequirements[vThisRarity];

                if (vRarity < vThisRarity && vThisStockNumber > 0)
                {
                    if (!pAllConditions || (pAllConditions && vHeroRarity >= vThisRarity && vHeroRank >= vRequiredRank))
                    {
                        vRarity = vThisRarity;
                    }
                }
            }

            return vRarity;
        }

        public int GetCurrentRarity()
        {
            return mManualRarityEquipped.getValue();
        }

        /// <summary>
        /// Common stock is never changed here. An existing entry gets pNumber added, a new rarity
        /// is appended with pNumber as its count, and a negative pNumber lowers stock. Only
        /// positive amounts raise EquipmentArchivedEvent.
        /// </summary>
        public void Add(int pRarity, int pNumber = 1)
        {
            if (pRarity == Rarity.COMMON)
            {
                return;
            }

            var vHasRarity = false;
            for (var i = 0; i < mRarities.getTotalValues(); i++)
            {
                if (mRarities.getValueAt(i) == pRarity)
                {
                    var number = mStockNumbers.getValueAt(i);
                    mStockNumbers.setValueAt(i, number + pNumber);
                    vHasRarity = true;
                }
            }

            if (!vHasRarity)
            {
                mRarities.addValue(pRarity);
                mStockNumbers.addValue(pNumber);
            }

            if(pNumber > 0)
            {
                RGame.raiseEvent(new EquipmentArchivedEvent(getId(), pRarity, pNumber));
            }
        }

        /// <summary>
        /// Overwrites the count instead of adding, accepts COMMON, and raises no event.
        /// </summary>
        public void Set(int pRarity, int pNumber = 1)
        {
            var vHasRarity = false;
            for (var i = 0; i < mRarities.getTotalValues(); i++)
            {
                if (mRarities.getValueAt(i) == pRarity)
                {
                    mStockNumbers.setValueAt(i, pNumber);
                    vHasRarity = true;
                }
            }

            if (!vHasRarity)
            {
                mRarities.addValue(pRarity);
                mStockNumbers.addValue(pNumber);
            }
        }

        /// <summary>
        /// Returns the first rarity whose requirement equals pRank exactly. E.g. requirements [1,
        /// 1, 5, 10] give 0 for rank 1, 2 for rank 5 and -1 for rank 3.
        /// </summary>
        public int GetEquipableRarityAtRank(int pRank)
        {
            var vRequirements = baseData.RankRequirements;
            for (int i = 0; i < vRequirements.Length; i++)
            {
                if (vRequirements[i] == pRank)
                {
                    return i;
                }
            }

            return -1;
        }

        public bool CanCraftAtleastOne()
        {
            var vRarity = GetOwner().rarity + 1;
            var vRank = GetOwner().rank;
            // Walks down from the owner's rarity plus one; target i is crafted from rarity i - 1,
            // and the loop stops once that source would be COMMON, so common pieces never count
            // here. Success needs CRAFTING_NUMBER_REQUIRE pieces of the source and an owner rank
            // that meets the target's requirement.
            for (var i = vRarity; i >= Rarity.COMMON; i--)
            {
                var vCraftFrom = i - 1;
                if (vCraftFrom <= Rarity.COMMON)
                {
                    break;
                }

                var vFromStockNumber = GetStockNumber(vCraftFrom);
                var vrequiredRank = baseData.RankRequirements[i];
                if (vFromStockNumber >= EquipmentSetting.CRAFTING_NUMBER_REQUIRE && vrequiredRank <= vRank)
                {
                    Debug.Log(getId() + " Can craft at leat one item rarity " + i);
                    return true;
                }
            }

            return false;
        }

        public bool CanCraftFromPiecesDirectly(int pRarity)
        {
            // The crystal cost is checked first, then the pieces: at least CRAFTING_NUMBER_REQUIRE
            // of rarity pRarity - 1. A rarity of 0 or below returns false.
            var vCost = GetCraftFromPiecesCost(pRarity);
            if (!GameData.currencyGroup.canPayCrystal(vCost))
            {
                return false;
            }

            if (pRarity > 0)
            {
                var vStockNumber = GetStockNumber(pRarity - 1);
                if (vStockNumber < EquipmentSetting.CRAFTING_NUMBER_REQUIRE)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        public bool CraftFromPieces(int pRarity)
        {
            if (!CanCraftFromPiecesDirectly(pRarity))
            {
                return false;
            }

            var vCost = GetCraftFromPiecesCost(pRarity);
            if (!GameData.currencyGroup.payCrystal(vCost))
            {
                return false;
            }

            // One pass adds 1 to the target entry and takes CRAFTING_NUMBER_REQUIRE from the
            // source entry; only existing entries change, and no EquipmentArchivedEvent or
            // attribute refresh happens here.
            for (var i = 0; i < mRarities.getTotalValues(); i++)
            {
                if (mRarities.getValueAt(i) == pRarity)
                {
                    var number = mStockNumbers.getValueAt(i);
                    mStockNumbers.setValueAt(i, number + 1);
                }

                if (mRarities.getValueAt(i) == pRarity - 1)
                {
                    var number = mStockNumbers.getValueAt(i);
                    mStockNumbers.setValueAt(i, number - EquipmentSetting.CRAFTING_NUMBER_REQUIRE);
                }
            }

            return true;
        }

        public int GetCraftFromPiecesCost(int pRarity)
        {
            // E.g. rarity 2 costs (2 + 1) × 100 = 300 crystals.
            return (pRarity + 1) * 100;
        }

        /// <summary>
        /// Checks whether lower rarities could be chain-crafted up to pRarity: a shortfall at one
        /// level is multiplied by CRAFTING_NUMBER_REQUIRE and looked for one level lower. E.g. with
        /// a requirement of 3 and 1 piece of pRarity - 1, the next step needs (3 - 1) × 3 = 6
        /// pieces of pRarity - 2. Crystals and rank are not considered.
        /// </summary>
        public bool CanCraftFromPieces(int pRarity)
        {
            int require = EquipmentSetting.CRAFTING_NUMBER_REQUIRE;
            for (int i = pRarity; i > Rarity.COMMON; i--)
            {
                int stock = GetStockNumber(i - 1);
                if (stock >= require)
                {
                    return true;
                }

                require = (require - stock) * EquipmentSetting.CRAFTING_NUMBER_REQUIRE;
            }

            return false;
        }

        public int GetHighestRarityCanCraft(bool pAllConditions = true)
        {
            // Starts from the owner's rarity plus one, capped at GLORY.
            var vRarity = GetOwner().rarity + 1; //start from 0
            var vRank = GetOwner().rank;
            if (vRarity > Rarity.GLORY)
            {
                vRarity = Rarity.GLORY;
            }

            var vRankRequirement = baseData.RankRequirements[vRarity];
            // && binds tighter than ||, so the loop steps down while the rarity cannot be
            // chain-crafted above COMMON, or while its rank requirement exceeds the owner's rank;
            // reaching COMMON stops it, and that result is logged as an error.
            while (!CanCraftFromPieces(vRarity) && vRarity > Rarity.COMMON
                || vRankRequirement > vRank)
            {
                vRarity--;
                vRankRequirement = baseData.RankRequirements[vRarity];
                if (vRarity <= Rarity.COMMON)
                {
                    break;
                }
            }

            if (vRarity == Rarity.COMMON)
            {
                Debug.LogError("Something wrong here!");
            }

            return vRarity;
        }

        /// <summary>
        /// True when the owner qualifies for a better owned rarity than the one equipped.
        /// </summary>
        public bool CanUpToNextRarity()
        {
            var vCurrentRarity = GetCurrentRarity();
            var vNextHighestRarity = GetHighestRarity(true);

            return vCurrentRarity < vNextHighestRarity;
        }

        public bool Upgrade()
        {
            if (!CanUpgrade())
            {
                return false;
            }

            //Pay crystal
            var crystalCost = GetUpgradeCost();
            // The payment result is not checked, because CanUpgrade has already confirmed the
            // crystals.
            GameData.currencyGroup.payCrystal(crystalCost);

            mRank.addValue(1);
            refreshAttributes();

            // Listeners are notified only after the new rank and attributes are in place.
            onRankChanged.Raise();
            return true;
        }

        public int GetUpgradeCost()
        {
            // E.g. rank 1 costs (1 + 1) × 100 = 200 crystals.
            return (Rank + 1) * 100;
        }

        public bool CanUpgrade()
        {
            // IsUnlocked() tests the COMMON requirements.
            return IsUnlocked() && HasItem() && GameData.currencyGroup.canPayCrystal(GetUpgradeCost());
        }

        /// <summary>
        /// Lists the attributes of the given rarity that the current level unlocks, each followed
        /// by a newline, including after the last one.
        /// </summary>
        public string GetBonusInfos(int pRarity)
        {
            var vAttributes = ConvertAttributes(pRarity);
            var vStrBuilder = new StringBuilder();

            for (int i = 0; i < vAttributes.Count; i++)
            {
                if (getLevel() >= vAttributes[i].unlock)
                {
                    vStrBuilder.Append(vAttributes[i].GetLocalizedBonusDesc(getLevel()));
                    vStrBuilder.Append("\n");
                }
            }

            return vStrBuilder.ToString();
        }

        /// <summary>
        /// Lines are joined by a newline placed before every line but the first. With
        /// pShowIncrease, a positive per-level increase such as 0.5 is appended as a green
        /// "(+0.5)"; a zero increase adds nothing.
        /// </summary>
        public override string GetBonusDescription(bool pCheckLevelCondition, bool pShowIncrease = false)
        {
            var vStrBuilder = new StringBuilder();
            var vAttributes = getAttributes();
            var vFirstAppend = false;
            foreach (var attribute in vAttributes)
            {
                if (!pCheckLevelCondition || (pCheckLevelCondition && getLevel() >= attribute.unlock))
                {
                    if (vFirstAppend)
                    {
                        vStrBuilder.Append("\n");
                    }

                    var vStr = attribute.GetLocalizedBonusDesc(getLevel());
                    vStrBuilder.Append(vStr);

                    if (pShowIncrease)
                    {
                        float vIncrease = attribute.increase;
                        if (vIncrease > 0)
                        {
                            vStrBuilder.Append("<color=#009438FF>(+").Append(vIncrease).Append(")</color>");
                        }
                        else if (vIncrease < 0)
                        {
                            vStrBuilder.Append("(<color=#009438FF>").Append(vIncrease).Append(")</color>");
                        }
                    }

                    vFirstAppend = true;
                }
            }

            return vStrBuilder.ToString();
        }

        /// <summary>
        /// Same layout as the other overload, but unlocks are judged against pLevel and each
        /// description is rendered for pLevel.
        /// </summary>
        public override string GetBonusDescription(int pLevel, bool pShowIncrease = false)
        {
            var vAttributes = getAttributes();
            var vStrBuilder = new StringBuilder();
            var vFirstAppend = false;
            foreach (var attribute in vAttributes)
            {
                if (pLevel >= attribute.unlock)
                {
                    if (vFirstAppend)
                    {
                        vStrBuilder.Append("\n");
                    }

                    var vStr = attribute.GetLocalizedBonusDesc(pLevel);
                    vStrBuilder.Append(vStr);

                    if (pShowIncrease)
                    {
                        float vIncrease = attribute.increase;
                        if (vIncrease > 0)
                        {
                            vStrBuilder.Append("<color=#009438FF>(+").Append(vIncrease).Append(")</color>");
                        }
                        else if (vIncrease < 0)
                        {
                            vStrBuilder.Append("(<color=#009438FF>").Append(vIncrease).Append(")</color>");
                        }
                    }

                    vFirstAppend = true;
                }
            }

            return vStrBuilder.ToString();
        }

        /// <summary>
        /// Builds new attributes for one rarity from the definition; -1 means the equipped rarity.
        /// </summary>
        private List<Attribute> ConvertAttributes(int pRarity = -1)
        {
            var vReturn = new List<Attribute>();

            //NOTE: pRarity = -1: dynamic load rarity
            if (pRarity == -1)
            {
                pRarity = GetCurrentRarity();
            }
            foreach (var att in baseData.Attributes)
            {
                Attribute vAttribute = null;
                // Attributes with a per-rarity array take the entry at pRarity, the others their
                // single value, and zero values are dropped. E.g. values [0, 5, 8] give an
                // attribute of 5 at rarity 1 and none at rarity 0.
                if (att.values != null)
                {
                    if (att.values[pRarity] != 0)
                    {
                        vAttribute = new Attribute(att.id, att.values[pRarity]);
                    }
                }
                else if (att.value != 0)
                {
                    vAttribute = new Attribute(att.id, att.value);
                }

                if (vAttribute != null)
                {
                    vReturn.Add(vAttribute);
                }
            }

            return vReturn;
        }

        /// <summary>
        /// The inherited attribute list is cleared and refilled in place; with an equipped rarity
        /// of -1 it stays empty. The icon cache is dropped because the icon depends on the equipped
        /// rarity.
        /// </summary>
        protected override void refreshAttributes()
        {
            var vCurrentRarity = GetCurrentRarity();
            getAttributes().Clear();
            if (vCurrentRarity != -1)
            {
                var vAttributes = ConvertAttributes(vCurrentRarity);
                getAttributes().AddRange(vAttributes);
            }
            mSptIcon = null;
        }
    }

    [Serializable]
    public class EquipmentRarityCopy : IComparable<EquipmentRarityCopy>
    {
        public int ownerId;
        public int gearId;
        public int rarity;
        public int stock;
        public bool equipped;
        /// <summary>
        /// Sorts by owner, then gear, then rarity. E.g. same owner and gear with rarities 3 and 1
        /// puts rarity 1 first, while different gears of one owner are ordered by gear id.
        /// </summary>
        public int CompareTo(EquipmentRarityCopy other)
        {
            if (ownerId != other.ownerId)
            {
                return ownerId.CompareTo(other.ownerId);
            }
            else if (ownerId == other.ownerId && gearId == other.gearId)
            {
                return rarity.CompareTo(other.rarity);
            }
            return gearId.CompareTo(other.gearId);
        }
    }
}
