// Stand-in for Utilities.Common.CoroutineUtil (the maker's general Unity utility library):
// a wait in real (unscaled) seconds, yielded from a coroutine.
using System.Collections;
using UnityEngine;

namespace Utilities.Common
{
    public static class CoroutineUtil
    {
        public static IEnumerator WaitForRealSeconds(float pSeconds)
        {
            float tEnd = Time.unscaledTime + pSeconds;
            while (Time.unscaledTime < tEnd)
            {
                yield return null;
            }
        }
    }
}
