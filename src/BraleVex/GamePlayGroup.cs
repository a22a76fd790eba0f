/*
 * Owns the game-mode manager and two saved values: the highest normal-game stage and whether
 * prestige is unlocked. NormalGameMode reports each stage change through OnNormalStageReached,
 * which only ever raises the record, saves it and raises HighestStageChangeEvent.
 */
using ralderix;

namespace BraleVex
{
    /// <summary>The player's progress through the game: the modes, the highest stage reached in the normal game, prestige.</summary>
    public class GamePlayGroup : DataGroup
    {
        private IntegerData mHighestStage;
        private BoolData mPrestigeUnlocked;

        public GameModeManager GameModeManager { get; private set; }

        public int HighestStage
        {
            get { return mHighestStage.getValue(); }
        }

        public bool prestigeUnlocked
        {
            get { return mPrestigeUnlocked.getValue(); }
            set
            {
                mPrestigeUnlocked.setValue(value);
                // The setter saves at once, so the unlock persists without a group save.
                mPrestigeUnlocked.save();
            }
        }

        public GamePlayGroup(int pId) : base(pId)
        {
            GameModeManager = addData(new GameModeManager(0));
            mHighestStage = addData(new IntegerData(1, 1));
            mPrestigeUnlocked = addData(new BoolData(2));
        }

        public void OnNormalStageReached(int pStage)
        {
            // An equal or lower stage, as after a reset to wave 1, leaves the record and raises no
            // event.
            if (pStage > HighestStage)
            {
                mHighestStage.setValue(pStage);
                mHighestStage.save();
                RGame.raiseEvent(new HighestStageChangeEvent());
            }
        }
    }
}
