using ralderix;

namespace BraleVex
{
    /// <summary>The game modes, each with its saved progress, and the one being played.</summary>
    public class GameModeManager : DataGroup
    {
        public NormalGameMode NormalGame { get; private set; }

        // the mode being played; the battle start sets it when it starts another mode
        public GameModeData currentGame;

        public GameModeManager(int pId) : base(pId)
        {
            NormalGame = addData(new NormalGameMode(IDs.MODE_NORMAL));
            addData(new DungeonGameMode(IDs.MODE_DUNGEON));
            // The normal game is current from construction until something else assigns
            // currentGame.
            currentGame = NormalGame;
        }

        /// <summary>
        /// Returns the first added child that is a T, or null when none is.
        /// </summary>
        public T getGame<T>() where T : GameModeData
        {
            foreach (FunData mode in getChildDatas())
            {
                if (mode is T)
                {
                    return (T)mode;
                }
            }
            return null;
        }
    }
}
