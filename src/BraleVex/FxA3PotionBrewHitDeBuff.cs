/*
 * A FxA1BulletHit subclass that adds no members or overrides.
 */
namespace BraleVex
{
    public class FxA3PotionBrewHitDeBuff : FxA1BulletHit
    {
    }
}
