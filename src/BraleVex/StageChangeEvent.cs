/*
 * An event carrying the stage that is now current and the stage before it.
 */
using ralderix;

namespace BraleVex
{
    public class StageChangeEvent : GameEvent
    {
        public int currentStage;
        public int previousStage;

        public StageChangeEvent(int pCurrentStage, int pPreviousStage)
        {
            currentStage = pCurrentStage;
            previousStage = pPreviousStage;
        }
    }
}
