// Stand-in for UnityEngine (Unity engine): Coroutine and the yield instructions a coroutine can wait on
// (WaitForSeconds, WaitUntil, WaitForEndOfFrame). Player steps them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour mOwner;
        internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal object mWait;
        internal int mResumeFrame;
        internal bool mDone;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds
    {
        internal float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    // Unity runs an IEnumerator yielded by a coroutine as a nested routine: MoveNext tells whether to keep waiting.
    public sealed class WaitUntil : IEnumerator
    {
        private readonly Func<bool> mPredicate;

        public WaitUntil(Func<bool> predicate)
        {
            mPredicate = predicate;
        }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !mPredicate();
        }

        public void Reset()
        {
        }
    }
}
