/*
 * An event carrying a mode and a ticket amount for that mode.
 */
using ralderix;

namespace BraleVex
{
    public class TicketChangedEvent : GameEvent
    {
        public int mode;
        public int amount;

        public TicketChangedEvent(int pMode, int pAmount)
        {
            mode = pMode;
            amount = pAmount;
        }
    }
}
