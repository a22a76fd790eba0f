/*
 * Holds one artifact's persistent state (rarity, roll count, quality points, and parallel arrays
 * of attribute ids and values) and rolls new attributes for it. A roll has two steps: Roll,
 * RollNormal or RollMythcal checks affordability, pays holy currency, bumps the roll count and
 * returns a RollResult, and only ApplyRollResult writes that result into the stored arrays. Normal
 * rolls turn the cost or the previous quality into a budget, split evenly over one attribute per
 * rarity tier. Mythical rolls first pick a group not yet owned, then raise its values linearly.
 * refreshAttributes rebuilds the cached list and maingroup whenever the arrays change.
 */
using System.Collections.Generic;
using System.Text;
using ralderix;
using UnityEngine;
using Utilities.Common;

namespace BraleVex
{
	public class ArtifactData : UpgradableData
	{
		public const int ARTIFACT_ID_FREE_UPGRADE_CHANCE = IDs.ATT_MYTHICAL_FREE_UPGRADE_CHANCE;
		/// <summary>
		/// This is the icon group taken from the last stored attribute, and it is set only in
		/// refreshAttributes.
		/// </summary>
		public int maingroup { get; private set; }
		public System.Action onChanged;
		private IntegerData mRarity;
		private IntegerData mRollCount;
		private FloatData mQualityPoint;
		private IntArrayString mAttributeIds;
		private FloatArrayString mAttributeValues;
		/// <summary>
		/// This flag is fixed at construction. load and Reset use it to force the stored rarity to
		/// Mythical, and that stored rarity is what IsMyth checks.
		/// </summary>
		private bool mIsMyth;

		public int rarity { get { return mRarity.getValue(); } }
		public int rollCount { get { return mRollCount.getValue(); } }
		public float qualityPower { get { return mQualityPoint.getValue(); } }

		private GameData mGameData { get { return GameData.getInstance(); } }

		public ArtifactData(int pId, bool pIsMyth) : base(pId)
		{
			mIsMyth = pIsMyth;

			// Each persisted field is registered through addData, whose return value is cast back
			// to the typed handle the getters use.
			mRarity = (IntegerData)addData(new IntegerData(10, 0));
			mRollCount = (IntegerData)addData(new IntegerData(11));
			mQualityPoint = (FloatData)addData(new FloatData(12));
			mAttributeIds = (IntArrayString)addData(new IntArrayString(13, -1));
			mAttributeValues = (FloatArrayString)addData(new FloatArrayString(14, 0f));

			// Builds the cached list right away, so it exists before any load.
			refreshAttributes();
		}

		public override void load()
		{
			base.load();
			// Keeps a mythical artifact mythical even if the loaded data holds another rarity.
			if (mIsMyth && rarity != (int)Rarities.Mythical)
			{
				mRarity.setValue((int)Rarities.Mythical);
			}
		}


		public float GetRollCost()
		{
			if (!IsMyth())
			{
				return GetNormalRollCost(qualityPower);
			}
			else
			{
				return GetMythRollCost();
			}
		}

		public bool CanRoll()
		{
            float rollCost = GetRollCost();
            if (mGameData.currencyGroup.canPayHoly(new ralderix.BigNumberAlpha(rollCost)))
            {
                return true;
            }

			return false;
		}

		public RollResult Roll()
		{
			if (!IsMyth())
			{
				var possibleAtts = new List<int>();
				// Artifact 0's first roll and first reroll, and artifact 1's first roll, draw from
				// fixed starter lists. Any other roll leaves possibleAtts empty.
				if (getId() == 0 && mRollCount.getValue() == 0)
				{
					possibleAtts = RollFirstAttributes();
				}
				else if (getId() == 0 && mRollCount.getValue() == 1)
				{
					possibleAtts = RerollFirstAttributes();
				}
				else if (getId() == 1 && mRollCount.getValue() == 0)
				{
					possibleAtts = RollSecondAttributes();
				}
				// Rarity follows the list size, capped at 4, so three starter ids give rarity 2.
				// An empty list gives -1, which RollNormal treats as a random rarity with random
				// attributes.
				int targetRarity = possibleAtts.Count - 1;

				if (targetRarity > 4) targetRarity = 4;

				return RollNormal(targetRarity, possibleAtts);
			}
			else
			{
				return RollMythcal();
			}
		}

		public RollResult RollNormal(int pTargetRarity = -1, List<int> pPreSelectedAtts = null)
		{
			// Returns null before paying when the holy balance cannot cover GetRollCost.
			if (!CanRoll())
				return null;

			ArtifactGroup artGroup = mGameData.artifactGroup;
			List<RarityDefinition> rarities = mGameData.rarities.GetRaritiesExceptMythical();

			float rollCost = GetRollCost();
			mGameData.currencyGroup.payHoly(new ralderix.BigNumberAlpha(rollCost));

			int qualityBonus = 0;
			int targetRarity = pTargetRarity;

			float randomizeValue = UnityEngine.Random.Range(0.95f, 1.05f);
			// On a first roll the budget is the cost itself, so cost 500 with factor 1.02 gives
			// 510.
			float newQuality = rollCost * randomizeValue;

			if (rollCount > 0)
			{
				// Subsequent roll: customize by current artifact
				newQuality = qualityPower * 1.5f * randomizeValue;
			}

			// A value of -1 means a rarity is picked by weighted chance among the non-mythical
			// rarities. Otherwise the given rarity only supplies its bonus, which stays 0 if no
			// rarity has that id.
			if (targetRarity == -1)
			{
				var chances = new float[rarities.Count];
				for (int i = 0; i < rarities.Count; i++)
				{
					chances[i] = rarities[i].rollArtifactChance;
				}
				var index = LogicGeneral.CalcRandomWithChances(chances);

				qualityBonus = rarities[index].qualityPowerBonus;
				targetRarity = rarities[index].id;
			}
			else
			{
				for (int i = 0; i < rarities.Count; i++)
				{
					if (rarities[i].id == targetRarity)
					{
						qualityBonus = rarities[i].qualityPowerBonus;
						break;
					}
				}
			}

			if (qualityBonus > 0)
			{
				// The bonus is a percentage, so 600 with bonus 20 becomes 720.
				newQuality = newQuality * (1f + qualityBonus / 100f);
			}


			float pearlEffect = artGroup.getHeroArtifactBonus().getAttribute(new int[] { 133 });
			// The cap is 18000, raised by the attribute-133 bonus as a percent, so a bonus of 10
			// gives 19800. A capped budget is rescaled by the same random factor, so it can end up
			// to 5% above the cap.
			float maximumQuality = 18000f + 18000f * pearlEffect / 100f;
			if (newQuality > maximumQuality)
			{
				newQuality = maximumQuality * randomizeValue;
			}

			// The budget is split evenly over the slots. Rarity 2 has three slots, so 720 gives
			// 240 per attribute.
			float qpPerAttribute = newQuality / (targetRarity + 1);

			List<Attribute> pNewAttributes = new List<Attribute>();
			// If user select the current attributes to roll
			if (pPreSelectedAtts != null && pPreSelectedAtts.Count > 0)
			{
				foreach(var attId in pPreSelectedAtts)
				{
					Attribute gAttribute = GenerateAttributeWithAtt(attId, qpPerAttribute, pNewAttributes);

					if (gAttribute != null)
					{
						pNewAttributes.Add(gAttribute);
					}
				}
			}
			else
			{
				// One attribute is generated for each rarity tier up to the target. Each one sees
				// the attributes already chosen, so duplicates are avoided.
				for (int i = 0; i < rarities.Count; i++)
				{
					if (rarities[i].id > targetRarity) continue;

					Attribute gAttribute = GenerateAttribute(rarities[i].id, qpPerAttribute, pNewAttributes);

					if (gAttribute != null)
					{
						pNewAttributes.Add(gAttribute);
					}
				}
			}

			// The count rises here, before the result is applied, so the next GetRollCost uses the
			// repeat-roll formula.
			AddRollCount();

			return new RollResult
			{
				newAttributes = pNewAttributes,
				newQP = newQuality,
				newRarity = targetRarity
			};
		}

        /// <summary>
        /// The artifact is named after its last attribute, falling back to "Noname".
        /// </summary>
        internal string GetName()
        {
			List<Attribute> attributes = getAttributes();
			if (string.IsNullOrEmpty(attributes[attributes.Count - 1].GetName()))
            {
				return "Noname";
            } else
            {
				return attributes[attributes.Count - 1].GetName();
			}
		}

        /**
		* Check whether the list of Attribute contains the Id
		*/
        private bool ContainAtt(List<Attribute> pList, int pId)
		{
			foreach (var i in pList)
			{
				if (i.id == pId) return true;
			}

            return false;
		}
		/// <summary>
		/// Picks a random rollable attribute of pRarity that is not already in pSelectedList and
		/// sizes it from the budget. When a tier has no usable candidate it recurses into the next
		/// lower tier, and it returns null only after tier 0 fails. Once pIgnoreList is created,
		/// that same list is passed down every recursive call, so exclusions accumulate.
		/// </summary>
		private Attribute GenerateAttribute(int pRarity, float pQPValue, List<Attribute> pSelectedList, List<int> pIgnoreList = null)
		{
			ArtifactGroup artGroup = mGameData.artifactGroup;
			List<N_ArtfiactAttribute> rollableAtts = artGroup.GetRollableN_Attributes(pRarity);
			
			if (pIgnoreList!=null)
			{
				for(int i=rollableAtts.Count-1; i>=0; i--)
				{
					if (pIgnoreList.Contains(rollableAtts[i].attId))
					{
						rollableAtts.RemoveAt(i);
					}
				}
			}

			if (rollableAtts.Count == 0)
			{
				if (pRarity > 0)
				{
					return GenerateAttribute(pRarity - 1, pQPValue, pSelectedList, pIgnoreList);
				}

				return null;
			}

			// A duplicate pick is removed and redrawn until a new id is found or the tier runs
			// out.
			var attribute = rollableAtts[UnityEngine.Random.Range(0, rollableAtts.Count)];

			// If already exists in selected list, then remove it from roallable list and re-roll it
			while (rollableAtts.Count > 0 && ContainAtt(pSelectedList, attribute.attId))
			{
				rollableAtts.Remove(attribute);
				if (rollableAtts.Count > 0)
				{
					attribute = rollableAtts[UnityEngine.Random.Range(0, rollableAtts.Count)];
				}
			}

			// If pList are all previous atts and no new att left, come back to use a previous att		
			if (rollableAtts.Count == 0)
			{
				if (pRarity > 0)
				{
					return GenerateAttribute(pRarity - 1, pQPValue, pSelectedList, pIgnoreList);
				}

				return null;
			}

			float attributeCost = attribute.cost;
			// The value is the budget divided by the cost, so 240 with cost 4 gives 60.
			float value = pQPValue / attributeCost;

			float maxValue = attribute.maximumValue;
            if (maxValue > 0)
            {
                // The limit counts what all artifacts already hold. With max 60 and 55 in use, 60
                // is clamped down to 5. With 59.5 in use only 0.5 is left, which is below 1, so
                // the id is ignored and the same tier is retried before a lower tier is tried.
                float v = artGroup.GetTotalN_AttributeValue(attribute.attId);
                if (value > maxValue - v)
                {
                    value = maxValue - v;
                }

				// When a value passes the maximum, leading to an effect less than 1%, we ignore it
				// Then, re-roll it
				if (value >= 1f)
				{
					return new Attribute(attribute.attId, value);
				} else
				{
					pIgnoreList = (pIgnoreList == null) ? new List<int>() : pIgnoreList;
					pIgnoreList.Add(attribute.attId);

					var att = GenerateAttribute(pRarity, pQPValue, pSelectedList, pIgnoreList);
					if (att != null) return att;

					// Well, in case all the above attributes are depleted, we'll reduce the attribute to the lower level like before
					if (pRarity > 0)
					{
						return GenerateAttribute(pRarity - 1, pQPValue, pSelectedList, pIgnoreList);
					}

					// Out of options
					return null;
				}
            }
			
			return new Attribute(attribute.attId, value);
		}

		/// <summary>
		/// Works like GenerateAttribute but starts from the requested id. If that id is already
		/// selected or has to be skipped, the replacement is drawn at random from its rarity or a
		/// lower one.
		/// </summary>
		private Attribute GenerateAttributeWithAtt(int pAttId, float pQPValue, List<Attribute> pSelectedList, List<int> pIgnoreList = null)
		{
			ArtifactGroup artGroup = mGameData.artifactGroup;
			N_ArtfiactAttribute attribute = artGroup.GetN_ArtifactAttribute(pAttId);
			int rarity = attribute.rarity;
			List<N_ArtfiactAttribute> rollableAtts = artGroup.GetRollableN_Attributes(rarity);

			if (pIgnoreList != null)
			{
				for (int i = rollableAtts.Count - 1; i >= 0; i--)
				{
					if (pIgnoreList.Contains(rollableAtts[i].attId))
					{
						rollableAtts.RemoveAt(i);
					}
				}
			}

			if (rollableAtts.Count == 0)
			{
				if (rarity > 0)
				{
					return GenerateAttribute(rarity - 1, pQPValue, pSelectedList, pIgnoreList);
				}

				return null;
			}

			// From now: we don't allow duplicates
			// If already exists in selected list, then remove it from roallable list and re-roll it
			while (rollableAtts.Count > 0 && ContainAtt(pSelectedList, attribute.attId))
			{
				rollableAtts.Remove(attribute);
				if (rollableAtts.Count > 0)
				{
					attribute = rollableAtts[UnityEngine.Random.Range(0, rollableAtts.Count)];
				}
			}

			// If pList are all previous atts and no new att left, come back to use a previous att		
			if (rollableAtts.Count == 0)
			{
				if (rarity > 0)
				{
					return GenerateAttribute(rarity - 1, pQPValue, pSelectedList, pIgnoreList);
				}

				return null;
			}

			float attributeCost = attribute.cost;
			float value = pQPValue / attributeCost;

			float maxValue = attribute.maximumValue;
			if (maxValue > 0)
			{
				float v = artGroup.GetTotalN_AttributeValue(attribute.attId);
				if (value > maxValue - v)
				{
					value = maxValue - v;
				}

				// A value above 1 is kept. A value strictly between 0 and 1 excludes the id and
				// retries its tier at random. Anything else, including exactly 1 or a fully used
				// limit, drops to the next lower tier.
				if (value > 1f)
				{
					return new Attribute(attribute.attId, value);
				}

				// When a value passes the maximum, leading to an effect less than 1%, we ignore it
				// Then, re-roll it
				if (value < 1f && value > 0f)
				{
					Debug.Log("Ignore " + attribute.attId);
					pIgnoreList = (pIgnoreList == null) ? new List<int>() : pIgnoreList;
					pIgnoreList.Add(attribute.attId);

					return GenerateAttribute(rarity, pQPValue, pSelectedList, pIgnoreList);
				}

				if (rarity > 0)
				{
					return GenerateAttribute(rarity - 1, pQPValue, pSelectedList, pIgnoreList);
				}

				return null;
			}

			return new Attribute(attribute.attId, value);
		}

		/// <summary>
		/// pGroup selects a mythical group, and -1 picks one at random.
		/// </summary>
		public RollResult RollMythcal(int pGroup = -1)
		{
			if (!CanRoll())
				return null;

			ArtifactGroup artGroup = mGameData.artifactGroup;


			float rollCost = GetRollCost();

			if (rollCount == 0)
			{
				// From first mythcal artifact, we generate a random artifact that has not been unlocked
				List<M_ArtifactAttribute> rollableAtts = artGroup.GetRollableM_Attributes();
				List<int> artifactGroups = artGroup.GetMythArtifactGroups();

				// Remove all unlocked Mythical artifacts from roll list
				List<ArtifactData> mythArtifacts = artGroup.GetMythArtifacts(true);
				// Any rollable mythical attribute already held by an owned mythical artifact drops
				// out together with its group, leaving only groups not yet owned.
				foreach (var mythArt in mythArtifacts)
				{
					for (int i = rollableAtts.Count - 1; i >= 0; i--)
					{
						if (mythArt.ContainAttribute(rollableAtts[i].attId))
						{
							artifactGroups.Remove(rollableAtts[i].mythArtifactId);
							rollableAtts.Remove(rollableAtts[i]);
						}
					}
				}

				// Nothing is paid when no group is left.
				if (rollableAtts.Count == 0 || artifactGroups.Count == 0)
					return null;
				mGameData.currencyGroup.payHoly(new ralderix.BigNumberAlpha(rollCost));
				// A requested group that is not available is only logged. The roll continues and
				// collects whatever attributes match that group.
				if (pGroup != -1 && !artifactGroups.Contains(pGroup))
					UnityEngine.Debug.LogError("There is no more mythical artifact!");

				if (pGroup == -1)
				{
					RandomExtension.Shuffle(new System.Random(), artifactGroups);
					pGroup = artifactGroups[0];
				}

				List<M_ArtifactAttribute> attributes = new List<M_ArtifactAttribute>();
				List<Attribute> gAttributes = new List<Attribute>();

				// Pick the attributes belong to this mythical artifact only
				for (int i = 0; i < rollableAtts.Count; i++)
				{
					if (rollableAtts[i].mythArtifactId == pGroup)
					{
						attributes.Add(rollableAtts[i]);
						// The first roll grants each attribute of the group at its base value,
						// with no quality points.
						gAttributes.Add(new Attribute(rollableAtts[i].attId, rollableAtts[i].baseValue));
					}
				}

				AddRollCount();

				return new RollResult
				{
					newAttributes = gAttributes,
					newQP = 0,
					newRarity = (int)Rarities.Mythical
				};
			}
			else
			{
				mGameData.currencyGroup.payHoly(new ralderix.BigNumberAlpha(rollCost));
				// The count is incremented before the values are computed. For example, base 10,
				// upgrade 2 and a count of 3 before this roll give 10 + 2 × 3 = 16.
				AddRollCount();

				int size = mAttributeIds.getTotalValues();
				List<Attribute> attributes = new List<Attribute>();
				for (int i = 0; i < size; i++)
				{
					int attId = mAttributeIds.getValueAt(i);
					M_ArtifactAttribute attribute = artGroup.GetM_ArtifactAttribute(attId);

					// Upgradable, no random, no effect from Hero and King Artifacts
					float newValue = attribute.baseValue + attribute.upgradeValue * (rollCount - 1);
					attributes.Add(new Attribute(attId, newValue));
				}

				return new RollResult
				{
					newAttributes = attributes,
					newQP = 0,
					newRarity = rarity
				};
			}
		}


		public void ApplyRollResult(RollResult pRollResult)
		{
			if (pRollResult == null)
				return;

			// Overwrites rarity and quality, then rebuilds both arrays in the same order so index
			// i pairs an id with its value.
			mRarity.setValue(pRollResult.newRarity);
			mQualityPoint.setValue(pRollResult.newQP);

			mAttributeIds.resetData();
			mAttributeValues.resetData();

			foreach (Attribute attribute in pRollResult.newAttributes)
			{
				mAttributeIds.addValue(attribute.id);
				mAttributeValues.addValue(attribute.value);
			}

			// The refresh must follow the array rewrite so the cached list and maingroup match.
			// The group bonus info is then updated before listeners are notified.
			refreshAttributes();
			mGameData.artifactGroup.updateBonusInfo();

			onChanged.Raise();
		}

		public void Reset()
		{
			// Returns the artifact to the unrolled state. Resetting the roll count makes the next
			// cost the first-roll price.
			mRarity.setValue(mIsMyth ? (int)Rarities.Mythical : (int)Rarities.None);
			mQualityPoint.resetData();
			mRollCount.resetData();
			mAttributeIds.resetData();
			mAttributeValues.resetData();
			refreshAttributes();

			save();
		}

		public bool IsMyth()
		{
			// Checks the stored rarity, not mIsMyth.
			return rarity == (int)Rarities.Mythical;
		}

		public bool IsUnlock()
		{
			return this.rollCount > 0;
		}

		public Sprite GetIcon() {
			return GeneralSetting.instance.GetArtifactIcon(maingroup, false);
		}

		public bool ContainAttribute(int pId)
		{
			int count = mAttributeIds.getTotalValues();
			for (int i = 0; i < count; i++)
			{
				if (mAttributeIds.getValueAt(i) == pId)
					return true;
			}

			return false;
		}

		public void fillTo(BuffData pBuffData)
		{
			// Copies every stored pair, including the zero values that refreshAttributes leaves
			// out.
			int size = mAttributeIds.getTotalValues();
			for (int i = 0; i < size; i++)
			{
				pBuffData.setAttribute(mAttributeIds.getValueAt(i), mAttributeValues.getValueAt(i));
			}
		}

		public override string GetBonusDescription(bool pCheckLevelCondition = true, bool pShowIncrease = false)
		{
			var attributes = getAttributes();
			StringBuilder sb = new StringBuilder();
			bool started = false;
			foreach (var attribute in attributes)
			{
				// With the check on, attributes whose unlock level is above the current level are
				// left out. Entries are joined with newlines, each with an optional colored
				// increase.
				if (!pCheckLevelCondition || pCheckLevelCondition && getLevel() >= attribute.unlock)
				{
					if (started) sb.Append("\n");
					var desc = attribute.GetLocalizedBonusDesc(getLevel(), true);
					sb.Append(desc);

					if (pShowIncrease)
					{
						var increaseValue = attribute.increase;
						if (increaseValue > 0f)
						{
							sb.Append("<color=#009438FF>(+").Append(increaseValue).Append(")</color>");
						}
						else if (increaseValue < 0f)
						{
							sb.Append("(<color=#009438FF>").Append(increaseValue).Append(")</color>");
						}
					}

					started = true;
				}
			}
			return sb.ToString();
		}

		public override string GetBonusDescription(int pLevel, bool pShowIncrease = false)
		{
			var attributes  = getAttributes();
			StringBuilder sb = new StringBuilder();
			bool started = false;
			foreach (var attribute in attributes)
			{
				if (pLevel >= attribute.unlock)
				{
					if (started) sb.Append("\n");
					var desc = attribute.GetLocalizedBonusDesc(pLevel, true);
					sb.Append(desc);

					if (pShowIncrease)
					{
						var increaseValue = attribute.increase;
						if (increaseValue > 0f)
						{
							sb.Append("<color=#009438FF>(+").Append(increaseValue).Append(")</color>");
						}
						else if (increaseValue < 0f)
						{
							sb.Append("(<color=#009438FF>").Append(increaseValue).Append(")</color>");
						}
					}
					started = true;
				}
			}
			return sb.ToString();
		}

		private float GetNormalRollCost(float pQP)
		{
			float rollCost = 0;

			// The first-roll cost grows with the number of normal artifacts: 0 gives 100, 5 gives
			// 500, 15 gives 1000 + 5000 = 6000, 25 gives 60000 and 35 gives 600000.
			if (rollCount <= 0)
			{
				int numOfArtifact = mGameData.artifactGroup.GetNormalArtifacts(true).Count;
				if (numOfArtifact == 0) rollCost = 100;
				else if (numOfArtifact <= 10) rollCost = numOfArtifact * 100;
				else if (numOfArtifact <= 19) rollCost = 1000 + 1000 * (numOfArtifact - 10);
				else if (numOfArtifact <= 29) rollCost = 10000 + 10000 * (numOfArtifact - 20);
				else if (numOfArtifact >= 30) rollCost = 100000 + 100000 * (numOfArtifact - 30);
			}
			else
			{
				// A repeat roll costs half the quality points, multiplied by 1.25 for each further
				// 10000 above 10000. So 20000 quality costs 10000 × 1.25 = 12500.
				if (pQP < 10000) rollCost = pQP * 0.5f;
				// Công thức sau này nếu chỉ số chất lượng vượt 10k
				else
				{
					rollCost = pQP * 0.5f * Mathf.Pow(1.25f, (pQP - 10000) / 10000);
				}
			}

			return rollCost;
		}

		private float GetMythRollCost()
		{
			int numMyth = mGameData.artifactGroup.GetMythArtifacts(true).Count;
			// The first mythical roll costs 200000, then 150000 + 50000 per roll already done. So
			// 1 roll done gives 200000 and 2 give 250000.
			float rollCost = 200000;
			if (rollCount > 0)
			{
				rollCost = 150000 + (50000 * rollCount);
			}

			return rollCost;
		}

		/// <summary>
		/// Rebuilds mAttributes from the parallel arrays, skipping zero values. maingroup comes
		/// from the last attribute's normal definition, and mythical artifacts always use the
		/// mythic group.
		/// </summary>
		protected override void refreshAttributes()
		{
			mAttributes = new List<Attribute>();
			int size = mAttributeIds.getTotalValues();
			for (int i = 0; i < size; i++)
			{
				int attId = mAttributeIds.getValueAt(i);
				float att = mAttributeValues.getValueAt(i);

				// bug: den 0k ma van xuat hien trong Bonus Stat Data
				if (att != 0)
					mAttributes.Add(new Attribute(attId, att));
			}

			if (mAttributes.Count > 0)
			{
				ArtifactGroup artifactGroup = mGameData.artifactGroup;
				Attribute attribute = mAttributes[mAttributes.Count - 1];
				N_ArtfiactAttribute natt = artifactGroup.GetN_ArtifactAttribute(attribute.id);

				if (natt != null)
				{
					maingroup = natt.group;
				}
			}

			if (IsMyth())
			{
				maingroup = (int)Groups.MythicArtifact;
			}
		}

		/// <summary>
		/// Returns the ids of starter entries flagged for the first roll. The list size decides the
		/// target rarity in Roll.
		/// </summary>
		private List<int> RollFirstAttributes()
		{
			var starters = mGameData.artifactGroup.GetStarterArtifacts();
			var result = new List<int>();
			foreach(var s in starters) { if (s.firstRoll) result.Add(s.attId); };

			return result;
		}

		private List<int> RerollFirstAttributes()
		{
			var starters = mGameData.artifactGroup.GetStarterArtifacts();
			var result = new List<int>();
			foreach (var s in starters) { if (s.firstReroll) result.Add(s.attId); };

			return result;
		}

		private List<int> RollSecondAttributes()
		{
			var starters = mGameData.artifactGroup.GetStarterArtifacts();
			var result = new List<int>();
			foreach (var s in starters) { if (s.secondRoll) result.Add(s.attId); };

			return result;
		}

		/// <summary>
		/// Increments the stored count and announces the roll with the current mythical flag.
		/// </summary>
		private void AddRollCount()
		{
			mRollCount.addValue(1);
			RGame.raiseEvent(new RollArtifactEvent(IsMyth()));
		}


		/// <summary>
		/// Holds the pending outcome of a roll. Nothing is stored until ApplyRollResult.
		/// </summary>
		public class RollResult
		{
			public int newRarity;
			public float newQP;
			public List<Attribute> newAttributes;

			public string GetBonusDescription()
			{
				if (newAttributes == null) return "";
				var sb = new StringBuilder();
				for(int i=0;i<newAttributes.Count;i++)
				{
					sb.Append(newAttributes[i].GetLocalizedBonusDesc(1, true));
					sb.Append("\n");
				}
				return sb.ToString();
			}

			/// <summary>
			/// Uses the last attribute's group icon for normal results and the mythic group icon
			/// for mythical ones. Returns null if no definition is found.
			/// </summary>
			internal Sprite GetIcon()
			{
				if (newAttributes == null) return null;
				if (newRarity != (int)Rarities.Mythical)
                {
					ArtifactGroup artifactGroup = GameData.getInstance().artifactGroup;
					Attribute attribute = newAttributes[newAttributes.Count - 1];
					N_ArtfiactAttribute natt = artifactGroup.GetN_ArtifactAttribute(attribute.id);
					if (natt != null)
                    {
						return GeneralSetting.instance.GetArtifactIcon(natt.group, false);
                    }

                    return null;
				}
                else
                {
					return GeneralSetting.instance.GetArtifactIcon((int)Groups.MythicArtifact, false);
				}
			}

			public string GetName()
            {
				if (newAttributes == null) return "Noname";
				string attName = newAttributes[newAttributes.Count - 1].GetName();
				if (string.IsNullOrEmpty(attName))
                {
					return "Noname";
                } else
                {
					return attName;
                }
				
            }
		}
	}
}
