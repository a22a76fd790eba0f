/*
 * A GameEvent that carries one int, the mode passed to its constructor.
 */
using ralderix;

namespace BraleVex
{
    public class GameModeChangedEvent : GameEvent
    {
        public int mode;

        public GameModeChangedEvent(int pMode)
        {
            mode = pMode;
        }
    }
}
