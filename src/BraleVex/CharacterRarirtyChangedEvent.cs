/*
 * A CharacterEvent that only forwards its IHeroData to the base constructor.
 */
namespace BraleVex
{
    public class CharacterRarirtyChangedEvent : CharacterEvent
    {
        public CharacterRarirtyChangedEvent(IHeroData pHero) : base(pHero)
        {
        }
    }
}
