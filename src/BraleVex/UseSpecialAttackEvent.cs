/*
 * Event with no payload; its type alone reports that a special attack was used.
 */
using ralderix;

namespace BraleVex
{
    public class UseSpecialAttackEvent : GameEvent
    {
    }
}
