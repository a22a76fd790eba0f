using ralderix;

namespace BraleVex
{
    public class GameCharacterSpawn : GameEvent
    {
        public GameCharacterController character;
    }
}
