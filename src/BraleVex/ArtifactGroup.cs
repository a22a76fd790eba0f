/*
 * Keeps the player's artifact slots: counters for bought, bonus and mythical slots, two child
 * groups of ArtifactData slots (normal and mythical), and attribute definitions read from JSON
 * text files. The constructor loads the definitions and registers the counters and groups as
 * children; load() rebuilds the slot objects from the counters, loads them, and then recomputes
 * bonuses. Buying goes through CanBuyMoreSlot, GetNewSlotCost, a gem payment and then
 * AddNormalSlot or AddMythSlot. updateBonusInfo sums the attributes of unlocked slots into a hero
 * buff, then moves chosen attribute ids into king, enemy and boss buffs that the getters expose.
 */
using ralderix;
using System;
using System.Collections.Generic;

namespace BraleVex {
	public class ArtifactGroup : DataGroup {
		/// <summary>
		/// Lowest allowed bought-slot count, passed as the second argument when the bought counter
		/// is created, and the baseline in the normal slot cost formula.
		/// </summary>
		private const int NORMAL_STARTER_SLOT = 2;

		private const string NORMAL_ATTRIBUTES_FILE = "Data/NormalAttributes";
		private const string MYTHICAL_ATTRIBUTES_FILE = "Data/MythicalAttributes";
		private const string STARTER_ARTIFACTS = "Data/StarterArtifacts";

		/// <summary>
		/// Looks up the singleton on every access instead of holding a reference.
		/// </summary>
		private GameData mGameData { get { return GameData.getInstance(); } }

		/// <summary>
		/// The normal slot count is bonus plus bought; the mythical slot count is
		/// mTotalMythicalSlots alone.
		/// </summary>
		private IntegerData mTotalBonusSlots;
		private IntegerData mTotalBoughtSlots;
		private IntegerData mTotalMythicalSlots;

		/// <summary>
		/// Each child is an ArtifactData whose index is its position; load() rebuilds these and the
		/// Add*Slot methods append to them.
		/// </summary>
		private DataGroup mNormalGroup;
		private DataGroup mMythicalGroup;
		/// <summary>
		/// Number of distinct mythArtifactId values in the definitions; IsMaxSlot uses it as one
		/// cap on mythical slots.
		/// </summary>
		public int totalMythicalArtifacts { get; private set; }

		private List<N_ArtfiactAttribute> normalArtifactAttributes;
		private List<M_ArtifactAttribute> mythArtifactAttributes;
		private List<StarterArtifact> mStarterArtifacts;

		/// <summary>
		/// Filled by updateBonusInfo; the getters return these same instances, so callers holding
		/// one see later recomputations.
		/// </summary>
		private BuffData mHeroArtifactBonus;
		private BuffData mKingArtifactBonus;
		private BuffData mEnemyArtifactBonus;
		private BuffData mEnemyBossArtifactBonus;

		public int totalBonusSlots {
			get { return mTotalBonusSlots.getValue(); }
		}

		public int totalBoughtSlots {
			get { return mTotalBoughtSlots.getValue(); }
		}

		public int totalMythicalSlots {
			get { return mTotalMythicalSlots.getValue(); }
		}

		/// <summary>
		/// The mythical definitions must be parsed before GetMaxMythicalArtifact runs, since it
		/// reads that list. Children get ids 0 to 4 in this group.
		/// </summary>
		public ArtifactGroup(int pId) : base(pId) {
			string json = ParserUtils.getTextContent(NORMAL_ATTRIBUTES_FILE, true);
			normalArtifactAttributes = JsonHelper.getJsonList<N_ArtfiactAttribute>(json);

			json = ParserUtils.getTextContent(MYTHICAL_ATTRIBUTES_FILE, true);
			mythArtifactAttributes = JsonHelper.getJsonList<M_ArtifactAttribute>(json);

			totalMythicalArtifacts = GetMaxMythicalArtifact();

			json = ParserUtils.getTextContent(STARTER_ARTIFACTS, true);
			mStarterArtifacts = JsonHelper.getJsonList<StarterArtifact>(json);

			mTotalBoughtSlots = addData(new IntegerData(0, NORMAL_STARTER_SLOT));
			mTotalBonusSlots = addData(new IntegerData(1));
			mTotalMythicalSlots = addData(new IntegerData(2));
			mNormalGroup = addData(new DataGroup(3));
			mMythicalGroup = addData(new DataGroup(4));

			mHeroArtifactBonus = new BuffData();
			mKingArtifactBonus = new BuffData();
			mEnemyArtifactBonus = new BuffData();
			mEnemyBossArtifactBonus = new BuffData();
		}

		public override void load() {
			// The base load runs first so the counters hold their stored values before the minimum
			// check and the slot rebuild read them.
			base.load();

			if (mTotalBoughtSlots.getValue() < NORMAL_STARTER_SLOT) {//fixbug: S7.2.2 - Player not starting with 2 artifact slots
				mTotalBoughtSlots.setValue(NORMAL_STARTER_SLOT);
			}

			// Clearing first lets load run more than once without duplicating slots. Example: 1
			// bonus and 2 bought give 3 normal slots with indices 0, 1 and 2.
			mNormalGroup.getChildDatas().Clear();
			int nNormalSlots = CountAvailableSlots(false);
			for (int i = 0; i < nNormalSlots; i++) {
				ArtifactData datum = new ArtifactData(i, false);
				mNormalGroup.addData(datum);
			}

			mMythicalGroup.getChildDatas().Clear();
			int nMythicalSlots = CountAvailableSlots(true);
			for (int i = 0; i < nMythicalSlots; i++) {
				ArtifactData datum = new ArtifactData(i, true);
				mMythicalGroup.addData(datum);
			}

			// The groups load only after their children exist, so each new slot can read its own
			// state.
			mNormalGroup.load();
			mMythicalGroup.load();
			// Bonuses depend on which slots are unlocked, so they are recomputed after the slots
			// have loaded.
			updateBonusInfo();
		}

		/// <summary>
		/// Example: 1 bonus slot and 3 bought slots give 4 normal slots.
		/// </summary>
		public int CountAvailableSlots(bool pIsMyth) {
			if (pIsMyth) {
				return totalMythicalSlots;
			} 
			return totalBonusSlots + totalBoughtSlots;
		}

		/// <summary>
		/// Available slots minus the slots that report IsUnlock.
		/// </summary>
		public int CountUnusedSlots(bool pIsMyth) {
			int nAvailiableSlots = CountAvailableSlots(pIsMyth);
			int nUsedSlot = CountUsedSlot(pIsMyth);
			return nAvailiableSlots - nUsedSlot;
		}

		public int CountUsedSlot(bool pIsMyth = false) {
			int count = 0;
			if (pIsMyth) {
				foreach (ArtifactData datum in mMythicalGroup.getChildDatas()) {
					if (datum.IsUnlock()) {
						count++;
					}
				}
			} else {
				foreach (ArtifactData datum in mNormalGroup.getChildDatas()) {
					if (datum.IsUnlock()) {
						count++;
					}
				}
			}

			return count;
		}

		/// <summary>
		/// Fails when gems are short or the cap is reached. A mythical slot also needs at least one
		/// rollable mythical attribute that no existing mythical slot holds. Example: 3 rollable, 2
		/// already held, 1 left, so true.
		/// </summary>
		public bool CanBuyMoreSlot(bool pIsMyth) {
			int cost = GetNewSlotCost(pIsMyth);
			if (!mGameData.currencyGroup.canPayGem(cost) || 
				IsMaxSlot(pIsMyth)) {
				return false;
			}
			
			if (pIsMyth) {
				List<M_ArtifactAttribute> rollableAtts = GetRollableM_Attributes();
				foreach (ArtifactData datum in mMythicalGroup.getChildDatas()) {
					// Walking backward keeps the remaining indices valid after a removal.
					for (int i = rollableAtts.Count - 1; i >= 0; i--) {
						if (datum.ContainAttribute(rollableAtts[i].attId)) {
							rollableAtts.Remove(rollableAtts[i]);
						}
					}
				}
				return rollableAtts.Count > 0;
			}
			
			return true;
		}
		
		/// <summary>
		/// Mythical slots are capped by both the number of distinct mythical artifacts and the lab
		/// limit. Example: 4 distinct, lab limit 6, 4 slots, so capped.
		/// </summary>
		public bool IsMaxSlot(bool pIsMyth) {
			BuildingMagicLabData data = mGameData.buildingGroup.magicLabData;
			int currentSlotCount = CountAvailableSlots(pIsMyth);
			if (pIsMyth) {
				int maxMythSlot = data.GetMaxMythSlot();
				return currentSlotCount >= totalMythicalArtifacts || 
					   currentSlotCount >= maxMythSlot;
			} else {
				int totalAvailableNormalSlots = data.GetMaxNormalSlot();
				return currentSlotCount >= totalAvailableNormalSlots;
			}
		}
		
		public int GetNewSlotCost(bool pIsMyth) {
			if (pIsMyth) {
				return 5000;
			}
			// Each bought slot past the starter count adds 10. Example: 2 bought costs 50 and 5
			// bought costs 80.
			return 50 + (totalBoughtSlots - NORMAL_STARTER_SLOT) * 10;
		}

		/// <summary>
		/// When CanBuyMoreSlot fails, it returns null before any gems are spent. A bought normal
		/// slot always raises the bought counter, not the bonus one.
		/// </summary>
		public ArtifactData BuySlot(bool pIsMyth) {
			if (!CanBuyMoreSlot(pIsMyth)) {
				return null;
			}
			
			int cost = GetNewSlotCost(pIsMyth);
			mGameData.currencyGroup.payGem(cost);

			if (!pIsMyth) {
				return AddNormalSlot(false);
			} 
			return AddMythSlot();
		}

		/// <summary>
		/// This checks the cap itself, unlike AddNormalSlot. The counter rises first, so the new
		/// index is count minus 1. Example: 2 slots become 3 and the new slot gets index 2.
		/// </summary>
		public ArtifactData AddMythSlot() {
			if (IsMaxSlot(true)) {
				return null;
			}
			mTotalMythicalSlots.addValue(1);
			
			ArtifactData artifact = new ArtifactData(CountAvailableSlots(true) - 1, true);
			mMythicalGroup.addData(artifact);
			// The group's load has already run, so the appended slot is loaded and post-loaded on
			// its own.
			artifact.load();
			artifact.postLoad();
			return artifact;
		}

		/// <summary>
		/// pIsBonus picks which counter grows. The index comes from the combined normal total
		/// either way.
		/// </summary>
		public ArtifactData AddNormalSlot(bool pIsBonus) {
			if (pIsBonus) {
				mTotalBonusSlots.addValue(1);
			} else {
				mTotalBoughtSlots.addValue(1);
			}
			ArtifactData artifact = new ArtifactData(CountAvailableSlots(false) - 1, false);
			mNormalGroup.addData(artifact);
			artifact.load();
			artifact.postLoad();
			return artifact;
		}

		/// <summary>
		/// Counts normal slots whose rollCount is above 1, whether or not they are unlocked.
		/// </summary>
		internal int CountReroll() {
			int count = 0;
			foreach (ArtifactData datum in mNormalGroup.getChildDatas()) {
				if (datum.rollCount > 1) {
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Keeps child order; with pOnlyUnlock, slots that fail IsUnlock are skipped.
		/// </summary>
		public List<ArtifactData> GetNormalArtifacts(bool pOnlyUnlock = false) {
			List<ArtifactData> artifacts = new List<ArtifactData>();
			foreach (ArtifactData datum in mNormalGroup.getChildDatas()) {
				if (pOnlyUnlock && !datum.IsUnlock()) {
					continue;
				}
				artifacts.Add(datum);
			}
			return artifacts;
		}

		public List<ArtifactData> GetMythArtifacts(bool pOnlyUnlock = false) {
			List<ArtifactData> artifacts = new List<ArtifactData>();
			foreach (ArtifactData datum in mMythicalGroup.getChildDatas()) {
				if (pOnlyUnlock && !datum.IsUnlock()) {
					continue;
				}
				artifacts.Add(datum);
			}
			return artifacts;
		}

		/// <summary>
		/// Returns the last child, locked or not, or null when the group is empty.
		/// </summary>
		public ArtifactData GetLastSlot(bool pIsMyth) {
			List<ArtifactData> artifacts = new List<ArtifactData>();
			if (pIsMyth) {
				artifacts = GetMythArtifacts();
			} else {
				artifacts = GetNormalArtifacts();
			}

			if (artifacts.Count > 0) {
				return artifacts[artifacts.Count - 1];
			}
			return null;
		}

		/// <summary>
		/// Returns the first slot in child order that fails IsUnlock, or null when every slot
		/// passes.
		/// </summary>
		public ArtifactData GetFirstLockedSlot(bool pIsMyth) {
			if (!pIsMyth) {
				List<ArtifactData> lockedSlots = new List<ArtifactData>();
				foreach (ArtifactData datum in mNormalGroup.getChildDatas()) {
					if (!datum.IsUnlock()) {
						lockedSlots.Add(datum);
					}
				}

				if (lockedSlots.Count > 0) {
					return lockedSlots[0];
				}

			} else {
				List<ArtifactData> unlocked = new List<ArtifactData>();
				foreach (ArtifactData datum in mMythicalGroup.getChildDatas()) {
					if (!datum.IsUnlock()) {
						unlocked.Add(datum);
					}
				}
				
				if (unlocked.Count > 0) {
					return unlocked[0];
				}
			}
			return null;
		}

		/// <summary>
		/// Sums each attribute id across unlocked normal slots, then makes one string per id and
		/// files it under the definition's group. A value below zero is formatted without the "+"
		/// prefix, and zero keeps it. The "_MAX_" prefix appears only when maximumValue is positive
		/// and reached. Example: values 3 and 2 against a maximum of 5 total 5 and get the prefix.
		/// </summary>
		public Dictionary<int, List<string>> GetNorBonusesDescription() {
			Dictionary<int, float> pair = new Dictionary<int, float>();

			foreach (ArtifactData datum in mNormalGroup.getChildDatas()) {
				if (datum.IsUnlock()) {
					foreach (Attribute attribute in datum.getAttributes()) {
						if (!pair.ContainsKey(attribute.id)) {
							pair.Add(attribute.id, 0);
						}
						pair[attribute.id] += attribute.value;
					}
				}
			}

			Dictionary<int, List<string>> result = new Dictionary<int, List<string>>();
			foreach (var item in pair) {
				N_ArtfiactAttribute definition = GetN_ArtifactAttribute(item.Key);
				int group = definition.group;

				bool isMaxBonus = definition.maximumValue > 0 &&
					item.Value >= definition.maximumValue;

				if (!result.ContainsKey(group)) {
					result.Add(group, new List<string>());
				}

				// When present, attLocalizedBonusDesc acts as a format string whose {0} takes the
				// signed value; otherwise the text is the value followed by the localized name.
				if (!String.IsNullOrEmpty(definition.attLocalizedBonusDesc)) {
					string text = String.Format(definition.attLocalizedBonusDesc, 
						"+" + ralderix.Utils.formatUnit(item.Value, 3));
					if (item.Value < 0) {
						text = String.Format(definition.attLocalizedBonusDesc,
							Utils.formatUnit(item.Value, 3));
					}
					if (isMaxBonus) {
						text = "_MAX_" + text;
					}

					result[group].Add(text);

				} else {
					string text = String.Format("{0} {1}", 
						"+" + Utils.formatUnit(item.Value, 3), 
						definition.attLocalizedName);
					if (item.Value < 0) {
						text = String.Format("{0} {1}",
							Utils.formatUnit(item.Value, 3), 
							definition.attLocalizedName);
					}
					if (isMaxBonus) {
						text = "_MAX_" + text;
					}

					result[group].Add(text);
				}
			}

			//sort
			Dictionary<int, List<string>> tmpResult = new Dictionary<int, List<string>>();
			// Rebuilds the dictionary by inserting the groups in ascending key order.
			List<int> keys = new List<int>();
			foreach( KeyValuePair<int, List<string>> kvp in result) {
				keys.Add(kvp.Key);
			}
			keys.Sort();
			for (int i = 0; i < keys.Count; i++) {
				tmpResult.Add(keys[i], result[keys[i]]);
			}
			result = tmpResult;

			return result;
		}

		/// <summary>
		/// Same summing and formatting as the normal version, but the strings go into one flat
		/// list, with no group keys and no "_MAX_" marker.
		/// </summary>
		public List<string> GetMythBonusesDescription() {
			Dictionary<int, float> pair = new Dictionary<int, float>();

			foreach (ArtifactData datum in mMythicalGroup.getChildDatas()) {
				if (datum.IsUnlock()) {
					foreach (Attribute attribute in datum.getAttributes()) {
						if (!pair.ContainsKey(attribute.id)) {
							pair.Add(attribute.id, 0);
						}
						pair[attribute.id] += attribute.value;
					}
				}
			}

			List<string> result = new List<string>();
			foreach (var item in pair) {
				var definition = GetM_ArtifactAttribute(item.Key);
				if (!String.IsNullOrEmpty(definition.attLocalizedBonusDesc)) {
				   string text = String.Format(definition.attLocalizedBonusDesc, 
				                               "+" + ralderix.Utils.formatUnit(item.Value, 3));
				   if (item.Value < 0) {
					   text = String.Format(definition.attLocalizedBonusDesc,
					                        ralderix.Utils.formatUnit(item.Value, 3));
				   }
				   result.Add(text);
				} else {
					string text = String.Format("{0} {1}", 
					                            "+" + ralderix.Utils.formatUnit(item.Value, 3), 
					                            definition.attLocalizedName);
					if (item.Value < 0) {
						text = String.Format("{0} {1}",
						                     ralderix.Utils.formatUnit(item.Value, 3), 
						                     definition.attLocalizedName);
					}
					result.Add(text);
				}
			}
			
			return result;
		}

		/// <summary>
		/// A pRarity of -1 means any rarity; otherwise only definitions of that exact rarity are
		/// returned.
		/// </summary>
		public List<N_ArtfiactAttribute> GetRollableN_Attributes(int pRarity = -1) {
			List<N_ArtfiactAttribute> result = new List<N_ArtfiactAttribute>();
			foreach (var attribute in normalArtifactAttributes) {
				if (!attribute.rollable) {
					continue;
				}
				
				if (pRarity == -1 || (pRarity != -1 && attribute.rarity == pRarity)) {
					result.Add(attribute);
				}
			}
			return result;
		}

		public List<M_ArtifactAttribute> GetRollableM_Attributes() {
			List<M_ArtifactAttribute> result = new List<M_ArtifactAttribute>();
			foreach (var attribute in mythArtifactAttributes) {
				if (!attribute.rollable) {
					continue;
				}
				result.Add(attribute);
			}
			return result;
		}

		/// <summary>
		/// Linear search by attId, returning the first match or null.
		/// </summary>
		public N_ArtfiactAttribute GetN_ArtifactAttribute(int pAttId) {
			foreach (N_ArtfiactAttribute definition in normalArtifactAttributes) {
				if (definition.attId == pAttId) {
					return definition;
				}
			}
			return null;
		}

		public M_ArtifactAttribute GetM_ArtifactAttribute(int pAttId) {
			foreach (M_ArtifactAttribute definition in mythArtifactAttributes) {
				if (definition.attId == pAttId) {
					return definition;
				}
			}
			return null;
		}

		/// <summary>
		/// Distinct mythArtifactId values in first-seen order; their count equals
		/// totalMythicalArtifacts.
		/// </summary>
		internal List<int> GetMythArtifactGroups() {
			List<int> result = new List<int>();
			foreach (M_ArtifactAttribute definition in mythArtifactAttributes) {
				if (!result.Contains(definition.mythArtifactId)) {
					result.Add(definition.mythArtifactId);
				}
			}
			return result;
		}

		/// <summary>
		/// Sums over unlocked normal slots only; mythical slots are not included.
		/// </summary>
		internal float GetTotalN_AttributeValue(int pAttId) {
			float total = 0;
			List<ArtifactData> data = GetNormalArtifacts(true);
			for (int i = 0; i < data.Count; i++) {
				float value = data[i].GetAttributeValue(pAttId, true);
				total += value;
			}
			return total;
		}

		public float GetAttributeValue(int pId) {
			float value = 0;
			foreach (ArtifactData datum in mNormalGroup.getChildDatas()) {
				if (datum.IsUnlock()) {
					value += datum.GetAttributeValue(pId, true);
				}
				
			}
			return value;
		}

		/// <summary>
		/// Hands out the internal list itself, so changes made by the caller persist here.
		/// </summary>
		public List<StarterArtifact> GetStarterArtifacts() {
			return mStarterArtifacts;
		}

		/// <summary>
		/// Example: 3 unlocked normal slots and a value of 20 for attribute 133 give 18000 × 3 ×
		/// 1.2 = 64800.
		/// </summary>
		public BigNumberAlpha GetMaxQPCap() {
			float globalEffect = mHeroArtifactBonus.getAttribute(133);
			List<ArtifactData> artifacts = GetNormalArtifacts(true);
			return new BigNumberAlpha(18000)
				.Multiply(artifacts.Count)
				.Multiply(1 + globalEffect / 100f);
		}

		/// <summary>
		/// The steps run in a set order. First, reset the hero buff and add every unlocked slot
		/// from both groups. Next, raise attributes 98 to 100 by a percentage of total quality
		/// power. Then move the listed ids into the king buff, and then into the enemy buff,
		/// zeroing each one in the hero buff. Reordering them changes which buff ends up holding a
		/// value.
		/// </summary>
		public void updateBonusInfo() {
			mHeroArtifactBonus.resetAllAtt();
			foreach (ArtifactData datum in mNormalGroup.getChildDatas()) {
				if (!datum.IsUnlock()) {
					continue;
				}
				datum.fillTo(mHeroArtifactBonus);
			}
			
			foreach (ArtifactData datum in mMythicalGroup.getChildDatas()) {
				if (!datum.IsUnlock()) {
					continue;
				}
				datum.fillTo(mHeroArtifactBonus); 
			}
			
			//For QP varriables
			float totalQP = GetTotalQP();
			BuffData attributes = mHeroArtifactBonus;
			int attId = 98;
			// Each of 98, 99 and 100 gains the percentage of totalQP given by its paired attribute
			// 134, 135 or 136.
			attributes.setAttribute(attId, attributes.getAttribute(attId) + LogicGeneral.calcPercentage(totalQP, attributes.getAttribute(134)));
			
			attId = 99;
			attributes.setAttribute(attId, attributes.getAttribute(attId) + LogicGeneral.calcPercentage(totalQP, attributes.getAttribute(135)));

			attId = 100;
			attributes.setAttribute(attId, attributes.getAttribute(attId) + LogicGeneral.calcPercentage(totalQP, attributes.getAttribute(136)));
			
			//For King bonus atttribute
			int[] attIds = new int[]{101, 111, 112, 113, 131};
			mKingArtifactBonus.resetAllAtt();
			for (int i = 0; i < attIds.Length; i++) {
				mKingArtifactBonus.copyAttribulte(attIds[i], mHeroArtifactBonus);
				mHeroArtifactBonus.setAttribute(attIds[i], 0);
			}

			//For enemy bonus attribute
			attIds = new int[]{107, 110, 100};
			mEnemyArtifactBonus.resetAllAtt();
			for (int i = 0; i < attIds.Length; i++) {
				mEnemyArtifactBonus.copyAttribulte(attIds[i], mHeroArtifactBonus);
				mHeroArtifactBonus.setAttribute(attIds[i], 0);
			}
			
			//For boss enemy bonus attribute
			attIds = new int[]{108, 109, 100, 118};
			mEnemyBossArtifactBonus.resetAllAtt();
			for (int i = 0; i < attIds.Length; i++) {
				mEnemyBossArtifactBonus.copyAttribulte(attIds[i], attIds[i] == 100 ? mEnemyArtifactBonus : mHeroArtifactBonus); // gold is the enemies' by now
				mHeroArtifactBonus.setAttribute(attIds[i], 0);
			}
		}

		public BuffData getHeroArtifactBonus() {
			return mHeroArtifactBonus;
		}

		public BuffData getKingArtifactBonus() {
			return mKingArtifactBonus;
		}

		public BuffData getNormalEnemyArtifactBonus() {
			return mEnemyArtifactBonus;
		}

		public BuffData getEnemyBossArtifactBonus() {
			return mEnemyBossArtifactBonus;
		}

		/// <summary>
		/// Adds qualityPower over unlocked normal slots only.
		/// </summary>
		public float GetTotalQP() {
			float result = 0;
			foreach (ArtifactData datum in mNormalGroup.getChildDatas()) {
				if (datum.IsUnlock()) {
					result += datum.qualityPower;
				}
			}
			return result;
		}

		/// <summary>
		/// Counts distinct mythArtifactId values; the constructor calls it once, after parsing the
		/// mythical definitions.
		/// </summary>
		private int GetMaxMythicalArtifact() {
			List<int> artifactGroups = new List<int>();
			for (int i = 0; i < mythArtifactAttributes.Count; i++) {
				if (!artifactGroups.Contains(mythArtifactAttributes[i].mythArtifactId)) {
					artifactGroups.Add(mythArtifactAttributes[i].mythArtifactId);
				}
			}
			return artifactGroups.Count;
		}
	}
}
