/*
 * A CharacterEvent that only forwards its IHeroData to the base constructor.
 */
namespace BraleVex
{
    public class CharacterRankUpEvent : CharacterEvent
    {
        public CharacterRankUpEvent(IHeroData pHero) : base(pHero)
        {
        }
    }
}
