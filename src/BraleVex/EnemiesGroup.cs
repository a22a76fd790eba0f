/*
 * Loads the enemy definitions from the Data/Enemies table into EnemyData objects at construction
 * and keeps them in one list. Lookups scan that list by id, and setEnemyConfig pushes the current
 * level and world into the enemies whose settings are out of date.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BraleVex
{
    public class EnemiesGroup
    {
        private List<EnemyData> EnemyList;
        /// <summary>
        /// Starts at int.MinValue so the first setEnemyConfig call sees a changed world and
        /// configures every enemy.
        /// </summary>
        private int ConfiguredWorld = int.MinValue;
        public EnemiesGroup()
        {
            EnemyList = new List<EnemyData>();
            // Each parsed row becomes one EnemyData in table order; duplicate ids are kept, and
            // getEnemyById returns the first of them.
            ParserUtils.parser<EnemyDataHelper>("Data/Enemies", (data) =>
             {
                 EnemyList.Add(new EnemyData(data.ID, data.Name, data.Type, data.Attributes));
             });
        }

        public List<EnemyData> getEnemies()
        {
            return EnemyList;
        }

        public EnemyData getEnemyById(int pId)
        {
            var listCount = EnemyList.Count;
            for (var i = 0; i < listCount; i++)
            {
                var vReturn = EnemyList[i];
                if (vReturn.getId() == pId)
                {
                    return vReturn;
                }
            }

            return null;
        }

        public void setEnemyConfig(int pLevel, int pWorld)
        {
            var listCount = EnemyList.Count;
            for (var i = 0; i < listCount; i++)
            {
                var vEnemy = EnemyList[i];
                // An enemy is rewritten when its level differs or the world changed since the last
                // call. E.g. after (5, 2), calling (5, 2) again touches no enemy, while (5, 3)
                // reconfigures all of them.
                if (vEnemy.getLevel() != pLevel || ConfiguredWorld != pWorld)
                {
                    vEnemy.setConfig(pLevel, pWorld);
                }
            }
            ConfiguredWorld = pWorld;
        }
    }
}
