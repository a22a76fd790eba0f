namespace BraleVex
{
    // put on as the shield mastery is (at its character's spawn and at each upgrade), with its own effect
    public class A5Skill05_ThickFur : A4Skill04_ShieldMastery
    {
        /// <summary>
        /// Replaces the block effects with a standing RECEIVE_DAMAGE effect on the owner.
        /// </summary>
        protected override void dealEffect()
        {
            getCharacter().addEffect(this, EffectType.RECEIVE_DAMAGE, -1f, GetAttributeValue(77));
        }
    }
}
