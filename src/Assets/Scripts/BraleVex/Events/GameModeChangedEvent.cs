using ralderix;

namespace BraleVex
{
    public class GameModeChangedEvent : GameEvent
    {
        public int mode;
    }
}
