/*
 * Lets any float be turned into a BigNumberAlpha through its constructor.
 */
using UnityEngine;

namespace ralderix
{
    public static class BigNumberAlphaExtension
    {
        public static BigNumberAlpha ToBigNumber(this float pNumber)
        {
            return new BigNumberAlpha(pNumber);
        }
    }
}
