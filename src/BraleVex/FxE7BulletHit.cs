using ralderix;
using UnityEngine;

namespace BraleVex
{
    /// <summary>
    /// Effect E7 hit
    /// </summary>
    public class FxE7BulletHit : FxA1BulletHit
    {
    }

}
