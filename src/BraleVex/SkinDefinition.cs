/*
 * Serializable skin record, ordered by owner and then rarity, with a bundle-pack value read lazily
 * from its attribute list.
 */
using System;

namespace BraleVex
{
    [System.Serializable]
    public class SkinDefinition : MerchadiseAttributes, IComparable<SkinDefinition>
    {
        public int id;
        public int ownerId;
        public string skinId;
        public int rarity;
        public string name;
        public string description;

        /// <summary>
        /// Compares owner id first, then rarity ascending, so owner 1 with rarity 3 sorts before
        /// owner 2 with rarity 0.
        /// </summary>
        public int CompareTo(SkinDefinition other)
        {
            if(ownerId != other.ownerId)
            {
                return ownerId.CompareTo(other.ownerId);
            }

            return rarity.CompareTo(other.rarity);
        }

        private int mBundlerPackBonded = -1;
        public int BundlerPackBonded
        {
            get
            {
                if (!mParsedAttributes)
                {
                    ParseAttributes();
                }
                return mBundlerPackBonded;
            }
        }

        protected override void ParseAttributes()
        {
            base.ParseAttributes();

            // The value stays -1 when no attribute has id 1010. If several match, the last one
            // wins, because the loop never breaks.
            for (int i = 0; i < Attributes.Count; i++)
            {
                if (Attributes[i].id == 1010)
                {
                    mBundlerPackBonded = (int)Attributes[i].value;
                }
            }
        }

    }
}
