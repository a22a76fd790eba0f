/*
 * An event naming, by its id, a tutorial to trigger.
 */
using ralderix;

namespace BraleVex
{
    public class TriggerTutorialEvent : GameEvent
    {
        public int tutorial;

        public TriggerTutorialEvent(int pTutorial)
        {
            tutorial = pTutorial;
        }
    }
}
