/*
 * An empty GameEvent subclass; it carries no data beyond its type.
 */
using ralderix;

namespace BraleVex
{
    public class CharacterUseSkillEvent : GameEvent
    {
    }
}
