/*
 * A game event carrying the character passed to its constructor, in a public field.
 */
using ralderix;

namespace BraleVex
{
    public class GameCharacterDeath : GameEvent
    {
        public GameCharacterController character;

        public GameCharacterDeath(GameCharacterController pCharacter)
        {
            character = pCharacter;
        }
    }
}
