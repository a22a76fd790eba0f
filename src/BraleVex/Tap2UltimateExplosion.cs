/*
 * A pooled explosion. It plays all its particle systems with their sorting order raised by 10000,
 * then hides and frees itself after a countdown in game time.
 */
using UnityEngine;
using ralderix;

namespace BraleVex
{
    public class Tap2UltimateExplosion : MonoBehaviour
    {
        public ParticleSystem[] psArray;
        public Pool<Tap2UltimateExplosion> pool;
        public float duration;
        private int[] mOriginalZOrder;
        public void playFx(float pDuration)
        {
            // The original sorting orders are cached on the first play, so later plays reuse the
            // base values and do not add 10000 again.
            if (mOriginalZOrder == null)
            {
                mOriginalZOrder = new int[psArray.Length];
                for (int i = 0; i < mOriginalZOrder.Length; i++)
                {
                    mOriginalZOrder[i] = psArray[i].GetComponent<Renderer>().sortingOrder;
                }
            }
            for (int i = 0; i < psArray.Length; i++)
            {
                psArray[i].Play();
                psArray[i].GetComponent<Renderer>().sortingOrder = mOriginalZOrder[i] + 10000;
            }
            duration = pDuration;
        }

        private void Update()
        {
            // Without a pool, the countdown never runs.
            if (pool != null)
                if (duration > 0)
                {
                    float seconds = GameProperties.getInstance().getGameTimeDelta();
                    duration -= seconds;
                    if (duration <= 0)
                    {
                        UIHelper.setVisible(transform, false);
                        pool.free(this);
                    }
                }
        }
    }
}
