/*
 * Another hit fx that adds nothing to FxA1BulletHit's one-shot animation.
 */
namespace BraleVex
{
    public class FxA1LivingArmor : FxA1BulletHit
    {
    }
}
