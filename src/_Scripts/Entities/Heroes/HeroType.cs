namespace BraleVex
{
    public class HeroType
    {
        public const int CHAR_HERO = 0;
        public const int CHAR_KING = 1;
        public const int CHAR_MONSTER = 2;

        public HeroType()
        {
        }
    }
}
