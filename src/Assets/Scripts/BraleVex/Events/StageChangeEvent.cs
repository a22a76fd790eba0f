using ralderix;

namespace BraleVex
{
    public class StageChangeEvent : GameEvent
    {
        public int currentStage;
        public int previousStage;
    }
}
