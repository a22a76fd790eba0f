/*
 * Game event with no fields, so handlers learn only that it was raised.
 */
using ralderix;

namespace BraleVex
{
    public class HeroEquipChangeEvent : GameEvent
    {
    }
}
