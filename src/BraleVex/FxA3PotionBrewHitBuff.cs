/*
 * Identical in behavior to FxA1BulletHit; no members are added here.
 */
namespace BraleVex
{
    public class FxA3PotionBrewHitBuff : FxA1BulletHit
    {
    }
}
