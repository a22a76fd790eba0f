/*
 * Central asset table loaded from Resources that holds materials, colors, sprite lists and Spine
 * skeleton data, and maps game ids, rarities and names onto them. Public getters use one of two
 * lookup paths: a case-insensitive name search or a bounds-checked index lookup. Both paths log an
 * error and return null or a default value instead of throwing when nothing matches. Several
 * getters first turn an id into a sprite name through a switch or a format string, then run the
 * name search.
 */
using System.Collections.Generic;
using Spine.Unity;
using Utilities.Common;
using Utilities.Inspector;
using UnityEngine;

namespace BraleVex
{
    [CreateAssetMenuAttribute(fileName = "GeneralSetting", menuName = "Assets/Scriptable Objects/Create General Setting")]
	public class GeneralSetting : ScriptableObject
	{
        /// <summary>
        /// Sprite names that GetCurrencyIcon searches for in sptCurrencyIcons, with one small and
        /// one big name per currency id; the comparison ignores case.
        /// </summary>
        private const string ICON_CURRENCY_GOLD = "iconSmallGold";
        private const string ICON_CURRENCY_GOLD_BIG = "iconBigGold";

        private const string ICON_CURRENCY_GEM = "iconSmallGem";
        private const string ICON_CURRENCY_GEM_BIG = "iconBigGem";

        private const string ICON_CURRENCY_HOLYDROP = "iconSmallHolyDrop";
        private const string ICON_CURRENCY_HOLYDROP_BIG = "iconBigHolyDrop";

        private const string ICON_CURRENCY_CRSYTAL = "iconSmallCrystal";
        private const string ICON_CURRENCY_CRSYTAL_BIG = "iconBigCrystal";

        private const string ICON_CURRENCY_FOOD = "iconSmallPetFood";
        private const string ICON_CURRENCY_FOOD_BIG = "iconBigPetFood";

        private const string ICON_CURRENCY_WOOD = "iconSmallWood";
        private const string ICON_CURRENCY_WOOD_BIG = "iconBigWood";

        private const string ICON_CURRENCY_NEW_YEAR = "NEW YEAR CURRENCY ICON HERE";
        private const string ICON_CURRENCY_NEW_YEAR_BIG = "BIG NEW YEAR CURRENCY ICON HERE";

        private const string ICON_CURRENCY_VALENTINE = "VALENTINE CURRENCY ICON HERE";
        private const string ICON_CURRENCY_VALENTINE_BIG = "BIG VALENTINE CURRENCY ICON HERE";

        private const string ICON_CURRENCY_EASTER = "iconSmallEgg";
        private const string ICON_CURRENCY_EASTER_BIG = "iconBigEgg";

        private const string ICON_CURRENCY_HALLOWEEN = "HALLOWEEN CURRENCY HERE";
        private const string ICON_CURRENCY_HALLOWEEN_BIG = "BIG HALLOWEEN CURRENCY HERE";

        private const string ICON_CURRENCY_CHRISMAS = "CHRISTMAS CURRENCY HERE";
        private const string ICON_CURRENCY_CHRISMAS_BIG = "BIG CHIRSTMAS CURRENCY HERE";

        private const string ICON_CURRENCY_DUNGEON_GOLD = "iconSmallGold2";
        private const string ICON_CURRENCY_DUNGEON_GOLD_BIG = "iconBigGold2";

        /// <summary>
        /// Public sprite names, so code outside this class can use them too.
        /// </summary>
        public const string ICON_HERO = "iconBigHero";
        public const string ICON_ITEM = "iconSmallItem";

        public const string ICON_PET = "ICON PET HERE";

        public const string ICON_LOCK = "iconLock";
        public const string ICON_HIDE = "graphCraft02C";

        public const string ICON_SKIN = "skinIcon";
        public const string ICON_SET = "iconFullSetItemBig";

        /// <summary>
        /// Ticket names are resolved through GetCommonIcon, so these sprites must be in
        /// sptCommonIcons.
        /// </summary>
        private const string ICON_TICKET = "iconSmallTicket";
        private const string ICON_TICKET_BIG = "iconBigTicket";
        private const string ICON_TICKET_BREAK = "iconTicketBreak";
        private const string ICON_TICKET_MULTI_BIG = "iconTicket";

        /// <summary>
        /// Special reward sprites that GetSpeicalRewardIcon looks up in sptCommonIcons.
        /// </summary>
        private const string ICON_SPECIAL_GOLD = "iconFreeGold";
        private const string ICON_SPECIAL_GEM = "iconFreeGem";
        private const string ICON_SPECIAL_CRYSTAL = "iconFreeCrystal";
        private const string ICON_SPECIAL_EASTER = "iconFreeEgg";

        /// <summary>
        /// Background that GetRarityBoxBg returns for rarity -1; it is searched for in
        /// sptCommonIcons, not in the rarity list.
        /// </summary>
        private const string ICON_BG_RARITY_NULL = "iconItemBase06";

        public const string BANNER_EASTER_POPUP = "EasterBanner";

        /// <summary>
        /// Cached asset, filled on the first access to instance.
        /// </summary>
        static GeneralSetting mInstance;

        public static GeneralSetting instance
        {
            get
            {
                // Reloads whenever the cache is null. Resources.Load returns null if no asset
                // exists at the path, so callers can receive null.
                if (mInstance == null)
                {
                    mInstance = Resources.Load<GeneralSetting>("Collection/GeneralSetting");
                }
                return mInstance;
            }
        }

        [Separator("Shader")]
        public Material greyMat;
        public Material skeletonGraphicMat;
        public Material skeletonFillableMat_building;
        public Material skeletonFillableMat_hero;

        [Separator("General Colors")]
        public Color availableTextColor;
        public Color unavailableTextColor;

        [Separator("* Icons Managed By Name")]
        public List<Sprite> sptCommonIcons;
        public List<Sprite> sptCurrencyIcons;
        public List<Sprite> sptBuildingThumbs;
        public List<Sprite> sptShopItemIcons;

        [Separator("* Icons Managed By ID")]
        public List<Sprite> sptEquipmentIcons;
        public List<Sprite> sptPetIcons;
        public List<Sprite> sptSkillIcons;
        public List<Sprite> sptPetSkinIcons;
        public List<Sprite> sptHeroSkinIcons;
        public List<Sprite> sptLeaderSkinIcons;
        public List<Sprite> sptPowerupIcons;
        public List<Sprite> sptPowerupSmallIcons;
        public List<Sprite> sptArtifactIcons;
        public List<Sprite> sptArtifactBrownIcons;
        public List<Sprite> sptChallengeRules;

        [Separator("* Icons Managed By Rarities")]
        public List<Sprite> sptRarityBoxBgs;
        public List<Sprite> sptRarityHexIcons;
        public List<Sprite> sptRarityBars;
        /// <summary>
        /// Indexed by rarity like the sprite lists; an index out of range yields default(Color),
        /// with all channels zero.
        /// </summary>
        public List<Color> rarityColors;
        public List<Sprite> sptRarityCircleBgs;
        public List<Sprite> sptElementIcons;
        public List<Sprite> sptRarityArtifactBgs;

        [Separator("* Animations")]
        public List<SkeletonDataAsset> heroesDataAssets;
        public List<SkeletonDataAsset> leadersDataAssets;
        public List<SkeletonDataAsset> petsDataAssets;

        /// <summary>
        /// Linear scan that returns the first non-null entry whose name equals pName ignoring case,
        /// so "IconLock" finds "iconLock". With duplicate names the earlier entry wins. A null
        /// pName never matches and falls through to the error log.
        /// </summary>
        private T GetAsset<T>(List<T> pSource, string pName) where T: UnityEngine.Object
        {
            for (int i = 0; i < pSource.Count; i++)
            {
                T obj = pSource[i];
                if (obj != null)
                {
                    if (pName != null && obj.name.ToLower() == pName.ToLower())
                    {
                        return obj;
                    }
                }
            }

            Debug.LogError(string.Format("Not found {0} with name {1}", typeof(T).Name, pName));
            return null;
        }

        /// <summary>
        /// Index lookup for any element type. Outside 0..Count-1 it logs and returns default(T),
        /// which is null for sprites and other assets.
        /// </summary>
        private T GetAsset<T>(List<T> pSource, int pIndex)
        {
            if (pIndex < 0 || pIndex >= pSource.Count)
            {
                Debug.LogError(string.Format("Index {0} {1} is invalid!", pIndex, typeof(T).Name));
                return default(T);
            }
            return pSource[pIndex];
        }

        /// <summary>
        /// Unlike the name-based GetAsset, this compares names exactly, including case, and does
        /// not skip null entries. A miss returns -1 after logging.
        /// </summary>
        private int GetAssetIndex<T>(List<T> pSource, string pName) where T: UnityEngine.Object
        {
            for (int i = 0; i < pSource.Count; i++)
            {
                if (pSource[i].name == pName)
                {
                    return i;
                }
            }

            Debug.LogError(string.Format("Not found {0} with name {1}", typeof(T).Name, pName));
            return -1;
        }

        public Sprite GetShopItemIcon(string pIdString)
        {
            return GetAsset(sptShopItemIcons, pIdString);
        }

        public Sprite GetPowerUpIcon(int pId)
        {
            return GetAsset(sptPowerupIcons, pId);
        }

        public Sprite GetPowerUpSmallIcon(int pId)
        {
            return GetAsset(sptPowerupSmallIcons, pId);
        }

        public SkeletonDataAsset GetHeroAnimationAsset(int pId)
        {
            return GetAsset(heroesDataAssets, pId);
        }

        public SkeletonDataAsset GetLeaderAnimationAsset(int pId)
        {
            return GetAsset(leadersDataAssets, pId);
        }

        public SkeletonDataAsset GetPetAnimationAsset(int pId)
        {
            return GetAsset(petsDataAssets, pId);
        }

        public Sprite GetRarityBoxBg(int pRarity)
        {
            // Rarity -1 means no rarity and selects a neutral background by name.
            if(pRarity == -1)
            {
                return GetAsset(sptCommonIcons, ICON_BG_RARITY_NULL);
            }
            return GetAsset(sptRarityBoxBgs, pRarity);
        }

        public Sprite GetRarityCircleBg(int pRarity)
        {
            return GetAsset(sptRarityCircleBgs, pRarity);
        }

        public Sprite GetRarityHexIcon(int pRarity)
        {
            return GetAsset(sptRarityHexIcons, pRarity);
        }

		public Sprite GetRarityBar(int pRarity)
		{
			return GetAsset(sptRarityBars, pRarity);
		}

		public Color GetRarityColor(int pRarity)
		{
			return GetAsset(rarityColors,pRarity);
		}

		/// <summary>
		/// Builds the localized rarity name, optionally wrapped in rich-text color tags. Rarities 0
		/// to 5 each have their own color and use Localization key 100 plus the rarity; for
		/// example, rarity 2 gives its color tag followed by Localization.Get(102).
		/// </summary>
		public string GetRarityName(int pRarity, bool pColored = true)
		{
            System.Text.StringBuilder pNameToEdit = new System.Text.StringBuilder();
            switch (pRarity)
			{
				case 0:
                    if (pColored) pNameToEdit.Append("<color=#B5C8DEFF>");
                    pNameToEdit.Append(Localization.Get(100));
					break;

				case 1:
					if (pColored) pNameToEdit.Append ("<color=#28F794FF>");
                    pNameToEdit.Append(Localization.Get(101));
					break;

				case 2:
					if (pColored) pNameToEdit.Append ("<color=#2189FEFF>");
                    pNameToEdit.Append(Localization.Get(102));
					break;

				case 3:
					if (pColored) pNameToEdit.Append ("<color=#D658FFFF>");
                    pNameToEdit.Append(Localization.Get(103));
					break;

				case 4:
					if (pColored) pNameToEdit.Append ("<color=#FF7200FF>");
                    pNameToEdit.Append(Localization.Get(104));
					break;

				case 5:
					if (pColored) pNameToEdit.Append ("<color=#FF005AFF>");
                    pNameToEdit.Append(Localization.Get(105));
					break;
			}

			// Appended whenever pColored is true, so a rarity outside 0 to 5 yields only this
			// closing tag; with pColored false, such a rarity yields an empty string.
			if (pColored) pNameToEdit.Append ("</color>");
			return pNameToEdit.ToString ();
		}

		public Sprite GetElementIcon(int pRarity)
		{
			return GetAsset(sptElementIcons, pRarity);
		}

        public Sprite GetRarityArtifactBg(int pRarity)
        {
            return GetAsset(sptRarityArtifactBgs, pRarity);
        }

        /// <summary>
        /// Name and index overloads read the same list. GetSkillIconIndex returns the index that
        /// the int overload accepts, but its match is case-sensitive.
        /// </summary>
        public Sprite GetSkillIcon(string pSptName)
        {
            return GetAsset(sptSkillIcons, pSptName);
        }

        public int GetSkillIconIndex(string pSptName)
        {
            return GetAssetIndex(sptSkillIcons, pSptName);
        }

        public Sprite GetSkillIcon(int pIndex)
        {
            return GetAsset(sptSkillIcons, pIndex);
        }

        public Sprite GetSkinIcon(string pSkinName, SkinType pSkinType)
        {
            // Chooses the list by skin type and then searches it by name; any other type returns
            // null without logging.
            switch (pSkinType)
            {
                case SkinType.PetSkin:
                    return GetAsset(sptPetSkinIcons, pSkinName);
                case SkinType.HeroSkin:
                    return GetAsset(sptHeroSkinIcons, pSkinName);
                case SkinType.LeaderSkin:
                    return GetAsset(sptLeaderSkinIcons, pSkinName);
            }

            return null;
        }

        public Sprite GetArtifactIcon(int pIndex, bool pIsGroupIcon)
        {
            // Group icons come from the brown artifact list; both lists are read with the same
            // index.
            if (pIsGroupIcon)
            {
                return GetAsset(sptArtifactBrownIcons, pIndex);
            }
            else
            {
                return GetAsset(sptArtifactIcons, pIndex);
            }
        }

		/// <summary>
		/// The currency id picks a name pair and pBig picks the big or small name; for example, id
		/// 1 with pBig false searches for "iconSmallGem". Id 6, negative ids and ids above 12
		/// return null without logging.
		/// </summary>
		public Sprite GetCurrencyIcon(int pId, bool pBig = true)
		{
			switch (pId)
			{
				case 0:
					return GetAsset(sptCurrencyIcons, pBig ? ICON_CURRENCY_GOLD_BIG : ICON_CURRENCY_GOLD);

				case 1:
					return GetAsset(sptCurrencyIcons, pBig ? ICON_CURRENCY_GEM_BIG : ICON_CURRENCY_GEM);

				case 2:
					return GetAsset(sptCurrencyIcons, pBig ? ICON_CURRENCY_HOLYDROP_BIG : ICON_CURRENCY_HOLYDROP);

				case 3:
					return GetAsset(sptCurrencyIcons, pBig ? ICON_CURRENCY_CRSYTAL_BIG : ICON_CURRENCY_CRSYTAL);

				case 4:
					return GetAsset(sptCurrencyIcons, pBig ? ICON_CURRENCY_FOOD_BIG : ICON_CURRENCY_FOOD);

				case 5:
					return GetAsset(sptCurrencyIcons, pBig ? ICON_CURRENCY_WOOD_BIG : ICON_CURRENCY_WOOD);

                case 7:
                    return GetAsset(sptCurrencyIcons, pBig ? ICON_CURRENCY_NEW_YEAR_BIG : ICON_CURRENCY_NEW_YEAR);

                case 8:
                    return GetAsset(sptCurrencyIcons, pBig ? ICON_CURRENCY_VALENTINE_BIG : ICON_CURRENCY_VALENTINE);

                case 9:
                    return GetAsset(sptCurrencyIcons, pBig ? ICON_CURRENCY_EASTER_BIG : ICON_CURRENCY_EASTER);

                case 10:
                    return GetAsset(sptCurrencyIcons, pBig ? ICON_CURRENCY_HALLOWEEN_BIG : ICON_CURRENCY_HALLOWEEN);
                case 11:
                    return GetAsset(sptCurrencyIcons, pBig ? ICON_CURRENCY_CHRISMAS_BIG : ICON_CURRENCY_CHRISMAS);

                case 12:
                    return GetAsset(sptCurrencyIcons, pBig ? ICON_CURRENCY_DUNGEON_GOLD_BIG : ICON_CURRENCY_DUNGEON_GOLD);  
                default:
                    return null;
            }
		}

		public Sprite GetSpeicalRewardIcon(int prewardType, int pRewardId)
		{
			// Only reward type 1 has special icons, for reward ids 0, 1, 3 and 9, which are the
			// ids GetCurrencyIcon uses for the same currencies; anything else returns null.
			if (prewardType == 1) {
				switch (pRewardId)
				{
					case 0:
						return GetAsset(sptCommonIcons, ICON_SPECIAL_GOLD);

					case 1:
						return GetAsset(sptCommonIcons, ICON_SPECIAL_GEM);
					
					case 3:
						return GetAsset(sptCommonIcons, ICON_SPECIAL_CRYSTAL);

					case 9:
						return GetAsset(sptCommonIcons, ICON_SPECIAL_EASTER);
				}
			}
			return null;
		}

		public Sprite GetTicketIcon(int pMode, bool pBig = true)
		{
			// Only mode 1 has ticket sprites; other modes return null.
			if (pMode == 1) {
				return GetCommonIcon (pBig ? ICON_TICKET_BIG : ICON_TICKET);
			}
			return null;
		}

		public Sprite GetSpecialTicketIcon(int pMode, bool pBrokenIcon = false)
		{
			if (pMode == 1) {
				return GetCommonIcon (pBrokenIcon ? ICON_TICKET_BREAK : ICON_TICKET_MULTI_BIG);
			}
			return null;
		}

		public Sprite GetEquipmentIcon(int pSlot, int pHeroId, int pRarity)
		{
            // Pads the hero id to two digits, so hero 3, slot 1, rarity 2 gives "item_03_1_2"; ids
            // of 100 or more keep all their digits.
            string sptName = string.Format("item_{0}_{1}_{2}", (pHeroId).ToString().PadLeft(2, '0'), pSlot, pRarity);
            return GetAsset(sptEquipmentIcons, sptName);
		}

		public Sprite GetEquipmentIcon(int pId)
        {
            return GetAsset(sptEquipmentIcons, pId);
		}

		public Sprite GetPetIcon(int pId)
		{
			// Names are one-based: pet id 0 gives "pet_01" and id 9 gives "pet_10".
			string sptName = string.Format ("pet_{0}", (pId + 1).ToString().PadLeft(2, '0'));
			return GetAsset(sptPetIcons, sptName);
		}

		/// <summary>
		/// Plain names for currency ids; ids not listed here, such as 0, 6 or 12, return an empty
		/// string.
		/// </summary>
		public string GetCurrencyName(int pId)
		{
			string pCurrencyName = "";

			switch (pId) {
				case 5:
					pCurrencyName = "Brick";
					break;
				case 3:
					pCurrencyName = "Crystal";
					break;
				case 4:
					pCurrencyName = "Food";
					break;
				case 1:
					pCurrencyName = "Gem";
					break;
				case 2:
					pCurrencyName = "Holydrop";
					break;
				case 7:
					pCurrencyName = "Firecracker";
					break;
				case 8:
					pCurrencyName = "Heart";
					break;
				case 9:
					pCurrencyName = "Egg";
					break;
				case 10:
					pCurrencyName = "Mask";
					break;
				case 11:
					pCurrencyName = "Pine";
					break;
			}

			return pCurrencyName;
		}

        public Sprite GetCommonIcon(string pSptName)
        {
            return GetAsset(sptCommonIcons, pSptName);
        }

		public Sprite GetBuildingThumb(int pId)
        {
			// Building ids 1 to 5 map to fixed thumbnail names; other ids return null.
			switch (pId)
            {
				case 3:
					return GetAsset(sptBuildingThumbs, "iconRoomInfBlackSmith");
				
				case 4:
					return GetAsset(sptBuildingThumbs, "iconRoomInfMagic");

				case 5:
					return GetAsset(sptBuildingThumbs, "iconRoomInfMine");
				
				case 2:
					return GetAsset(sptBuildingThumbs, "iconRoomInfTavern");

				case 1:
					return GetAsset(sptBuildingThumbs, "iconRoomInfThrone");
			}
			return null;
		}

        public Sprite GetRuleIcon(int pId)
        {
            // Rule ids 0 to 6 map to fixed sprite names, with ids 4 and 5 sharing one sprite;
            // other ids return null.
            switch (pId)
            {
                case 5:
                    return GetAsset(sptChallengeRules, "iconRule_CriticalDMG");

                case 4:
                    return GetAsset(sptChallengeRules, "iconRule_CriticalDMG");

                case 3:
                    return GetAsset(sptChallengeRules, "iconRule_MagicDMG");

                case 0:
                    return GetAsset(sptChallengeRules, "iconRule_ModeMeleeDMG");

                case 2:
                    return GetAsset(sptChallengeRules, "iconRule_ModePhysicalDmg");

                case 1:
                    return GetAsset(sptChallengeRules, "iconRule_ModeRangeDMG");

                case 6:
                    return GetAsset(sptChallengeRules, "iconRule_CoolDown");
            }
            return null;
        }
    }
}
