/*
 * A CharacterEvent that only forwards its IHeroData to the base constructor.
 */
namespace BraleVex
{
    public class CharacterLevelUpEvent : CharacterEvent
    {
        public CharacterLevelUpEvent(IHeroData pHero) : base(pHero)
        {
        }
    }
}
