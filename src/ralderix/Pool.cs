using System;
using System.Collections.Generic;

namespace ralderix
{
    /// <summary>Marks a class whose objects live in a Pool.</summary>
    public interface IPoolItem
    {
    }

    /// <summary>
    /// Reuses objects: obtain() hands out a freed one, or a new one from the creator; free() takes it back.
    /// The obtain and free listeners run on each object handed out and taken back.
    /// </summary>
    public class Pool<T>
    {
        private readonly Func<Pool<T>, T> mCreator;
        private readonly List<T> mAlives = new List<T>();
        private readonly List<T> mCache = new List<T>();
        private Action<Pool<T>, T> mObtainListener;
        private Action<Pool<T>, T> mFreeListener;

        private Pool(Func<Pool<T>, T> pCreator)
        {
            mCreator = pCreator;
        }

        public static Pool<T> create(Func<Pool<T>, T> pCreator)
        {
            return new Pool<T>(pCreator);
        }

        public T obtain()
        {
            T item;
            if (mCache.Count > 0)
            {
                item = mCache[mCache.Count - 1];
                mCache.RemoveAt(mCache.Count - 1);
            }
            else
            {
                item = mCreator(this);
            }
            mAlives.Add(item);
            if (mObtainListener != null)
            {
                mObtainListener(this, item);
            }
            return item;
        }

        public void free(T pItem)
        {
            if (!mAlives.Remove(pItem))
            {
                return;
            }
            mCache.Add(pItem);
            if (mFreeListener != null)
            {
                mFreeListener(this, pItem);
            }
        }

        public void freeAll()
        {
            foreach (T item in mAlives.ToArray())
            {
                free(item);
            }
        }

        /// <summary>The objects handed out and not yet freed (the pool's own list).</summary>
        public List<T> getAlives()
        {
            return mAlives;
        }

        public int getCacheTotal()
        {
            return mCache.Count;
        }

        public Pool<T> setOnObtainListener(Action<Pool<T>, T> pListener)
        {
            mObtainListener = pListener;
            return this;
        }

        public Pool<T> setOnFreeListener(Action<Pool<T>, T> pListener)
        {
            mFreeListener = pListener;
            return this;
        }
    }
}
