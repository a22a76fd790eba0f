/*
 * A GameEvent with no data; its type alone is the signal.
 */
using ralderix;

namespace BraleVex
{
    public class MilestoneAchievedEvent : GameEvent
    {
    }
}
