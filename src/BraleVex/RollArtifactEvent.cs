/*
 * An event for an artifact roll; isMyth marks a mythical roll.
 */
using ralderix;

namespace BraleVex
{
    public class RollArtifactEvent : GameEvent
    {
        public bool isMyth;

        public RollArtifactEvent(bool pIsMyth)
        {
            isMyth = pIsMyth;
        }
    }
}
