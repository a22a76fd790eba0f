/*
 * Raised by GamePlayGroup when a higher normal stage is saved; listeners read HighestStage.
 */
using ralderix;

namespace BraleVex
{
    public class HighestStageChangeEvent : GameEvent
    {
    }
}
