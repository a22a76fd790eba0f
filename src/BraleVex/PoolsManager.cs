/*
 * Keeps object pools for the battle characters, pets, projectile pools and the dummy pig, plus
 * lists of the allies and enemies currently out. createPools, called by GameManager, builds one
 * pool per prefab of the PrefabCollection. Each character pool's obtain and free listeners add to
 * and remove from the alive lists, and removing an enemy calls GameManager.onEnemyRemovedFromList.
 * Each managed update drops dead characters from the lists, finds the front-most ally and enemy,
 * and sorts the enemies by height. The free methods hand everything back when a battle starts.
 */
namespace BraleVex
{
    using ralderix;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class PoolsManager : MonoBehaviour
    {
        public Transform battleView;
        public Transform effectView;
        public PrefabCollection prefabCollection;

        /// <summary>
        /// Filled by createProjectileBulletPool, so freeAllBullet reaches every bullet pool made
        /// through it.
        /// </summary>
        private List<Pool<ProjectileBulletController>> mProjectileBulletControllerPoolList;
        /// <summary>
        /// Enemy pools are looked up by their prefab entry's enemy id; the troop and king lists are
        /// indexed by prefab index.
        /// </summary>
        private List<CharacterPool> mEnemyPools;
        private List<Pool<PetController>> mPetPools;
        private List<Pool<GameCharacterController>> mTroopPools;
        private List<Pool<GameCharacterController>> mKingPools;

        private Pool<GameCharacterInfo> mDummyPigPool;

        /// <summary>
        /// Obtained enemies and troops not yet freed or found dead; kings and pets are never added.
        /// </summary>
        private List<GameCharacterController> mAliveEnemies;
        private List<GameCharacterController> mAliveTroops;

        private GameManager mGameManager;

        /// <summary>
        /// Recomputed each onManagedUpdate: the ally with the largest x and the enemy with the
        /// smallest x.
        /// </summary>
        private GameCharacterController mFarestAllies;
        private GameCharacterController mFarestEnemy;
        private Transform mSpeedUpFx;

        public List<GameCharacterController> getAliveEnemies()
        {
            return mAliveEnemies;
        }

        public List<GameCharacterController> getAliveTroops()
        {
            return mAliveTroops;
        }

        private int getTotalEnemiesAlives()
        {
            return mAliveEnemies.Count;
        }

        private int getTotalTroopsAlives()
        {
            return mAliveTroops.Count;
        }

        public GameCharacterController getFarestAllies()
        {
            return mFarestAllies;
        }

        public GameCharacterController getFarestEnemy()
        {
            return mFarestEnemy;
        }

        public void createPools(GameManager pGameMaanger)
        {
            // Must run before any obtain or free, since it creates the alive lists the listeners
            // write to.
            mGameManager = pGameMaanger;

            mProjectileBulletControllerPoolList = new List<Pool<ProjectileBulletController>>();

            mAliveEnemies = new List<GameCharacterController>();
            mAliveTroops = new List<GameCharacterController>();

            //ENEMY POOLS
            mEnemyPools = new List<CharacterPool>();
            // E99list only receives the enemy pools from createCharacterPool; lookups go through
            // mEnemyPools and their ids.
            var E99list = new List<Pool<GameCharacterController>>();
            for (int i = 0; i < prefabCollection.getTotalEnemyPrefab(); i++)
            {
                var info = prefabCollection.getEnemyPrefabByIndex(i);
                var E99Pool = createCharacterPool<EnemyController>(info.prefab, GameCharacterType.ENEMY, addEnemyToList, removeEnemyFromList, E99list);
                mEnemyPools.Add(new CharacterPool()
                {
                    id = info.id,
                    pool = E99Pool
                });

            }

            //TROOP POOLS
            mTroopPools = new List<Pool<GameCharacterController>>();
            for (int i = 0; i < prefabCollection.getTotalAlliesPrefab(); i++)
            {
                // createCharacterPool appends each pool to mTroopPools, so index i holds prefab
                // i's pool.
                var alliesPool = createCharacterPool<TroopController>(prefabCollection.getAlliesPrefab(i), GameCharacterType.ALLIES, addAlliesToList, removeAlliesFromList, mTroopPools);
            }

            //KING POOLS
            mKingPools = new List<Pool<GameCharacterController>>();
            for (int i = 0; i < prefabCollection.getTotalKingsPrefab(); i++)
            {
                // Kings pass no listeners, so they stay out of mAliveTroops.
                var kingPool = createCharacterPool<TroopController>(prefabCollection.getKingPrefab(i), GameCharacterType.ALLIES, null, null, mKingPools);
            }

            //DUMMY PIG
            Action<Pool<GameCharacterInfo>, GameCharacterInfo> dummyPigObtain = (pPool, item) =>
            {
                item.gameObject.SetActive(true);
            };

            Action<Pool<GameCharacterInfo>, GameCharacterInfo> dummyPigFree = (pPool, item) =>
            {
                item.gameObject.SetActive(false);
            };

            // Pig views are made without a parent and are only shown and hidden on obtain and
            // free.
            mDummyPigPool = Pool<GameCharacterInfo>.create(pPool =>
            {
                return createCharacterView(prefabCollection.dummyPig, null);
            });
            mDummyPigPool.setOnObtainListener(dummyPigObtain).setOnFreeListener(dummyPigFree);

            //PET
            mPetPools = new List<Pool<PetController>>();
            {
                int total = prefabCollection.getTotalPetPrefabs();
                for (int i = 0; i < total; i++)
                {
                    var prefab = prefabCollection.getPetPrefab(i);
                    // Pet pools have no listeners; obtainPet sets each pet up.
                    var pool = Pool<PetController>.create(p =>
                    {
                        return UIHelper.instantiate(prefab, battleView);
                    });
                    mPetPools.Add(pool);
                }
            }
        }

        public void onManagedUpdate(float pSecondsElapsed)
        {
            mFarestAllies = null;
            // Walks backwards so removing a dead item doesn't skip the next one.
            for (int i = mAliveTroops.Count - 1; i >= 0; i--)
            {
                var item = mAliveTroops[i];
                if (item.getCharacterState().isDead())
                {
                    removeAlliesFromList(item);
                }
                else
                {
                    if (mFarestAllies == null || mFarestAllies.transform.position.x < item.transform.position.x)
                    {
                        // An A1Rabbit is never picked as the front-most ally, though it stays in
                        // the list.
                        if (!(item is A1Rabbit))
                        {
                            mFarestAllies = item;
                        }
                    }
                }
            }

            mFarestEnemy = null;
            for (int i = mAliveEnemies.Count - 1; i >= 0; i--)
            {
                var item = mAliveEnemies[i];
                if (item.getCharacterState().isDead())
                {
                    removeEnemyFromList(item);
                }
                else
                {
                    // The front for enemies is the smallest x, since spawnEnemy places them past
                    // the right edge.
                    if (mFarestEnemy == null || mFarestEnemy.transform.position.x > item.transform.position.x)
                    {
                        mFarestEnemy = item;
                    }
                }
            }
            // Ascending y, so the enemy lowest on screen comes first.
            mAliveEnemies.Sort(sortEnemy);
        }

        private int sortEnemy(GameCharacterController pE1, GameCharacterController pE2)
        {
            return pE1.transform.position.y.CompareTo(pE2.transform.position.y);
        }

        private void addAlliesToList(GameCharacterController pAllies)
        {
            mAliveTroops.Add(pAllies);
        }

        private void removeAlliesFromList(GameCharacterController pAllies)
        {
            mAliveTroops.Remove(pAllies);
        }

        private void addEnemyToList(GameCharacterController pEnemy)
        {
            mAliveEnemies.Add(pEnemy);
        }

        private void removeEnemyFromList(GameCharacterController pEnemy)
        {
            // Only an enemy that was in the list reaches GameManager, so a repeated removal
            // notifies once.
            if (mAliveEnemies.Remove(pEnemy))
            {
                mGameManager.onEnemyRemovedFromList(pEnemy);
            }
        }

        public GameCharacterController obtainAllies(int pId)
        {
            return mTroopPools[pId].obtain();
        }

        public GameCharacterController obtainKing(int pId)
        {
            return mKingPools[pId].obtain();
        }

        public GameCharacterController obtainEnemy(int pId)
        {
            // Linear search on the pool's enemy id; returns null when no prefab has that id, a
            // case spawnEnemy handles.
            var total = mEnemyPools.Count;
            for (int i = 0; i < total; i++)
            {
                var item = mEnemyPools[i];
                if (item.id == pId)
                {
                    return item.pool.obtain();
                }
            }
            return null;
        }

        public PetController obtainPet(int pId)
        {
            var pool = mPetPools[pId];
            // Each obtained pet is given its pool and id.
            var item = pool.obtain();
            item.setVisible(true);
            item.pool = pool;
            item.petId = pId;
            return item;
        }

        public void freeAllAllies()
        {
            // Frees the troop, king and pet pools; the troop list is cleared once its pools are
            // freed.
            var total = mTroopPools.Count;
            for (int i = 0; i < total; i++)
            {
                var pool = mTroopPools[i];
                pool.freeAll();
            }
            mAliveTroops.Clear();

            total = mKingPools.Count;
            for (int i = 0; i < total; i++)
            {
                var pool = mKingPools[i];
                pool.freeAll();
            }

            total = mPetPools.Count;
            for (int i = 0; i < total; i++)
            {
                var pool = mPetPools[i];
                pool.freeAll();
            }
        }


        public void freeAllEnemies()
        {
            var total = mEnemyPools.Count;
            for (int i = 0; i < total; i++)
            {
                var pool = mEnemyPools[i].pool;
                pool.freeAll();
            }
            mAliveEnemies.Clear();
        }

        public void freeAll()
        {
            // Stops this component's coroutines, then returns every pool, the pig and the effects.
            StopAllCoroutines();

            freeAllBullet();
            freeAllAllies();
            freeAllEnemies();
            mDummyPigPool.freeAll();
            freeAllFx();
        }

        public void freeAllBullet()
        {
            foreach (var pool in mProjectileBulletControllerPoolList)
            {
                pool.freeAll();
            }
        }

        public void freeAllFx()
        {
            InGameFxManager.getInstance().freeAll();
        }

        #region common pools

        public Pool<ProjectileBulletController> createProjectileBulletPool(ProjectileBulletController pPrefab, Transform pParent)
        {
            Pool<ProjectileBulletController> pool = ProjectileBulletController.createPool(pPrefab, pParent);
            mProjectileBulletControllerPoolList.Add(pool);
            return pool;
        }

        public static string formatName<T>(Component pPrefab, Pool<T> pPool) where T : Component
        {
            // Numbers the next item by alive plus cached count: a prefab E1 with 2 alive and 1
            // cached gives Char_E1_3.
            return string.Format("Char_{0}_{1}", pPrefab.name, pPool.getAlives().Count + pPool.getCacheTotal());
        }

        private T createCharacter<T>(GameCharacterInfo pPrefab, Pool<GameCharacterController> pPool, GameCharacterType pCharacterType) where T : GameCharacterController
        {
            var obj = UIHelper.createGameObject(formatName(pPrefab, pPool), battleView);
            var character = createCharacterView(pPrefab, obj.transform);
            // A prefab named E99 gets a GoldMonsterController; any other gets a new T.
            var controller = pPrefab.name == "E99" ? (object)obj.AddComponent<GoldMonsterController>() as T : obj.AddComponent<T>();
            // The controller receives the manager and its view before its side is set.
            controller.onCreate(mGameManager, character);
            controller.setCharacterType(pCharacterType);
            return controller;
        }

        public Pool<GameCharacterController> createCharacterPool<T>(GameCharacterInfo pPrefab, GameCharacterType pCharacterType, Action<GameCharacterController> pObtainAction, Action<GameCharacterController> pFreeAction, List<Pool<GameCharacterController>> pPoolList = null) where T : GameCharacterController
        {
            // On both obtain and free a character moves to (-100, -100); GameManager places it
            // right after obtaining.
            Action<Pool<GameCharacterController>, GameCharacterController> itemObtain = (pPool, pCharacter) =>
            {
                if (pObtainAction != null)
                {
                    pObtainAction(pCharacter);
                }
                pCharacter.onItemObtain();
                pCharacter.transform.position = new Vector3(-100, -100);
            };

            Action<Pool<GameCharacterController>, GameCharacterController> itemFree = (pPool, pCharacter) =>
            {
                if (pFreeAction != null)
                {
                    pFreeAction(pCharacter);
                }
                pCharacter.onItemFree();
                pCharacter.transform.position = new Vector3(-100, -100);
            };

            var pool = Pool<GameCharacterController>.create(pPool =>
            {
                var c = createCharacter<T>(pPrefab, pPool, pCharacterType) as GameCharacterController;
                return c.setPool(pPool);
            });

            pool.setOnObtainListener(itemObtain).setOnFreeListener(itemFree);

            // pPoolList must be given, as each caller here does.
            pPoolList.Add(pool);
            return pool;
        }

        public static GameCharacterInfo createCharacterView(GameCharacterInfo pPrefab, Transform pParent)
        {
            return UIHelper.instantiate(pPrefab, pPrefab.name, pParent);
        }

        IEnumerator iEDeactiveObject(GameObject obj, float duration)
        {
            yield return new WaitForSeconds(duration);
            obj.SetActive(false);
        }

        /// <summary>
        /// A pool of the prefab's transform, shown on obtain and hidden on free; it is kept in no
        /// list here, so freeAll doesn't reach it.
        /// </summary>
        public static Pool<Transform> createTransformPoolHelper<T>(T pPrefab, Transform pParent) where T : Component
        {
            Action<Pool<Transform>, Transform> itemObtain = (pPool, pBullet) =>
            {
                pBullet.gameObject.SetActive(true);
            };

            Action<Pool<Transform>, Transform> itemFree = (pPool, pBullet) =>
            {
                pBullet.gameObject.SetActive(false);
            };

            var pool = Pool<Transform>.create(pPool =>
            {
                var item = UIHelper.instantiate(pPrefab.transform, formatName(pPrefab, pPool), pParent);
                return item;
            });
            pool.setOnObtainListener(itemObtain).setOnFreeListener(itemFree);
            return pool;
        }

        public OneTimeFxController obtainHitFx(Transform pPrefab)
        {
            return null;
        }

        #endregion

        public GameCharacterInfo getDummyPigPrefab()
        {
            return prefabCollection.dummyPig;
        }

        public GameCharacterInfo spawnDummyPig()
        {
            var pig = mDummyPigPool.obtain();
            return pig;
        }

        public void freeDummyPig(GameCharacterInfo pCharacter)
        {
            mDummyPigPool.free(pCharacter);
        }
    }

    /// <summary>
    /// Pairs an enemy id with its pool for obtainEnemy.
    /// </summary>
    [Serializable]
    public class CharacterPool
    {
        public int id;
        public Pool<GameCharacterController> pool;
    }

    [Serializable]
    public class GameCharacterInfoPrefab
    {
        public int id;
        public GameCharacterInfo prefab;
    }

    /// <summary>
    /// Orders by start time only; eventId and end play no part in the comparison.
    /// </summary>
    [Serializable]
    public class EventDate : IComparable<EventDate>
    {
        public int eventId;
        public DateTime start;
        public DateTime end;

        public int CompareTo(EventDate other)
        {
            return start.CompareTo(other.start);
        }
    }
}
