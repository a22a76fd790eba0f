// Stand-in for spine-unity (Spine's Unity runtime, namespaces Spine.Unity and Spine.Unity.Modules):
// SkeletonDataAsset, SkeletonRenderer, SkeletonAnimation, SkeletonGraphic, SkeletonGraphicMultiObject,
// BoneFollower, the SpineAnimation attribute and SkeletonExtensions.SetColor. The components build their
// skeleton and animation state on Awake (or when first asked) from their SkeletonDataAsset, which holds no
// Spine data here (see Spine.SkeletonData: every animation lasts 0 s), and their Update steps the animation
// state by Time.deltaTime, so its callbacks fire as the frame loop runs. Nothing is posed or drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        [NonSerialized] private SkeletonData mSkeletonData;

        // There is no skeleton export to read: the data is built empty (see Spine.SkeletonData).
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (mSkeletonData == null)
            {
                mSkeletonData = new SkeletonData();
            }
            return mSkeletonData;
        }

        // A component with no asset set still gets a skeleton, from no data.
        internal static SkeletonData dataOf(SkeletonDataAsset pAsset)
        {
            return pAsset != null ? pAsset.GetSkeletonData(false) : new SkeletonData();
        }
    }

    // The mesh it would draw into comes with it (RouletteController, Courier, CourierEgg sort by that renderer).
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        [NonSerialized] public Skeleton skeleton;
        [NonSerialized] internal bool mValid;

        public SkeletonDataAsset SkeletonDataAsset
        {
            get { return skeletonDataAsset; }
        }

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void Initialize(bool overwrite)
        {
            if (mValid && !overwrite)
            {
                return;
            }
            skeleton = new Skeleton(SkeletonDataAsset.dataOf(skeletonDataAsset));
            if (!string.IsNullOrEmpty(initialSkinName))
            {
                skeleton.SetSkin(initialSkinName);
            }
            mValid = true;
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;
        [NonSerialized] public AnimationState state;

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        // The animation playing on track 0, if any.
        public string AnimationName
        {
            get
            {
                TrackEntry current = state == null ? null : state.getCurrent(0);
                return current == null ? null : current.Animation.Name;
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (mValid && !overwrite)
            {
                return;
            }
            base.Initialize(overwrite);
            state = new AnimationState(skeleton.data);
        }

        public virtual void Update()
        {
            if (mValid)
            {
                state.Update(Time.deltaTime * timeScale);
            }
        }
    }

    public class SkeletonGraphic : Graphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public bool freeze;
        [NonSerialized] private Skeleton mSkeleton;
        [NonSerialized] private AnimationState mState;

        public Skeleton Skeleton
        {
            get { return mSkeleton; }
        }

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return mState;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            Initialize(false);
        }

        public void Initialize(bool overwrite)
        {
            if (mSkeleton != null && !overwrite)
            {
                return;
            }
            mSkeleton = new Skeleton(SkeletonDataAsset.dataOf(skeletonDataAsset));
            if (!string.IsNullOrEmpty(initialSkinName))
            {
                mSkeleton.SetSkin(initialSkinName);
            }
            mState = new AnimationState(mSkeleton.data);
        }

        public void Update()
        {
            if (mState != null && !freeze)
            {
                mState.Update(Time.deltaTime);
            }
        }
    }

    public class BoneFollower : MonoBehaviour
    {
        // Follows a bone of its skeleton; a skeleton built from no Spine data has no bones, so it stays put.
        public virtual void LateUpdate()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute
    {
    }

    public static class SkeletonExtensions
    {
        // Nothing is drawn: the tint goes nowhere.
        public static void SetColor(this Skeleton skeleton, Color color)
        {
        }
    }
}

namespace Spine.Unity.Modules
{
    public class SkeletonGraphicMultiObject : MonoBehaviour
    {
        public float timeScale = 1f;
        [SerializeField] private SkeletonDataAsset mSkeletonDataAsset;
        [NonSerialized] private Skeleton mSkeleton;
        [NonSerialized] private AnimationState mState;

        public Skeleton Skeleton
        {
            get { return mSkeleton; }
        }

        public SkeletonDataAsset SkeletonDataAsset
        {
            get { return mSkeletonDataAsset; }
            set { mSkeletonDataAsset = value; }
        }

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return mState;
            }
        }

        public void Awake()
        {
            Initialize(false);
        }

        public void Initialize(bool overwrite)
        {
            if (mSkeleton != null && !overwrite)
            {
                return;
            }
            mSkeleton = new Skeleton(SkeletonDataAsset.dataOf(mSkeletonDataAsset));
            mState = new AnimationState(mSkeleton.data);
        }

        // Drops the skeleton and its state; Initialize builds them anew.
        public void Clear()
        {
            mSkeleton = null;
            mState = null;
        }

        public void Update()
        {
            if (mState != null)
            {
                mState.Update(Time.deltaTime * timeScale);
            }
        }
    }
}
