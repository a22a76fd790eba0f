/*
 * A GameEvent with no data; raising it is the whole signal.
 */
using ralderix;

namespace BraleVex
{
    public class GoHomeEvent : GameEvent
    {
    }
}
