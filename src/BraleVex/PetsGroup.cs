/*
 * Loads every pet definition from the Data/Pets text resource, creates a PetData for each, and
 * keeps it in two places. A child DataGroup at index 0 holds the data and serves lookups by pet id
 * alone. A dictionary keyed by leader id holds lists sorted with PetData ordering and serves
 * lookups by leader. Random picks use Unity's Random and can be limited to pets whose leader is
 * unlocked. A separate persisted flag records whether the pet feature is unlocked.
 */
using System;
using System.Collections.Generic;
using ralderix;


namespace BraleVex
{
    public class PetsGroup : DataGroup
    {
        private const string FILE_PATH = "Data/Pets";
        /// <summary>
        /// Leader id that GetRandom(int) treats as "any leader".
        /// </summary>
        private const int ALL_LEADERS_ID = -1;

        private DataGroup mPetGroup;
        private Dictionary<int, List<PetData>> mPetsDict;

        private BoolData mUnlocked;

        public bool unlocked
        {
            get
            {
                return mUnlocked.getValue();
            }
        }
    
		public PetsGroup(int pId) : base(pId)
        {
            //remained index 0 and 1
            mPetGroup = this.addData(new DataGroup(0));
            mUnlocked = this.addData(new BoolData(1));

            PetDefinition[] defArr = JsonHelper.getJsonArray<PetDefinition>(ParserUtils.getTextContent(FILE_PATH, true));

            mPetsDict = new Dictionary<int, List<PetData>>();
            // When parsing yields null, no pets are created and the dictionary stays empty.
            if (defArr != null)
            {
                foreach (PetDefinition baseData in defArr)
                {
                    PetData data = new PetData(baseData.id, baseData);
					if(!mPetsDict.ContainsKey(baseData.leaderId))
					{
						mPetsDict.Add(baseData.leaderId, new List<PetData>());
					}
                    mPetsDict[baseData.leaderId].Add(data);
                    mPetGroup.addData(data);
                }
            }

            foreach (KeyValuePair<int, List<PetData>> dict in mPetsDict)
            {
                // Sorting uses PetData.CompareTo, which compares the pet definitions.
                dict.Value.Sort();
            }
        }

        /// <summary>
        /// Builds a new flat list: dictionary enumeration order, then each leader's sorted order.
        /// </summary>
        public List<PetData> GetPets()
        {
            List<PetData> petDatas = new List<PetData>();
            foreach (KeyValuePair<int, List<PetData>> dict in mPetsDict)
            {
                petDatas.AddRange(dict.Value);
            }
            return petDatas;
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, so changes made by a caller affect
        /// the group; null for an unknown leader.
        /// </summary>
        public List<PetData> GetPets(int pKingId)
        {
            if (mPetsDict.ContainsKey(pKingId))
            {
                return mPetsDict[pKingId];
            }
            return null;
        }

        /// <summary>
        /// Linear search within that leader's list; null when the leader or the pet is not found.
        /// </summary>
        public PetData GetPet(int pId, int pKingId)
        {
            if(mPetsDict.ContainsKey(pKingId))
            {
                foreach (PetData petData in mPetsDict[pKingId])
                {
                    if (petData.getId() == pId)
                    {
                        return petData;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// ALL_LEADERS_ID delegates to the bool overload with only unlocked owners. Any other id
        /// picks uniformly from that leader's pets, since the int Range excludes Count, or returns
        /// null when there are none.
        /// </summary>
        public PetData GetRandom(int pKingId)
        {
            if (pKingId != ALL_LEADERS_ID)
            {
                List<PetData> petDatas = GetPets(pKingId);
                if (petDatas == null || petDatas.Count == 0)
                {
                    return null;
                }
                return petDatas[UnityEngine.Random.Range(0, petDatas.Count)];
            }
            else
            {
                return GetRandom(true);
            }
        }

        /// <summary>
        /// With pOnluUnlockedOwner, only pets whose leader reports isUnlocked are candidates; the
        /// result is null when no candidate remains.
        /// </summary>
        public PetData GetRandom(bool pOnluUnlockedOwner = true)
        {
            List<PetData> petDatas = new List<PetData>();
            if(pOnluUnlockedOwner)
            {
                foreach(KeyValuePair<int, List<PetData>> pair in mPetsDict)
                {
                    if(GameData.getInstance().leadersGroup.GetLeader(pair.Key).isUnlocked())
                    {
                        petDatas.AddRange(pair.Value);
                    }
                }
            }
            else
            {
                petDatas = GetPets();
            }
            
            if(petDatas.Count > 0)
            {
                return petDatas[UnityEngine.Random.Range(0, petDatas.Count)];
            }

            return null;
        }

        public PetData GetPet(int pId)
        {
            return mPetGroup.getDataById<PetData>(pId);
        }

        public void UnlockFeature()
        {
            mUnlocked.setValue(true);
        }
	}
}
