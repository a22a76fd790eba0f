/*
 * Extends BattleData for one dungeon level. It keeps a persisted completion flag, unlocks a level
 * only once the previous id is completed, builds per-wave enemy data from the definition's
 * composition, and filters rewards by first-time status.
 */
using ralderix;
using System.Collections.Generic;

namespace BraleVex
{

    public class DungeonData : BattleData
    {
        protected BoolData mIsCompleted;

        private int[] mWaveInfoTemp;

        /// <summary>
        /// Hides the base property with the DungeonDefinition type. The constructor sets both
        /// properties to the same definition.
        /// </summary>
        public new DungeonDefinition baseData { get; private set; }

        public bool IsCompleted
        {
            get { return mIsCompleted.getValue(); }
        }

        public DungeonData(int pId, DungeonDefinition pBaseData) : base(pId, pBaseData)
        {
            baseData = pBaseData;
            mIsCompleted = this.addData<BoolData>(new BoolData(0));
            // A buffer sized once from the composition and overwritten on every getWaveData call.
            mWaveInfoTemp = new int[baseData.enemyComposition.Length];
        }

        public override bool IsUnlocked()
        {
            // Level 0 is always open. Any other level needs level id - 1 to be completed, which
            // relies on consecutive ids.
            if (getId() == 0) return true;
            return GameData.getInstance().arenaGroup.GetDungeon(getId() - 1).IsCompleted;
        }

        public WaveData getWaveData(int pWave)
        {
            var isBossWave = LogicGeneral.isBossWave(pWave);
            var data = baseData.enemyComposition;
            // Every slot except the last is copied. The last slot gets the composition's final
            // entry only on boss waves. A composition of [4,2,1] gives [4,2,0] on normal waves and
            // [4,2,1] on boss waves.
            for (int i = 0; i < mWaveInfoTemp.Length - 1; i++)
            {
                mWaveInfoTemp[i] = data[i];
            }

            mWaveInfoTemp[mWaveInfoTemp.Length - 1] = isBossWave ? data[data.Length - 1] : 0;
            return WaveData.create(mWaveInfoTemp);
        }

        public override List<BattleRewardDefinition> GetRewards(bool pFirstTime)
        {
            var ret = new List<BattleRewardDefinition>();
            var rewards = baseData.rewards;
            // Returns a new list each call. A true argument keeps only first-time rewards, and
            // false keeps only repeatable ones.
            for (int i = 0; i < rewards.Count; i++)
            {
                if (!pFirstTime)
                {
                    if (!rewards[i].firstTime)
                    {
                        ret.Add(rewards[i]);
                    }
                }
                else
                {
                    if (rewards[i].firstTime)
                    {
                        ret.Add(rewards[i]);
                    }
                }
            }

            return ret;
        }

        public void SetCompleted()
        {
            mIsCompleted.setValue(true);
            // Calls save right after setting the flag so the completion persists.
            mIsCompleted.save();
        }

    }
}
