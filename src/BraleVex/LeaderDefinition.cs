/*
 * Serializable leader record: id, name, rarity and attribute list read by LeaderData.
 */
using System.Collections.Generic;

namespace BraleVex
{
    [System.Serializable]
    public class LeaderDefinition
    {
        public int id;
        public string name;
        public int rarity;
        public List<AttributeParse> Attributes;
    }
}
