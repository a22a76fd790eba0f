/*
 * A GameEvent carrying one int id, set by its constructor.
 */
using ralderix;

namespace BraleVex
{
    public class OpenChestEvent : GameEvent
    {
        public int id;

        public OpenChestEvent(int pId)
        {
            id = pId;
        }
    }
}
