/*
 * Active self-buff. On any cast event it adds two effects for the skill duration: effect id 12
 * with attribute 44, and a FURY effect with attribute 19 negated.
 */
namespace BraleVex
{
    public class A6Skill01_EnGrade : BaseSkillBehavior
    {
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            GameCharacterController rChar = getCharacter();
            float rDuration = getSkillDuration();
            
            // Effect id 12 is passed as a raw number. A6Skill07_FootWork answers getEffectValue
            // for the same id with attribute 44.
            rChar.addEffect(this, 12, rDuration, GetAttributeValue(44));
            rChar.addEffect(this, EffectType.FURY, rDuration, -GetAttributeValue(19));
        }

        /// <summary>
        /// This always reports a target, so the cast is never held back by the absence of enemies.
        /// </summary>
        protected override bool hasTarget()
        {
            return true;
        }

        public override UnityEngine.Rect getEffectRange()
        {
            UnityEngine.Vector3 rPos = getCharacter().transform.position;
            return new UnityEngine.Rect(rPos.x, rPos.y, 0f, 0f);
        }

        protected override string getSkillAnimation()
        {
            return "skill1";
        }
    }
}
