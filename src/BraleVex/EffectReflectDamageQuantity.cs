using ralderix;

namespace BraleVex
{
    /// <summary>
    /// Damage sent back to each attacker while the effect lasts: the quantities added (addEffect).
    /// </summary>
    public class EffectReflectDamageQuantity : DurationEffect
    {
        private BigNumberAlpha mDamage = BigNumberAlpha.Zero;

        /// <summary>
        /// Each addition stacks onto the total for as long as the effect lasts. getReflectDamage
        /// returns a new BigNumberAlpha built from that total.
        /// </summary>
        public void addEffect(BigNumberAlpha pQuantity)
        {
            mDamage = mDamage + pQuantity;
        }

        public BigNumberAlpha getReflectDamage()
        {
            return new BigNumberAlpha(mDamage);
        }
    }
}
