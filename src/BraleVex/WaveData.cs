/*
 * Describes one wave as a list of enemy id and quantity entries. create maps each position in its
 * arguments to an enemy id from 0, 1, 2, 3, 4 and 99, and drops quantities that are zero or less.
 * spawn creates enemies type by type in the SORT order and gives them z values from a counter
 * shared across all types. fillEnemies instead expands the entries into CharacterData from a
 * UnitGroup.
 */
using System.Collections.Generic;
using ralderix;
namespace BraleVex
{
    public class WaveData
    {
        /// <summary>
        /// Spawn order by enemy id: type 99 comes first, then 2, 0, 1, 3 and 4.
        /// </summary>
        private static int[] SORT = { 99, 2, 0, 1, 3, 4 };

        private List<EnemyWaveInfo> mData;
        private bool mGoldWave;

        public List<EnemyWaveInfo> getSpawnsData ()
        {
            return mData;
        }

        public bool isGoldWave()
        {
            return mGoldWave;
        }

        public WaveData setGoldWave(bool pGoldWave)
        {
            mGoldWave = pGoldWave;
            return this;
        }

        WaveData init (params int[] pValues)
        {
            if (mData == null) {
                mData = new List<EnemyWaveInfo> ();
            }
            // Clearing first means a second init replaces the entries instead of adding to them.
            mData.Clear ();
            // Position i of pValues becomes enemy id tempIds[i]. For example, create(2, 1, 0, 0,
            // 1) gives two of enemy 0, one of enemy 1 and one of enemy 4. A sixth value maps to id
            // 99.
            var tempIds = new int[] { 0, 1, 2, 3, 4, 99 };
            for (int i = 0; i < pValues.Length; i++) {
                var q = pValues [i];
                if (q > 0) {
                    mData.Add (new EnemyWaveInfo () { enemyId = tempIds [i], quantity = q });
                }
            }
            return this;
        }
        public static WaveData create (params int[] pValues)
        {
            return new WaveData ().init (pValues);
        }

        public void fillEnemies (List<CharacterData> pList, UnitGroup pEnemiesGroup)
        {
            // Appends to pList without clearing it. An id unknown to the group gives null from
            // getUnitById, and that null is appended as well.
            for (int i = 0; i < mData.Count; i++) {
                var data = mData [i];
                var q = data.quantity;
                if (q > 0) {
                    for (int j = 0; j < q; j++) {
                        var characterData = pEnemiesGroup.getUnitById (data.enemyId);
                        pList.Add (characterData);
                    }
                }
            }
        }
        public void spawn (GameManager pGameManager, List<GameCharacterController> pEnemyList, bool pForceBoss)
        {
            // The caller's list is emptied first, so it holds only this wave's enemies afterwards.
            pEnemyList.Clear ();
            int zCount = 0;
            for (int i = 0; i < SORT.Length; i++) {
                var typeId = SORT [i];
                for (int j = 0; j < mData.Count; j++) {
                    var data = mData [j];
                    // Only the first entry of each type is used, then the inner loop breaks. init
                    // creates at most one entry per id.
                    if (data.enemyId == typeId) {
                        var q = data.quantity;
                        if (q <= 0)
                            break;

                        for (int k = 0; k < q; k++) {
                            var enemy = pGameManager.spawnEnemy (typeId, pForceBoss, zCount);
                            if (enemy != null) {
                                pEnemyList.Add (enemy);
                            }
                            // The counter advances even when spawnEnemy returns null, so later
                            // enemies keep the z slot their position implies.
                            zCount++;
                        }
                        break;
                    }
                }
            }
        }
    }
}
