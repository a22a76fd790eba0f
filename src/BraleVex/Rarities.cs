/*
 * Loads rarity definitions from the Data/Rarities text resource and sorts them by ascending id.
 * Lookups scan the sorted list. The mythical rarity (id 5) is left out of
 * GetRaritiesExceptMythical and skipped by the craft-value match. That match walks the rarities in
 * id order and returns the first whose craftEquipmentCeil × craftMultiplier reaches the given
 * value.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Utilities.Common;

namespace BraleVex
{
	public class Rarities
    {
        private const string FILE_PATH = "Data/Rarities";
        private const int RARITY_MYTHICAL_ID = 5;
        public const int Mythical = RARITY_MYTHICAL_ID;
        /// <summary>
        /// Mirrors IDs.RARITY_NULL.
        /// </summary>
        public const int None = IDs.RARITY_NULL;

        private List<RarityDefinition> mRarities;

        public Rarities()
        {
            string text = ParserUtils.getTextContent(FILE_PATH, true);
            mRarities = JsonHelper.getJsonList<RarityDefinition>(text);
            mRarities.Sort();
        }

        public RarityDefinition GetRarity(int pId)
        {
            for (int i = 0; i < mRarities.Count; i++)
            {
                if(mRarities[i].id == pId)
                {
                    return mRarities[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the internal sorted list itself, not a copy.
        /// </summary>
        public List<RarityDefinition> GetRarities()
        {
            return mRarities;
        }

        public List<RarityDefinition> GetRaritiesExceptMythical()
        {
            List<RarityDefinition> defs = new List<RarityDefinition>();
            for (int i = 0; i < mRarities.Count; i++)
            {
                if (mRarities[i].id != RARITY_MYTHICAL_ID)
                {
                    defs.Add(mRarities[i]);
                }
            }
            return defs;
        }

        /// <summary>
        /// Example: with ceilings 100 and 300 and multiplier 1, a value of 150 returns the second
        /// rarity. If no rarity reaches the value, the last non-mythical rarity checked is
        /// returned; if every rarity is mythical, the one at index 0 is.
        /// </summary>
        public RarityDefinition GetRarityNextToCraftValue(float pCraftValue)
        {
            int startIndex = 0;
            for (int i = 0; i < mRarities.Count; i++)
            {
                if (mRarities[i].id == RARITY_MYTHICAL_ID)
                {
                    continue;
                }
                startIndex = i;
                if (mRarities[i].craftEquipmentCeil * mRarities[i].craftMultiplier >= pCraftValue)
                {
                    return mRarities[i];
                }
            }
            return mRarities[startIndex];
        }
    }
}
