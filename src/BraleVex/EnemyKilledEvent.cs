/*
 * A game event carrying one id given to its constructor.
 */
using ralderix;

namespace BraleVex
{
    public class EnemyKilledEvent : GameEvent
    {
        public int id;

        public EnemyKilledEvent(int pId)
        {
            id = pId;
        }
    }
}
