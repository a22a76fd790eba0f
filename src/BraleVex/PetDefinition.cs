/*
 * Serializable pet definition record that sorts by rarity, then by name.
 */
using System;
using System.Collections.Generic;
using ralderix;

namespace BraleVex
{
    [Serializable]
    public class PetDefinition : IComparable<PetDefinition>
    {
        public int id;
        public string name;
        public int defaultRarity;
        public int leaderId;

        public int totalPieces;
        public List<AttributeParse> Attributes;
        /// <summary>
        /// Lower defaultRarity sorts first, and equal rarities fall back to a culture-aware name
        /// comparison.
        /// </summary>
        public int CompareTo(PetDefinition other)
        {
            if (defaultRarity == other.defaultRarity)
            {
                return this.name.CompareTo(other.name);
            }
            return defaultRarity.CompareTo(other.defaultRarity);
        }
    }
}
