/*
 * Character event with no fields of its own; the constructor hands the hero straight to the
 * CharacterEvent base.
 */
namespace BraleVex
{
    public class ReadyForRankUpEvent : CharacterEvent
    {
        public ReadyForRankUpEvent(IHeroData pChar):base(pChar) {
        }
    }
}
