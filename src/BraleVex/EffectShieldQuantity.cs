using ralderix;

namespace BraleVex
{
    /// <summary>
    /// A shield of the quantities added (addEffect) that absorbs damage until it is used up.
    /// </summary>
    public class EffectShieldQuantity : DurationEffect
    {
        private BigNumberAlpha mShield = BigNumberAlpha.Zero;

        public void addEffect(BigNumberAlpha pQuantity)
        {
            mShield = mShield + pQuantity;
        }

        /// <returns>The damage left after the shield.</returns>
        public BigNumberAlpha absorbDamage(BigNumberAlpha pDamage)
        {
            BigNumberAlpha lLeft = BigNumberAlpha.Zero;
            // Damage equal to the shield empties it and leaves nothing over.
            if (mShield >= pDamage)
            {
                mShield = mShield - pDamage;
            }
            else
            {
                lLeft = pDamage - mShield;
                mShield = BigNumberAlpha.Zero;
            }
            // The effect stops once the shield reaches zero. For example, shield 50 against damage
            // 80 returns 30, and the effect stops.
            if (mShield <= BigNumberAlpha.Zero)
            {
                stopEffect();
            }
            return lLeft;
        }
    }
}
