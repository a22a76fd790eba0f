/*
 * Describes one artifact attribute as serialized data and resolves its display text. The localized
 * properties build a lookup key from attId the first time and keep the resolved id in the fields
 * that start as NONE. The default properties read the name and short description from the shared
 * attribute collection.
 */
using UnityEngine;
using System;

namespace BraleVex
{
    [Serializable]
    public class ArtifactAttribute
    {
        public int attId;
        public bool rollable;
        public int rarity;

        public Localization.ID localizedBonusId = Localization.ID.NONE;
        public Localization.ID localizedNameId = Localization.ID.NONE;

        public string defaultName;

        public string attLocalizedBonusDesc
        {
            get
            {
                string ret = "";
                if (localizedBonusId != Localization.ID.NONE)
                    ret = Localization.Get(localizedBonusId);
                else
                    ret = Localization.Get("ATTRIBUTE_BONUS_" + attId, ref localizedBonusId);

                return ret;
            }
        }

        public string attLocalizedName
        {
            get
            {
                string ret = "";
                if (localizedNameId != Localization.ID.NONE)
                    ret = Localization.Get(localizedNameId);
                else
                    ret = Localization.Get("ATTRIBUTE_NAME_" + attId, ref localizedNameId);

                return ret;
            }
        }

        public string attDefaultBonusDesc
        {
            get
            {
                AttributeDefinition definition = AttributesCollection.instance.Get(attId);
                if (definition != null)
                    return definition.shortDesc;

                // With no definition the text is the id plus a marker, such as "42 is null",
                // rather than an exception.
                return attId + " is null";
            }
        }

        public string attDefaultName
        {
            get
            {
                AttributeDefinition definition = AttributesCollection.instance.Get(attId);
                if (definition != null)
                    return definition.name;

                return attId + " is null";
            }
        }
    }
}
