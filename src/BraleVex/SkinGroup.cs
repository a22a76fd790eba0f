/*
 * Loads hero, leader and pet skin definitions from three JSON text assets when constructed, and
 * wraps each definition in a SkinData of the matching type. Every skin is indexed twice. It
 * becomes a child of one of three sub-groups (ids 0, 1 and 2), which GetSkin searches by skin id
 * alone. It also goes into a per-type dictionary keyed by the definition's ownerId, whose lists
 * are sorted once loading ends. The owner-based getters return those stored lists directly, or
 * null when the owner has no skins.
 */
using System.Collections.Generic;
using ralderix;
namespace BraleVex
{
    public class SkinGroup : DataGroup
    {
        private const string HERO_SKINS_PATH = "Data/HeroSkins";
        private const string KING_SKINS_PATH = "Data/KingSkins";
        private const string PET_SKINS_PATH = "Data/PetSkins";

        /// <summary>
        /// Sub-groups with child ids 0, 1 and 2 hold the SkinData children of each type.
        /// </summary>
        DataGroup mHeroSkinsGroup;
        DataGroup mLeaderSkinsGroup;
        DataGroup mPetSkinsGroup;

        /// <summary>
        /// Each dictionary maps an ownerId to that owner's skins, sorted by SkinData.CompareTo.
        /// </summary>
        Dictionary<int, List<SkinData>> mHeroesSkinDict;
        Dictionary<int, List<SkinData>> mKingsSkinDict;
        Dictionary<int, List<SkinData>> mPetsSkinDict;
        public SkinGroup (int pId) : base (pId)
        {
            mHeroSkinsGroup = addData<DataGroup> (new DataGroup (0));
            mLeaderSkinsGroup = addData<DataGroup> (new DataGroup (1));
            mPetSkinsGroup = addData<DataGroup> (new DataGroup (2));

            // Any of the three arrays may be null, in which case that skin type is skipped below
            // and its dictionary stays empty.
            SkinDefinition[] heroSkinDefinitions = JsonHelper.getJsonArray<SkinDefinition> (ParserUtils.getTextContent (HERO_SKINS_PATH, true));
            SkinDefinition[] leaderSkinDefinitions = JsonHelper.getJsonArray<SkinDefinition> (ParserUtils.getTextContent (KING_SKINS_PATH, true));
            SkinDefinition[] petSkinDefinitions = JsonHelper.getJsonArray<SkinDefinition> (ParserUtils.getTextContent (PET_SKINS_PATH, true));

            mHeroesSkinDict = new Dictionary<int, List<SkinData>> ();
            mKingsSkinDict = new Dictionary<int, List<SkinData>> ();
            mPetsSkinDict = new Dictionary<int, List<SkinData>> ();
            // HERO SKIN
            if (heroSkinDefinitions != null) {
                // Each definition's id becomes the SkinData id. The owner's list is created the
                // first time that ownerId appears.
                for (int i = 0; i < heroSkinDefinitions.Length; i++) {
                    var skinData = new SkinData (heroSkinDefinitions [i].id, heroSkinDefinitions [i], SkinType.HeroSkin);
                    if (!mHeroesSkinDict.ContainsKey (heroSkinDefinitions [i].ownerId)) {
                        mHeroesSkinDict.Add (heroSkinDefinitions [i].ownerId, new List<SkinData> ());
                    }
                    mHeroesSkinDict [heroSkinDefinitions [i].ownerId].Add (skinData);
                    // Adding the skin to the sub-group as well is what lets GetSkin find it by id
                    // without knowing the owner.
                    mHeroSkinsGroup.addData (skinData);
                }

                // Sorting runs only after every skin is added, so each list's final order does not
                // depend on the order of entries in the file.
                foreach (var kvp in mHeroesSkinDict) {
                    kvp.Value.Sort ();
                }
            }

            // KING SKIN
            if (leaderSkinDefinitions != null) {
                for (int i = 0; i < leaderSkinDefinitions.Length; i++) {
                    var skinData = new SkinData (leaderSkinDefinitions [i].id, leaderSkinDefinitions [i], SkinType.LeaderSkin);
                    if (!mKingsSkinDict.ContainsKey (leaderSkinDefinitions [i].ownerId)) {
                        mKingsSkinDict.Add (leaderSkinDefinitions [i].ownerId, new List<SkinData> ());
                    }
                    mKingsSkinDict [leaderSkinDefinitions [i].ownerId].Add (skinData);
                    mLeaderSkinsGroup.addData (skinData);
                }
                foreach (var kvp in mKingsSkinDict) {
                    kvp.Value.Sort ();
                }
            }

            // PET SKIN
            if (petSkinDefinitions != null) {
                for (int i = 0; i < petSkinDefinitions.Length; i++) {
                    var skinData = new SkinData (petSkinDefinitions [i].id, petSkinDefinitions [i], SkinType.PetSkin);
                    if (!mPetsSkinDict.ContainsKey (petSkinDefinitions [i].ownerId)) {
                        mPetsSkinDict.Add (petSkinDefinitions [i].ownerId, new List<SkinData> ());
                    }
                    mPetsSkinDict [petSkinDefinitions [i].ownerId].Add (skinData);
                    mPetSkinsGroup.addData (skinData);
                }
                foreach (var kvp in mPetsSkinDict) {
                    kvp.Value.Sort ();
                }
            }
        }

        /// <summary>
        /// Returns the dictionary's own list rather than a copy, so changes made by a caller alter
        /// what later calls see. An unknown hero id gives null, not an empty list.
        /// </summary>
        public List<SkinData> GetHeroSkins (int pHeroId)
        {
            if (!mHeroesSkinDict.ContainsKey (pHeroId))
                return null;
            return mHeroesSkinDict [pHeroId];
        }

        /// <summary>
        /// Linear search of the owner's sorted list by definition id. For example, hero 3 with skin
        /// id 12 returns null if hero 3 has no skins or none of its skins has id 12.
        /// </summary>
        public SkinData GetHeroSkin (int pHeroId, int pSkinId)
        {
            if (mHeroesSkinDict.ContainsKey (pHeroId)) {
                foreach (SkinData data in mHeroesSkinDict[pHeroId]) {
                    if (data.baseData.id == pSkinId)
                        return data;
                }
            }
            return null;
        }

        public List<SkinData> GetLeaderSkins (int pKingId)
        {
            // Like GetHeroSkins, this returns the stored list itself, or null for an unknown
            // leader id.
            if (!mKingsSkinDict.ContainsKey (pKingId))
                return null;
            return mKingsSkinDict [pKingId];
        }

        public SkinData GetLeaderSkin (int pKingId, int pSkinId)
        {
            // Matches on baseData.id within the leader's list only, so a skin id belonging to
            // another leader is not found.
            if (mKingsSkinDict.ContainsKey (pKingId)) {
                foreach (SkinData data in mKingsSkinDict[pKingId]) {
                    if (data.baseData.id == pSkinId)
                        return data;
                }
            }
            return null;
        }

        public List<SkinData> GetPetsSkins (int pPetId)
        {
            // Returns the stored list itself, or null when the pet has no skins.
            if (!mPetsSkinDict.ContainsKey (pPetId))
                return null;
            return mPetsSkinDict [pPetId];
        }

        public SkinData GetPetSkin (int pPetId, int pSkinId)
        {
            // Null is returned both for an unknown pet and for a skin id outside that pet's list.
            if (mPetsSkinDict.ContainsKey (pPetId)) {
                foreach (SkinData data in mPetsSkinDict[pPetId]) {
                    if (data.baseData.id == pSkinId)
                        return data;
                }
            }
            return null;
        }

        public SkinData GetSkin (int pId, SkinType pSkinType)
        {
            // Looks the skin up in the sub-group for its type, so only the skin id and type are
            // needed. A type other than the three handled gives null.
            switch (pSkinType) {
            case SkinType.HeroSkin:
                return mHeroSkinsGroup.getDataById<SkinData> (pId);
            case SkinType.LeaderSkin:
                return mLeaderSkinsGroup.getDataById<SkinData> (pId);
            case SkinType.PetSkin:
                return mPetSkinsGroup.getDataById<SkinData> (pId);
            default:
                return null;
            }
        }
    }
}
