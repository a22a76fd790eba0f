/*
 * Integer codes for character kinds: HERO and ALLIES equal CHAR_HERO, KING and LEADER equal
 * CHAR_KING, and ENEMY equals CHAR_MONSTER.
 */
namespace BraleVex
{
    public class HeroType
    {
        public const int CHAR_HERO = 0;
        public const int CHAR_KING = 1;
        public const int CHAR_MONSTER = 2;
        public const int HERO = CHAR_HERO;
        public const int ALLIES = CHAR_HERO;
        public const int KING = CHAR_KING;
        public const int LEADER = CHAR_KING;
        public const int ENEMY = CHAR_MONSTER;

        public HeroType()
        {
        }
    }
}
