// Stand-in for Utilities.Common.RandomExtension (the maker's general Unity utility library):
// an in-place Fisher-Yates shuffle driven by a System.Random, called as rnd.Shuffle(list)
// or RandomExtension.Shuffle(rnd, list).
using System;
using System.Collections.Generic;

namespace Utilities.Common
{
    public static class RandomExtension
    {
        public static void Shuffle<T>(this Random pRandom, IList<T> pList)
        {
            for (int i = pList.Count - 1; i > 0; i--)
            {
                int tSwap = pRandom.Next(i + 1);
                T tItem = pList[i];
                pList[i] = pList[tSwap];
                pList[tSwap] = tItem;
            }
        }
    }
}
