/*
 * A GameEvent carrying one int id, set by its constructor.
 */
using ralderix;

namespace BraleVex
{
    public class PetRankUpEvent : GameEvent
    {
        public int id;

        public PetRankUpEvent(int pId)
        {
            id = pId;
        }
    }
}
