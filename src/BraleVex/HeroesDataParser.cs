/*
 * Reads hero records from a data file through ParserUtils, receives each one as a HeroDataHelper,
 * and appends one HeroData per record to the caller's list in the order the callback is invoked.
 * The helper structs carry the record fields: id, name, default flag, default rarity and parsed
 * attributes for heroes, plus the equipment fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BraleVex
{
    public class HeroesDataParser
    {
        [System.Serializable]
        public struct EquipmentDataHelper
        {
            public int ID;
            public string Name;
            public int HeroID;
            public int EquipmentSlot;
            public int RankRequirement;
            public List<Attribute> Attributes;
        }

        [System.Serializable]
        public struct HeroDataHelper
        {
            public int ID;
            public string Name;
            public bool IsDefault;
            public int DefaultRarity;
            public List<AttributeParse> Attributes;
        }

        public static void parser(string pHeroFilePath, List<HeroData> pList)
        {
            ParserUtils.parser<HeroDataHelper>(pHeroFilePath, (helper) =>
            {
                var h = helper;
                pList.Add(new HeroData(h.ID, h.Name, h.IsDefault, h.DefaultRarity, h.Attributes));
            });
        }
    }
}
