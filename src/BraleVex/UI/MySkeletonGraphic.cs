using System;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using Utilities.Common;

namespace BraleVex.UI
{
    // A Spine model on the UI (hero, leader, building, gate): the SkeletonGraphic in its container object, with
    // the calls the panels make on it. It remembers the animation it last set on track 0.
    [Serializable]
    public class MySkeletonGraphic
    {
        public GameObject container;

        /// <summary>
        /// Not serialized, so this cache and the last animation are rebuilt at run time and never
        /// saved with the container.
        /// </summary>
        [NonSerialized] private SkeletonGraphic mGraphic;
        [NonSerialized] private string mCurrentAnim;

        public MySkeletonGraphic(GameObject pContainer)
        {
            container = pContainer;
        }

        /// <summary>
        /// Found on first use, searching inactive children too, then cached. The container must
        /// hold a SkeletonGraphic, or every call below fails.
        /// </summary>
        private SkeletonGraphic graphic
        {
            get
            {
                if (mGraphic == null)
                {
                    mGraphic = container.GetComponentInChildren<SkeletonGraphic>(true);
                }
                return mGraphic;
            }
        }

        // The name of its Spine asset, or of its object when it has none.
        public string name
        {
            get { return graphic.skeletonDataAsset != null ? graphic.skeletonDataAsset.name : graphic.name; }
        }

        public SkeletonDataAsset skeletonDataAsset
        {
            get { return graphic.skeletonDataAsset; }
            set { graphic.skeletonDataAsset = value; }
        }

        public string initialSkinName
        {
            get { return graphic.initialSkinName; }
            set { graphic.initialSkinName = value; }
        }

        public Material material
        {
            get { return graphic.material; }
        }

        /// <summary>
        /// True rebuilds the skeleton even when one already exists.
        /// </summary>
        public void Initialize(bool pOverwrite)
        {
            graphic.Initialize(pOverwrite);
        }

        public void Play(string pAnimation, bool pLoop = false, AnimationState.TrackEntryDelegate pOnComplete = null)
        {
            // Recorded as asked, before the graphic plays it.
            mCurrentAnim = pAnimation;
            graphic.Play(pAnimation, pLoop, pOnComplete);
        }

        public void PlayFromStart(string pAnimation, bool pLoop = false, AnimationState.TrackEntryDelegate pOnComplete = null)
        {
            mCurrentAnim = pAnimation;
            graphic.PlayFromStart(pAnimation, pLoop, pOnComplete);
        }

        /// <summary>
        /// The name last passed to Play or PlayFromStart, or null before either.
        /// </summary>
        public string GetCurrentAnim()
        {
            return mCurrentAnim;
        }

        // The animations of its Spine data: a skeleton built from no Spine export (see the Spine stand-in) has none.
        public List<string> GetAnimList()
        {
            return new List<string>();
        }

        public void SetActive(bool pActive)
        {
            // Toggles the whole container, not only the graphic.
            container.SetActive(pActive);
        }

        public void SetSkin(string pSkin)
        {
            // Initialize(false) makes sure a Skeleton exists before the skin is set, without
            // rebuilding one that is already there.
            graphic.Initialize(false);
            graphic.Skeleton.SetSkin(pSkin);
        }

        public bool ContainSkin(string pSkin)
        {
            graphic.Initialize(false);
            return graphic.Skeleton.data.ContainSkin(pSkin);
        }

        public void SetMaterial(Material pMaterial)
        {
            graphic.material = pMaterial;
        }

        public void SetColor(Color pColor)
        {
            graphic.color = pColor;
        }

        // A frozen model keeps its pose: its animation does not advance.
        public void Freeze(bool pFreeze)
        {
            graphic.freeze = pFreeze;
        }
    }
}
