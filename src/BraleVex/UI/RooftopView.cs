/*
 * Building view whose Show and Hide only switch off the transited objects and lock image,
 * bypassing the base logic, and whose Refresh does nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class RooftopView : BuildingView
    {
        public override void Hide()
        {
            for (int i = 0; i < mTransitedObjs.Length; ++i)
            {
                mTransitedObjs[i].SetActive(false);
            }
            mImgLock.SetActive(false);
        }

        /// <summary>
        /// The base isActive is never set here, so it stays false.
        /// </summary>
        public override void Show()
        {
            for (int i = 0; i < mTransitedObjs.Length; ++i)
            {
                mTransitedObjs[i].SetActive(false);
            }
            mImgLock.SetActive(false);
        }

        protected override void Refresh()
        {
        }
    }
}
