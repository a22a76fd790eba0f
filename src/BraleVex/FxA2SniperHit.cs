/*
 * A hit fx with FxA1BulletHit's behavior and nothing of its own.
 */
namespace BraleVex
{
    public class FxA2SniperHit : FxA1BulletHit
    {
    }
}
