/*
 * Passive skill that supplies a bonus gold percentage, which A6Skill03_CallGift adds to its own
 * gift percentage.
 */
namespace BraleVex
{
    public class A6Skill05_LavishGift : BasePassiveSkillBehavior
    {
        public float getGoldBonus()
        {
            // Returns attribute 190 while enabled and 0 otherwise, so a caller can add it without
            // checking.
            return isEnable() ? GetAttributeValue(190) : 0f;
        }

        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
        }

        protected override bool hasTarget()
        {
            return false;
        }

        public override UnityEngine.Rect getEffectRange()
        {
            UnityEngine.Vector3 rPos = getCharacter().transform.position;
            return new UnityEngine.Rect(rPos.x, rPos.y, 0f, 0f);
        }
    }
}
