/*
 * Active self-heal. It is offered only while the owner's HP percentage is below attribute 30. On
 * cast it heals by that amount and triggers A6Skill04_ProteinRich when that skill is enabled.
 */
namespace BraleVex
{
    public class A6Skill02_SnackTime : BaseSkillBehavior
    {
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            GameCharacterController rChar = getCharacter();
            float rHealPercentage = GetAttributeValue(30);
            // A heal amount of 0 or less does nothing, and ProteinRich is not triggered either.
            if (rHealPercentage > 0)
            {
                rChar.getHealthController().healPercentage(ralderix.BigNumberAlpha.Create(rHealPercentage));
                A6Skill04_ProteinRich rSkill = rChar.getSkillController().getSkill<A6Skill04_ProteinRich>();
                if (rSkill != null && rSkill.isEnable())
                {
                    rSkill.dealEffect();
                }
            }
        }

        protected override bool hasTarget()
        {
            float rHealPercentage = GetAttributeValue(30);
            // The heal amount doubles as the threshold. With attribute 30 at 40, the skill is
            // ready at 39 but not at 40.
            return getCharacter().getHealthController().getHpPercentage() < rHealPercentage;
        }

        public override UnityEngine.Rect getEffectRange()
        {
            UnityEngine.Vector3 rPos = getCharacter().transform.position;
            return new UnityEngine.Rect(rPos.x, rPos.y, 0f, 0f);
        }

        protected override string getSkillAnimation()
        {
            return "skill2";
        }
    }
}
