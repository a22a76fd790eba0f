/*
 * Accumulates a quantity through addEffect. Every whole second of onUpdate, it heals the target or
 * takes hp from it, depending on the sign of the effect's power. With no quantity added, the
 * amount is calcPercentage of max hp with the absolute power. Lost hp is credited to the addEffect
 * source, or else to the casting skill's character.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
    /// <summary>
    /// Hp over time, once a second: the quantities added (addEffect), healed when the power is above 0 and lost
    /// otherwise; with no quantity, power % of the target's max hp.
    /// </summary>
    public class EffectHpQuantity : DurationEffect
    {
        private const float TICK_SECONDS = 1f;

        private GameCharacterController mFrom;
        private BigNumberAlpha mQuantity;
        private float mSecondsToTick;

        public void addEffect(GameCharacterController pFrom, BigNumberAlpha pQuantity)
        {
            mFrom = pFrom;
            // Repeated calls add up, so 30 then 20 gives 50 a tick; the latest pFrom replaces
            // earlier ones.
            mQuantity = mQuantity == null ? new BigNumberAlpha(pQuantity) : mQuantity + pQuantity;
        }

        protected override void onUpdate(float pSeconds)
        {
            mSecondsToTick += pSeconds;
            // At most one tick per update: a 2.5 s step ticks once and carries 1.5 s to the next
            // update.
            if (mSecondsToTick >= TICK_SECONDS)
            {
                mSecondsToTick -= TICK_SECONDS;
                tick();
            }
        }

        private void tick()
        {
            float lPower = getEffectValue();
            BigNumberAlpha lHp = mQuantity != null ? mQuantity : LogicGeneral.calcPercentage(mTarget.getHealthController().getMaxHp(), Mathf.Abs(lPower));
            if (lHp <= BigNumberAlpha.Zero)
            {
                return;
            }
            if (lPower > 0)
            {
                mTarget.getHealthController().healQuantity(lHp);
            }
            else
            {
                GameCharacterController lGiver = mFrom;
                if (lGiver == null && mSource is SkillBehavior lSkill)
                {
                    lGiver = lSkill.getCharacter();
                }
                mTarget.lostHp(lGiver, lHp);
            }
        }
    }
}
