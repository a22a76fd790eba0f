/*
 * Death effect that ignores the requested duration and always frees itself 2.2 seconds after
 * starting.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
	public class FxPigDie : InGameFx
	{
        public override void startFx(Vector3 pPosition, int pZOrder, float pDuration = 0.5F)
        {
            base.startFx(pPosition, pZOrder, 2.2f);
        }
    }
}
