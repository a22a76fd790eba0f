/*
 * Chooses which enemies make up each wave. WaveInfo rows from "Data/Wave" turn their
 * comma-separated Units into numbers, where the last number is a count of extra enemies spread at
 * random. Before the first prestige, getWaveData returns fixed compositions by stage up to stage
 * 30. Otherwise it may roll a gold wave. Failing that, it picks a row weighted by Chance, adds the
 * boss, and may move one enemy into the gold slot. The resulting six quantities go to
 * WaveData.create, which maps slots 0 to 5 to enemy ids.
 */
using System;
using System.Collections.Generic;
using ralderix;
using UnityEngine;
namespace BraleVex
{
    [Serializable]
    public struct WaveInfo
    {
        public int[] quantityPerType;

        public int ID;
        public string Units;
        // x,x,x,x,Z -> Z (random 0 to 3)

        public int Chance;

        /// <summary>
        /// Example: Units "2,1,0,0,1" gives quantityPerType [2, 1, 0, 0, 1]. int.Parse throws if
        /// any part is not a whole number.
        /// </summary>
        public void init()
        {
            string [] temp = Units.Split(',');
            quantityPerType = new int[temp.Length];
            for (int i = 0; i < quantityPerType.Length; i++)
            {
                quantityPerType[i] = int.Parse(temp[i]);
            }
        }
    }

    public class WaveManager
    {
        public List<WaveInfo> waveInfos;
        /// <summary>
        /// Computed on the first weighted pick. A value of 0 means it has not been computed yet.
        /// </summary>
        private int mTotalChance = 0;
        public WaveManager()
        {
            waveInfos = new List<WaveInfo>();
            ParserUtils.parser<WaveInfo>("Data/Wave", delegate (WaveInfo waveInfo)
            {
                // The callback receives a copy of the struct, so init has to run before Add.
                // Otherwise the stored copy would have no quantityPerType.
                waveInfo.init();
                waveInfos.Add(waveInfo);
            });
        }

        public WaveData getWaveData (int pWave, bool pOfflineGold = false, bool pIgnoreGoldWave = false)
        {
            bool boss = LogicGeneral.isBossWave (pWave);
            // Before any prestige, stages up to 30 use fixed waves. For example, stage 3 gives two
            // of enemy 0, and a boss wave at stage 8 gives two of enemy 0, one of enemy 1 and the
            // boss. Stages above 30 fall through to the random selection.
            if (GameData.getInstance ().playTrackingGroup.PrestigateCount <= 0) {
                var stage = LogicGeneral.calcStage (pWave);
                if (stage <= 1) {
                    return WaveData.create (1);
                } else if (stage <= 4) {
                    return WaveData.create (2);
                } else if (stage <= 10) {
                    return WaveData.create (2, 1, 0, 0, boss ? 1 : 0);
                } else if (stage <= 15) {
                    return WaveData.create (1, 1, 1, 0, boss ? 1 : 0);
                } else if (stage <= 20) {
                    return WaveData.create (2, 0, 0, 1, boss ? 1 : 0);
                } else if (stage <= 28) {
                    return WaveData.create (1, 1, 0, 1, boss ? 1 : 0);
                } else if (stage <= 30) {
                    return WaveData.create (2, 1, 0, 1, boss ? 1 : 0);
                }
            }
            var artifactManager = GameData.getInstance().CurrentGameMode().getArtifactManager();

            float goldWaveBonus = 0;
            // Boss waves, offline gold and callers passing pIgnoreGoldWave never roll a gold wave.
            if (!boss && !pOfflineGold && !pIgnoreGoldWave)
            {
                goldWaveBonus = 10f; //10%
                if(artifactManager != null)
                {
                    // The artifact value is added as extra percentage points. For example, 5 turns
                    // the base 10 into 15.
                    goldWaveBonus += artifactManager.GetAttributeValue(173);
                }
            }

            if (goldWaveBonus > 0 && MathUtils.randomChance(goldWaveBonus, 100f))
            {
                // A gold wave is only five enemies in slot 5, which WaveData maps to id 99.
                return WaveData.create(0, 0, 0, 0, 0, 5).setGoldWave(true);
            }

            int count = waveInfos.Count;
            if(mTotalChance <= 0)
            {
                mTotalChance = 0;
                for(int i = 0; i < count; i++)
                {
                    mTotalChance += waveInfos[i].Chance;
                }
            }

            // Weighted pick: with Chances of 30, 50 and 20 (total 100), a roll of 65 is over 30
            // but within 80, so the second row is chosen.
            int random = MathUtils.random (1, mTotalChance);
            int accumulateChance = 0;
            for (int i = 0; i < count; i++) {
                var wi = waveInfos [i];
                if (random <= wi.Chance + accumulateChance) {
                    var val = wi.quantityPerType;
                    var quantities = new int[6];
                    // Every value except the last is copied into the six slots. The last value is
                    // the count of random extras.
                    for (int j = 0; j < val.Length - 1; j++) {
                        quantities [j] = val [j];
                    }
                    var randomQuantity = val [val.Length - 1];
                    if (randomQuantity > 0) {
                        for (int j = 0; j < randomQuantity; j++) {
                            // Extras go only into the low slots chosen by random(0, 3), never into
                            // the boss slot 4 or the gold slot 5.
                            var randomEnemyIndex = MathUtils.random (0, 3);
                            quantities [randomEnemyIndex]++;
                        }
                    }
                    if (boss) {
                        // On boss waves the boss slot (index 4) is set to exactly 1, whatever the
                        // row supplied.
                        quantities [quantities.Length - 2] = 1;
                    }

                    if (!pOfflineGold) {
                        // The chance starts at 1 and grows by one hundredth of each attribute
                        // value. For example, 50 on the living hero in slot 5 (attribute 194) plus
                        // 20 from artifact attribute 172 gives 1.7.
                        var refreshSuppBonus = (float)1;
                        var gm = GameManager.instance;
                        if (gm) {
                            var supp = gm.getHero(5);
                            if (supp && supp.getCharacterState().isAlive())
                            {
                                float val1 = 1f * supp.getData().GetAttributeValue(194) / 100;
                                if(val1 > 0)
                                {
                                    refreshSuppBonus += val1;
                                }
                            }
                        }

                        if(artifactManager != null)
                        {
                            var val1 = 1f * artifactManager.GetAttributeValue(172) / 100;
                            if(val1 > 0)
                            {
                                refreshSuppBonus += val1;
                            }
                        }

                        Debug.Log(refreshSuppBonus);
                        if (refreshSuppBonus > 0 && MathUtils.randomChance (refreshSuppBonus, 100f)) {
                            // Boss waves exclude slots 4 and 5 from conversion, so the boss itself
                            // is never turned into a gold enemy.
                            var stillSpawn = boss ? quantities.Length - 2 : quantities.Length;
                            var occupiedTypes = 0;
                            for (int j = 0; j < stillSpawn; j++) {
                                if (quantities [j] > 0) {
                                    occupiedTypes++;
                                }
                            }

                            // Picks the n-th occupied slot and moves one enemy from it to slot 5.
                            // For example, [2, 0, 1, 0, 0, 0] with changedIndex 1 becomes [2, 0,
                            // 0, 0, 0, 1].
                            if (occupiedTypes > 0) {
                                var changedIndex = MathUtils.random (0, occupiedTypes - 1);
                                int tempIndex = 0;
                                for (int j = 0; j < stillSpawn; j++) {
                                    if (quantities [j] > 0) {
                                        if (changedIndex == tempIndex) {
                                            quantities [j]--;
                                            quantities [quantities.Length - 1]++;
                                            break;
                                        }

                                        tempIndex++;
                                    }
                                }
                            }
                        }
                    }
                    return WaveData.create (quantities);
                }
                accumulateChance += wi.Chance;

            }
            // Reached only when no row was chosen, for example when waveInfos is empty. The result
            // is one enemy 0, or just the boss on boss waves.
            if (!boss) {
                return WaveData.create (1, 0, 0, 0, 0);
            } else {
                return WaveData.create (0, 0, 0, 0, 1);
            }
        }
    }

}
