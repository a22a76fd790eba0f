/*
 * A game event holding one character, given at construction and readable as a field.
 */
using ralderix;

namespace BraleVex
{
    public class GameCharacterGetHit : GameEvent
    {
        public GameCharacterController character;

        public GameCharacterGetHit(GameCharacterController pCharacter)
        {
            character = pCharacter;
        }
    }
}
