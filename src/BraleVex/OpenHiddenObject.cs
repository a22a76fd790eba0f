/*
 * A GameEvent carrying the building id given to its constructor.
 */
using ralderix;

namespace BraleVex
{
    public class OpenHiddenObject : GameEvent
    {
        public int buildingId;

        public OpenHiddenObject(int pBuildingId)
        {
            buildingId = pBuildingId;
        }
    }
}
