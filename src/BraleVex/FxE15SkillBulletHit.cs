/*
 * Landing effect for the E15 skill bullet; it ignores the requested duration and always releases
 * itself after 2.2 seconds.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
    public class FxE15SkillBulletHit : InGameFx
    {
        public override void startFx(Vector3 pPosition, int pZOrder, float pDuration = 0.5F)
        {
            base.startFx(pPosition, pZOrder, 2.2f);
        }
    }
}
