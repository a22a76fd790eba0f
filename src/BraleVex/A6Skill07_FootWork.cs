/*
 * Passive skill that reports attribute 44 as its value for effect id 12 and 0 for every other id.
 */
namespace BraleVex
{
    public class A6Skill07_FootWork : BasePassiveSkillBehavior
    {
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

        /// <summary>
        /// The raw id 12 matches the one A6Skill01_EnGrade adds with attribute 44.
        /// </summary>
        public override float getEffectValue(int pId)
        {
            if (pId == 12)
            {
                return GetAttributeValue(44);
            }
            return 0f;
        }
    }
}
