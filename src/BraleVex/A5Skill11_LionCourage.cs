/*
 * Passive skill that, when a hit leaves the owner out of HP, may heal it by a fixed amount.
 */
namespace BraleVex
{
    public class A5Skill11_LionCourage : BasePassiveSkillBehavior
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

        public override void onGetHit(AttackInfo pInfo, bool pBlocked)
        {
            // All three conditions must hold. The roll is attribute 84 out of 100, so a value of
            // 25 succeeds about one time in four. On success, healPercentage receives a fixed 10.
            if (isEnable() && getCharacter().getHealthController().isOutOfHp()
                && ralderix.MathUtils.randomChance(GetAttributeValue(84), 100f))
            {
                getCharacter().getHealthController().healPercentage(ralderix.BigNumberAlpha.Create(10));
            }
        }
    }
}
