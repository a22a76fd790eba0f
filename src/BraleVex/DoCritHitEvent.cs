/*
 * A GameEvent carrying the int characterId given to its constructor.
 */
using ralderix;

namespace BraleVex
{
    public class DoCritHitEvent : GameEvent
    {
        public int characterId;

        public DoCritHitEvent(int pCharacterId)
        {
            characterId = pCharacterId;
        }
    }
}
