/*
 * A GameEvent carrying the int id given to its constructor.
 */
using ralderix;

namespace BraleVex
{
    public class BuildingRankUpEvent : GameEvent
    {
        public int id;

        public BuildingRankUpEvent(int pId)
        {
            id = pId;
        }
    }
}
