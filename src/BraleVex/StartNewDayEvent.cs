/*
 * An event for a new day, carrying the daily check-in count and whether the check-in chain broke.
 */
using ralderix;

namespace BraleVex
{
    public class StartNewDayEvent : GameEvent
    {
        public int dailyCheckinCount;
        public bool breakChain;

        public StartNewDayEvent(int pDailyCheckinCount, bool pBreakChain)
        {
            dailyCheckinCount = pDailyCheckinCount;
            breakChain = pBreakChain;
        }
    }
}
