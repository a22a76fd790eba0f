/*
 * An event naming, by its id, a tutorial that has finished.
 */
using ralderix;

namespace BraleVex
{
    public class TutorialFinishedEvent : GameEvent
    {
        public int tutorial;

        public TutorialFinishedEvent(int pTutorial)
        {
            tutorial = pTutorial;
        }
    }
}
