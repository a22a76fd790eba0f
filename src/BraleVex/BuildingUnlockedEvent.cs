/*
 * A GameEvent carrying the int id given to its constructor.
 */
using ralderix;

namespace BraleVex
{
    public class BuildingUnlockedEvent : GameEvent
    {
        public int id;

        public BuildingUnlockedEvent(int pId)
        {
            id = pId;
        }
    }
}
