/*
 * Places a one-shot effect at a given position; init runs only once per instance.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
namespace BraleVex
{
    public class OneTimeFxController : MonoBehaviour
    {
        private bool mInit;
        public void init()
        {
            if (mInit)
            {
                return;
            }
            mInit = true;
            var particleSys = GetComponent<ParticleSystem>();
            var spine = GetComponent<SkeletonAnimation>();
        }
        public void show(Vector3 pPosition, int pZOder)
        {
            transform.position = pPosition;
        }
    }
}
