/*
 * Holds prefab references for characters, pets and backgrounds in one asset loaded from Resources
 * on first access. Getters index the lists directly with no range check, so an index outside
 * 0..Count-1 throws from the List indexer. The count methods give the bounds that callers should
 * stay within.
 */
namespace BraleVex
{
    using System.Collections.Generic;
    using Utilities;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Idle Defense/Create Prefabs Collection")]
    public class PrefabCollection : ScriptableObject
    {
        static PrefabCollection mInstance;
        public static PrefabCollection instance
        {
            get
            {
                // Loaded once and cached; Resources.Load returns null if no asset exists at this
                // path.
                if (mInstance == null)
                {
                    mInstance = Resources.Load<PrefabCollection>("Collections/PrefabsCollection");
                }
                return mInstance;
            }
        }

        public List<GameCharacterInfoPrefab> enemies;
        public List<GameCharacterInfo> allies;
        public List<GameCharacterInfo> kings;
        public List<PetController> pets;
        
        /// <summary>
        /// Single prefabs that callers read directly from these fields, since there is no getter
        /// for them.
        /// </summary>
        public GameCharacterInfo dummyPig;
        public GameCharacterInfo goldenMonster;

        public List<BackgroundController> backgrounds;
        public List<BackgroundController> dungeonBackgrounds;

        public GameCharacterInfoPrefab getEnemyPrefabByIndex(int pIdx)
        {
            return enemies[pIdx];
        }

        public GameCharacterInfo getAlliesPrefab(int pId)
        {
            return allies[pId];
        }

        public GameCharacterInfo getKingPrefab(int pId)
        {
            return kings[pId];
        }

        public int getTotalAlliesPrefab()
        {
            return allies.Count;
        }

        public int getTotalKingsPrefab()
        {
            return kings.Count;
        }

        public int getTotalEnemyPrefab()
        {
            return enemies.Count;
        }

        public int getTotalPetPrefabs()
        {
            return pets.Count;
        }

        public PetController getPetPrefab(int pId)
        {
            return pets[pId];
        }
    }
}
