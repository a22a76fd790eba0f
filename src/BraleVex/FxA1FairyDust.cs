/*
 * A hit fx that plays FxA1BulletHit's one-shot animation, adding nothing.
 */
namespace BraleVex
{
    public class FxA1FairyDust : FxA1BulletHit
    {
    }
}
