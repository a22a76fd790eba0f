/*
 * A CharacterEvent that only forwards its IHeroData to the base constructor.
 */
namespace BraleVex
{
    public class CharacterUnlockedEvent : CharacterEvent
    {
        public CharacterUnlockedEvent(IHeroData pHero) : base(pHero)
        {
        }
    }
}
