/*
 * Loads equipment definitions from the Data/Equipment text asset once, in the constructor, and
 * keeps them both in a child DataGroup with id 0 and in a dictionary of lists keyed by hero id,
 * each list sorted by EquipmentData's own ordering. Lookups read only the dictionary: by hero, by
 * equipment id through a linear scan, or flattened into one list. GetAllEquipmentsCopies expands
 * each item into one entry per rarity from 1 to 4 with stock above zero, and GetRandom picks
 * uniformly either from every item or only from heroes that exist and are unlocked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ralderix;

namespace BraleVex
{
	public class EquipmentGroup : DataGroup
	{
		/// <summary>
		/// Child group that each item is registered in through addData, alongside the dictionary.
		/// </summary>
		DataGroup mEquipmentGroup;
		Dictionary<int, List<EquipmentData>> mEquipmentsDict;
		string FILE_PATH = "Data/Equipment";

		public EquipmentGroup (int pId) : base (pId)
		{
			mEquipmentGroup = addData (new DataGroup (0));
			InitEquipments ();
		}

		void InitEquipments () {
			var jsonData = ParserUtils.getTextContent (FILE_PATH, true);
			EquipmentDefinition[] equips = JsonHelper.getJsonArray<EquipmentDefinition> (jsonData);

			mEquipmentsDict = new Dictionary<int, List<EquipmentData>> ();
			for (int i = 0; i < equips.Length; ++i) {
				var data = new EquipmentData (equips [i].ID, equips [i]);
				// Creates a hero's list the first time that hero id appears; later definitions
				// with the same hero id append to it.
				if (!mEquipmentsDict.ContainsKey (equips [i].HeroId)) {
					mEquipmentsDict.Add (equips [i].HeroId, new List<EquipmentData> ());
				}
				mEquipmentsDict [equips [i].HeroId].Add (data);
				mEquipmentGroup.addData<EquipmentData> (data);
			}

			foreach (var item in mEquipmentsDict) {
				item.Value.Sort ();
			}
		}

		/// <summary>
		/// The stored list itself is returned, so changes made by the caller alter the group's
		/// data.
		/// </summary>
		public List<EquipmentData> GetEquipments (int pHeroId) {
			if (mEquipmentsDict.ContainsKey (pHeroId)) {
				return mEquipmentsDict [pHeroId];
			}
			// Returns null, not an empty list, for a hero id with no equipment.
			return null;
		}

		/// <summary>
		/// Scans every hero's list in order and returns the first item whose id matches, or null.
		/// </summary>
		public EquipmentData GetEquipment (int pId) {
			foreach (var item in mEquipmentsDict) {
				foreach (var item2 in item.Value) {
					if (item2.getId () == pId) {
						return item2;
					}
				}
			}
			return null;
		}

		public List<EquipmentData> GetEquipments () {
			List<EquipmentData> res = new List<EquipmentData> ();
			foreach (var item in mEquipmentsDict) {
				res.AddRange (item.Value);
			}
			return res;
		}

		public List<EquipmentRarityCopy> GetAllEquipmentsCopies () {
			List<EquipmentRarityCopy> res = new List<EquipmentRarityCopy> ();
			foreach (var item in mEquipmentsDict) {
				foreach (var item2 in item.Value) {
					for (int i = 1; i <= 4; ++i) {
						int number = item2.GetStockNumber (i);
						if (number > 0) {
							EquipmentRarityCopy copy = new EquipmentRarityCopy ();
							copy.gearId = item2.getId ();
							copy.ownerId = item2.baseData.HeroId;
							copy.stock = number;
							copy.rarity = i;
							// Marked equipped only for the rarity equal to the item's current
							// rarity.
							copy.equipped = item2.GetCurrentRarity () == i;
							res.Add (copy);
						}
					}
				}
			}
			res.Sort ();
			return res;
		}

		public EquipmentData GetRandom (bool pOnlyUnlockedHero = false)
		{
			if (pOnlyUnlockedHero) {
				List<EquipmentData> list = new List<EquipmentData> ();
				foreach (var item in mEquipmentsDict) {
					var hero = GameData.getInstance ().heroesGroup.getHero(item.Key);
					if (hero == null || !hero.isUnlocked ())
						continue;

					list.AddRange (item.Value);
				}
				if (list.Count > 0)
					return list [UnityEngine.Random.Range (0, list.Count)];
				else
					return null;
			} else {
				List<EquipmentData> list = GetEquipments ();
				int temp = UnityEngine.Random.Range (0, list.Count);
				return list [temp];
			}
		}
	}
}
