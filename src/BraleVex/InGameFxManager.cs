/*
 * Scene singleton that owns one object pool per effect prefab and hands out effect instances by
 * type. Start registers the instance, sets the canvas layer to render through viewCamera on the UI
 * sorting layer, and builds the pools. World prefabs in fxs are parented to this object, and
 * canvas prefabs in canvasFxs to canvasLayer. Every obtain path returns null outside battle, so
 * callers must handle a null effect.
 */
using System;
using System.Collections.Generic;
using ralderix;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex
{
	public class InGameFxManager : MonoBehaviour
	{

		public RectTransform canvasLayer;
		public Camera viewCamera;

		public List<InGameFx> fxs;
		public List<InGameFx> canvasFxs;

		private static InGameFxManager instance;
        private Dictionary<Type, Pool<object>> mPools;
        private Action<Pool<object>, object> mItemObtain;
        private Action<Pool<object>, object> mItemFree;

        /// <summary>
        /// Reads the main panel's battle flag on each call; every obtain method and FxUtils check
        /// it.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return BraleVex.UI.MainPanel.instance.InBattle;
            }
        }
        /// <summary>
        /// Null until Start has run.
        /// </summary>
        public static InGameFxManager getInstance()
		{
			return instance;
		}

		private void Start()
		{
			instance = this;

			Canvas lCanvas = canvasLayer.GetComponent<Canvas>();
			lCanvas.renderMode = RenderMode.ScreenSpaceCamera;
			lCanvas.worldCamera = viewCamera;
			lCanvas.sortingOrder = 4;
			lCanvas.sortingLayerName = "UI";
			
			// These listeners show pooled items when they are obtained and hide them when they are
			// freed.
			mItemObtain = (p, i) =>
            {
                Component lC = i as Component;
                if (lC)
                {
                    UIHelper.setVisible(lC.transform, true);
                }
            };            
			mItemFree = (p, i) =>
			{
                Component lC = i as Component;
                if (lC)
                {
                    UIHelper.setVisible(lC.transform, false);
                }
            };
            createPools();
		}

		public void createPools()
		{
			mPools = new Dictionary<Type, Pool<object>>();
			for (int i = 0; i < fxs.Count; i++)
			{
                this.addPool(fxs[i], transform);
			}

			for (int i = 0; i < canvasFxs.Count; i++)
			{
                this.addPool(canvasFxs[i], canvasLayer);
            }
		}

        /// <summary>
        /// The pool key is the prefab's runtime type, so two prefabs of the same type make
        /// Dictionary.Add throw an ArgumentException. Each new instance gets its pool reference so
        /// that it can free itself.
        /// </summary>
        private void addPool<T>(T prefab, Transform pParent) where T:InGameFx
        {
            Pool<object> lPool = Pool<object>.create((p) => {
                T lItem = UIHelper.instantiate(prefab, pParent);
                lItem.pool = p;
                return lItem;
            });
            lPool.setOnObtainListener(mItemObtain);
            lPool.setOnFreeListener(mItemFree);
            mPools.Add(prefab.GetType(), lPool);
        }


		/// <summary>
		/// Looks up by the exact type T, so asking for a base type such as FxIngameText does not
		/// return an item from a subclass's pool.
		/// </summary>
		public T obtainFx<T>() where T : InGameFx
		{
            if (!IsActive)
            {
                return default(T);
            }
			return obtainFx<T>(typeof(T));
		}

		/// <summary>
		/// Uses the argument's runtime type as the key and casts the result to T.
		/// </summary>
		public T obtainFx<T>(T pT) where T : InGameFx
		{
            if (!IsActive)
            {
                return default(T);
            }            
            return obtainFx<T>(pT.GetType());
		}

        /// <summary>
        /// Compares each key by exact type equality and returns null when no pool matches.
        /// </summary>
        protected T obtainFx<T>(Type pType) where T : InGameFx
        {
            if (!IsActive)
            {
                return default(T);
            }
            foreach (KeyValuePair<Type, Pool<object>> lKVP in mPools)
            {
                if (lKVP.Key == pType)
                {
                    T lInstant = lKVP.Value.obtain() as T;
                    UIHelper.setVisible(lInstant, true);
                    return lInstant;
                }
            }
            return null;
        }

		public void freeAll()
		{
            foreach (KeyValuePair<Type, Pool<object>> lKVP in mPools)
            {
                lKVP.Value.freeAll();
            }
		}

		/// <summary>
		/// Frees only the pool of exactly type T; pools of subclasses keep their items.
		/// </summary>
		public void freeAll<T>() where T : InGameFx
		{
            Type lType = typeof(T);
            foreach (KeyValuePair<Type, Pool<object>> lKVP in mPools)
            {
                if (lKVP.Key == lType)
                {
                    lKVP.Value.freeAll();
                    return;
                }
            }
		}
	}
}
