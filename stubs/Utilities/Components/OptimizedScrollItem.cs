// Stand-in for Utilities.Components.OptimizedScrollItem (the maker's general Unity utility library): a row of
// an OptimizedVerticalScrollView, shown for one data index at a time; the view calls UpdateContent when it
// gives the row an index.
using UnityEngine;

namespace Utilities.Components
{
    public class OptimizedScrollItem : MonoBehaviour
    {
        // The data index shown (-1: none yet, so the next UpdateContent loads its content).
        protected internal int mIndex = -1;

        public int GetIndex()
        {
            return mIndex;
        }

        public virtual void UpdateContent(int pIndex)
        {
            mIndex = pIndex;
        }
    }
}
