/*
 * A game event that stores the character handed to its constructor for listeners.
 */
using ralderix;

namespace BraleVex
{
    public class GameCharacterSpawn : GameEvent
    {
        public GameCharacterController character;

        public GameCharacterSpawn(GameCharacterController pCharacter)
        {
            character = pCharacter;
        }
    }
}
