/*
 * Plays FxA1BulletHit's one-shot animation; this subclass adds no members.
 */
namespace BraleVex
{
    public class FxA3CharmHit : FxA1BulletHit
    {
    }
}
