/*
 * An event carrying the QuestData of a completed quest.
 */
using ralderix;

namespace BraleVex
{
    public class QuestCompletedEvent : GameEvent
    {
        public QuestData data;

        public QuestCompletedEvent(QuestData pData)
        {
            data = pData;
        }
    }
}
