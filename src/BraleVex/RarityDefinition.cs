/*
 * Serializable rarity row loaded from JSON. craftMultiplier is initialized to 1, and CompareTo
 * orders rarities by ascending id, which Rarities uses when it sorts.
 */
using System;
using UnityEngine;

namespace BraleVex
{
	[Serializable]
	public class RarityDefinition: IComparable<RarityDefinition>
	{
        public int id;
        public string name;
        public int elementValue;
        public int breakEquipmentCost;
        public int craftEquipmentCost;
        public int craftEquipmentCeil;
        public float craftMultiplier = 1f;
        public int qualityPowerBonus;
        public int qualityPowerRequirement;
        public int rollArtifactChance;

        public int CompareTo(RarityDefinition other)
        {
            return id.CompareTo(other.id);
        }
    }
}
