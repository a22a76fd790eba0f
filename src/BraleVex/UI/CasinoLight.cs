/*
 * Animates a chase of casino marquee lights by stepping sprites across a set of images. On first
 * enable it gathers every Image under the light-group transforms into one list. Each enable then
 * starts a coroutine that shifts which sprite every image shows, every 0.2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class CasinoLight : MonoBehaviour
    {
        [SerializeField] private Transform[] mLightGroups;
        [SerializeField] private Sprite[] mSptLights;

        private List<Image> mImgLights;

        private void OnEnable()
        {
            // The image list is built only once, so images added under the groups after the first
            // enable never join the show.
            if (mImgLights == null)
            {
                mImgLights = new List<Image>();
                for (int indx = 0; indx < mLightGroups.Length; indx++)
                {
                    Image[] tImgs = mLightGroups[indx].GetComponentsInChildren<Image>();
                    if (tImgs != null)
                    {
                        mImgLights.AddRange(tImgs);
                    }
                }
            }

            StartCoroutine(IELightShow());
        }

        private IEnumerator IELightShow()
        {
            var wait = new WaitForSeconds(0.2f);
            int circle = 0;
            while (true)
            {
                // Image i shows sprite (i + circle) % count, so neighbouring images are one frame
                // apart. With 3 sprites, image 0 shows 0,1,2,0… and image 1 shows 1,2,0,1…, which
                // makes the pattern appear to travel.
                for (int indx = 0; indx < mImgLights.Count; indx++)
                {
                    mImgLights[indx].sprite = mSptLights[(indx + circle) % mSptLights.Length];
                }
                circle++;
                // Wrapping circle at the sprite count keeps it small instead of letting it grow
                // forever.
                if (circle == mSptLights.Length)
                    circle = 0;
                yield return wait;
            }
        }
    }
}
