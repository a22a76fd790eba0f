/*
 * An event without data, telling that a gift was received.
 */
using ralderix;

namespace BraleVex
{
    public class ReceivedGiftEvent : GameEvent
    {
    }
}
