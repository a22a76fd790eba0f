using ralderix;

namespace BraleVex
{
    /// <summary>The normal (endless) game: its progress sets the highest stage reached.</summary>
    public class NormalGameMode : GameModeData
    {
        public NormalGameMode(int pId) : base(pId)
        {
        }

        public override void postLoad()
        {
            base.postLoad();

            // a new game: the heroes and the king the player starts with go into the line-up
            if (getEquippedKingId() < 0)
            {
                var leaders = gameData.leadersGroup.GetUnlockedLeaders();
                if (leaders.Count > 0)
                {
                    // Only the first unlocked leader becomes king; with none unlocked, no king is
                    // equipped and the check runs again on the next load.
                    equipKing(leaders[0].getId());
                }
            }
            if (getTotalEquippedHeroes() == 0)
            {
                foreach (HeroData hero in gameData.heroesGroup.getUnlockedHeroes())
                {
                    // Every unlocked hero is equipped, and this happens only when the line-up is
                    // empty.
                    equipHero(hero.getId());
                }
            }
        }

        protected override void OnStageChanged(int pPreviousStage, int pStage)
        {
            gameData.gamePlayGroup.OnNormalStageReached(pStage);
        }

        /// <summary>Back from another mode, which ran without saving: the heroes, kings and skills as last saved.</summary>
        public void reloadNormalModeData()
        {
            GameData data = gameData;
            DataGroup[] groups = { data.skillTreeGroup, data.leadersGroup, data.heroesGroup };
            foreach (DataGroup group in groups)
            {
                // Saving is switched back on before reloading, so changes made from here on are
                // saved again.
                group.setInternalSaveEnable(true);
                group.load();
                // postLoad runs after load, so it sees the values just read from the save.
                group.postLoad();
            }
        }
    }
}
