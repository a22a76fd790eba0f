/*
 * Integer codes for a hero's sex, held as constants.
 */
namespace BraleVex
{
    public class HeroSex
    {
        public const int UNI = 0;
        public const int MALE = 1;
        public const int FEMALE = 2;

        public HeroSex()
        {
        }
    }

}
