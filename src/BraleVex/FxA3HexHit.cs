/*
 * A one-shot hit fx inheriting all its behavior from FxA1BulletHit.
 */
namespace BraleVex
{
    public class FxA3HexHit : FxA1BulletHit
    {
    }
}
