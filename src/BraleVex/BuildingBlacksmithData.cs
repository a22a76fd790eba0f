/*
 * Gives the blacksmith building its rank-based break and craft slot counts and a saved stock of
 * crafting elements, one integer per rarity id. Breaking gear pays crystals, removes copies of
 * gear at a rarity and adds the same number of elements of that rarity. Crafting pays crystals,
 * spends elements, and adds one copy of a random piece of gear at a rolled rarity. The roll
 * favours rarities whose craft ceiling lies close to the value of the spent elements. Element
 * counts are read and written through the group that load rebuilds from the current rarity list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BraleVex
{
    public class BuildingBlacksmithData : BuildingData
    {
        /// <summary>
        /// Per-rank break slot counts; entry i is the count at rank i + 1.
        /// </summary>
        private int[] mBreakSlot;
        private int[] mCraftSlot;
        /// <summary>
        /// Child group, id 20, holding one IntegerData per rarity id whose value is the stored
        /// element count.
        /// </summary>
        private ralderix.DataGroup mElementsGroup;

        public BuildingBlacksmithData(int pId, string pNameKey, int[] pCost, int[] pBuildTime, BuildingData.BuildingRequirement[] pUnlockCondition, int[] pBreakSlot, int[] pCraftSlot, bool pUnlockByDefault, bool pUnlockByPay) : base(pId, pNameKey, pCost, pBuildTime, pUnlockCondition, pUnlockByDefault, pUnlockByPay)
        {
            mBreakSlot = pBreakSlot;
            mCraftSlot = pCraftSlot;
            // If adding the group under id 20 throws, whatever is registered under that id is
            // deleted and the add is retried once; a second failure propagates out of the
            // constructor.
            try
            {
                mElementsGroup = addData(new ralderix.DataGroup(20));
            }
            catch
            {
                deleteDataById(20);
                mElementsGroup = addData(new ralderix.DataGroup(20));
            }
        }

        public override void load()
        {
            base.load();
            // Children are rebuilt from the current rarity definitions before the group's own
            // load, so every rarity id has an entry for the loaded values.
            mElementsGroup.getChildDatas().Clear();
            foreach (RarityDefinition rarity in GameData.getInstance().rarities.GetRarities())
            {
                mElementsGroup.addData(new ralderix.IntegerData(rarity.id));
            }
            mElementsGroup.load();
        }

        public int GetBreakSlot()
        {
            return GetBreakSlotAtRank(rank);
        }

        /// <summary>
        /// Rank 0 or less gives no slots, rank r reads entry r - 1, and ranks past the table clamp
        /// to the last entry; with {1, 2, 3}, rank 2 gives 2 and rank 5 gives 3. Any positive rank
        /// needs a non-empty table.
        /// </summary>
        public int GetBreakSlotAtRank(int pRank)
        {
            if (pRank <= 0)
            {
                //default slot
                return 0;
            }
            else if (pRank > mBreakSlot.Length)
            {
                return mBreakSlot[mBreakSlot.Length - 1];
            }

            return mBreakSlot[pRank - 1];
        }

        public int GetCraftSlot()
        {
            return GetCraftSlotAtRank(rank);
        }

        /// <summary>
        /// Same rank mapping and clamping as GetBreakSlotAtRank, over the craft table.
        /// </summary>
        public int GetCraftSlotAtRank(int pRank)
        {
            if (pRank <= 0)
            {
                //default slot
                return 0;
            }
            else if (pRank > mCraftSlot.Length)
            {
                return mCraftSlot[mCraftSlot.Length - 1];
            }

            return mCraftSlot[pRank - 1];
        }

        /// <summary>
        /// A negative pValue removes elements; the new count is saved at once.
        /// </summary>
        public void AddElement(int pRarity, int pValue)
        {
            ralderix.IntegerData element = mElementsGroup.getDataById<ralderix.IntegerData>(pRarity);
            element.addValue(pValue);
            element.save();
        }

        public int GetElementQuantity(int pRarity)
        {
            return mElementsGroup.getDataById<ralderix.IntegerData>(pRarity).getValue();
        }

        /// <summary>
        /// The lists are parallel by index, and pBreakNumbers needs at least as many entries as
        /// pGearRarities. With rarities {1, 2}, counts {3, 1} and break costs 10 and 25, the cost
        /// is 3 × 10 + 1 × 25 = 55.
        /// </summary>
        public int GetBreakCost(List<int> pGearRarities, List<int> pBreakNumbers)
        {
            int cost = 0;
            Rarities rarities = gameData.rarities;
            for (int i = 0; i < pGearRarities.Count; i++)
            {
                int dismantleGearCost = rarities.GetRarity(pGearRarities[i]).breakEquipmentCost;
                int currentCost = dismantleGearCost * pBreakNumbers[i];
                cost += currentCost;
            }

            return cost;
        }

        /// <summary>
        /// The three lists are parallel by index. Nothing changes unless payCrystal succeeds; then
        /// each gear loses breakNumber copies at its rarity and the blacksmith gains the same
        /// number of elements of that rarity.
        /// </summary>
        public bool Break(List<int> pGearIds, List<int> pGearRarities, List<int> pBreakNumbers)
        {
            int cost = GetBreakCost(pGearRarities, pBreakNumbers);
            if (gameData.currencyGroup.payCrystal(cost))
            {
                for (int i = 0; i < pGearIds.Count; i++)
                {
                    int breakNumber = pBreakNumbers[i];
                    gameData.equipmentGroup.GetEquipment(pGearIds[i]).Add(pGearRarities[i], (-1) * breakNumber);
                    AddElement(pGearRarities[i], breakNumber);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Each key is a rarity id and each value an element count; the cost is the sum of
        /// craftEquipmentCost times count.
        /// </summary>
        public int GetCraftCost(Dictionary<int, int> pElements)
        {
            int cost = 0;

            foreach (KeyValuePair<int, int> element in pElements)
            {
                cost += gameData.rarities.GetRarity(element.Key).craftEquipmentCost * element.Value;
            }

            return cost;
        }

        /// <summary>
        /// Sums elementValue × craftMultiplier × count per rarity, truncating each entry's product
        /// to int before adding it.
        /// </summary>
        private int ConvertElementsToValue(Dictionary<int, int> pElements)
        {
            int convertedValue = 0;

            foreach (KeyValuePair<int, int> element in pElements)
            {
                RarityDefinition elementRarity = gameData.rarities.GetRarity(element.Key);
                convertedValue += (int)(elementRarity.elementValue * elementRarity.craftMultiplier * element.Value);
            }

            return convertedValue;
        }

        /// <summary>
        /// Returns one percentage per non-mythical rarity in list order, or null for an empty
        /// dictionary. Rarity id 0, and ids above the one next to the element value (capped at 4),
        /// get 0. The rest are weighted by 1 / |ceil × multiplier − value| and scaled to sum to
        /// 100. With eligible effective values 10 and 30, value 20 gives 50% each; value 25 gives
        /// weights 1/15 and 1/5, so 25% and 75%.
        /// </summary>
        public float[] GetCraftChances(Dictionary<int, int> pElements)
        {
            if (pElements.Count > 0)
            {
                List<RarityDefinition> rarities = gameData.rarities.GetRaritiesExceptMythical();
                int convertedToValue = ConvertElementsToValue(pElements);
                int nextToValueRarity = gameData.rarities.GetRarityNextToCraftValue(convertedToValue).id;
                if (nextToValueRarity > 4)
                {
                    nextToValueRarity = 4;
                }

                int totalRarities = rarities.Count;

                float[] chances = new float[totalRarities];
                float totalValue = 0;

                for (int i = 0; i < totalRarities; i++)
                {
                    if (rarities[i].id == 0 || rarities[i].id > nextToValueRarity)
                    {
                        chances[i] = 0;
                    }
                    else
                    {
                        float effectiveValue = rarities[i].craftEquipmentCeil * rarities[i].craftMultiplier;
                        // An exact match would divide by zero, so the value is raised by one; the
                        // raised value is kept for later rarities in the loop.
                        if (effectiveValue == convertedToValue)
                        {
                            convertedToValue++;
                        }

                        chances[i] = 1f / Mathf.Abs(effectiveValue - convertedToValue);
                        totalValue += chances[i];
                    }
                }

                float[] finalChances = new float[chances.Length];
                for (int i = 0; i < chances.Length; i++)
                {
                    finalChances[i] = chances[i] / totalValue * 100f;
                }

                return finalChances;
            }

            return null;
        }

        /// <summary>
        /// A random gear is picked before paying, so with no gear nothing is charged and null is
        /// returned; a failed crystal payment also returns null.
        /// </summary>
        internal CraftResult Craft(Dictionary<int, int> pElements)
        {
            int cost = GetCraftCost(pElements);
            EquipmentData randomGear = gameData.equipmentGroup.GetRandom(true);
            if (randomGear != null && gameData.currencyGroup.payCrystal(cost))
            {
                foreach (KeyValuePair<int, int> element in pElements)
                {
                    // Zero counts and key -1 are skipped when spending elements.
                    if (element.Value != 0 && element.Key != -1)
                    {
                        AddElement(element.Key, -element.Value);
                    }
                }

                // The roll uses the passed dictionary, not the stored stock, so spending the
                // elements first does not change the chances.
                int rarity = LogicGeneral.CalcRandomWithChances(GetCraftChances(pElements));

                if (randomGear != null)
                {
                    randomGear.Add(rarity, 1);
                    randomGear.save();
                    return new CraftResult()
                    {
                        gearId = randomGear.getId(),
                        rarity = rarity
                    };
                }
            }

            return null;

        }

        /// <summary>
        /// True once the element value reaches the effective craft ceiling (ceil × multiplier) of
        /// rarity id 1.
        /// </summary>
        public bool CanCraft(Dictionary<int, int> pElements)
        {
            int convertedToValue = ConvertElementsToValue(pElements);
            RarityDefinition minRarity = gameData.rarities.GetRarity(1);
            return !(convertedToValue < (minRarity.craftEquipmentCeil * minRarity.craftMultiplier));
        }

        public class CraftResult
        {
            public int gearId;
            public int rarity;
        }
    }
}
