// Stand-in for the Spine runtime (spine-csharp, namespace Spine): SkeletonData, Skeleton, Animation, Skin, Bone.
// No Spine export (skeleton JSON/atlas) ships with the project, so a skeleton is built from no data: any
// animation or skin name asked for exists, an animation has no keys, so it lasts DEFAULT_DURATION (0 s: it
// completes on the next update) and has no timed events, and the skeleton has no bones. A zero length is what
// the game's own code falls back on for an attack without animation (AttackController deals the damage at
// once instead of waiting for the animation's "attack" event, which only real Spine data could carry).
// Nothing is posed or drawn, so a skin or tint set on a skeleton goes nowhere.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        // Length of every animation when there is no Spine data to read it from.
        internal const float DEFAULT_DURATION = 0f;

        private readonly Dictionary<string, Animation> mAnimations = new Dictionary<string, Animation>();

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null)
            {
                throw new ArgumentNullException("animationName");
            }
            Animation animation;
            if (!mAnimations.TryGetValue(animationName, out animation))
            {
                animation = new Animation(animationName, DEFAULT_DURATION);
                mAnimations.Add(animationName, animation);
            }
            return animation;
        }

        public Skin FindSkin(string skinName)
        {
            if (skinName == null)
            {
                throw new ArgumentNullException("skinName");
            }
            return new Skin();
        }
    }

    public class Animation
    {
        public float duration;
        private readonly string mName;

        internal Animation(string pName, float pDuration)
        {
            mName = pName;
            duration = pDuration;
        }

        public string Name
        {
            get { return mName; }
        }
    }

    public class Skin
    {
    }

    public class Bone
    {
        public float WorldX { get; }
        public float WorldY { get; }
    }

    public class Skeleton
    {
        public SkeletonData data;

        internal Skeleton(SkeletonData pData)
        {
            data = pData;
        }

        public void SetSkin(string skinName)
        {
            data.FindSkin(skinName);
        }

        public Bone FindBone(string boneName)
        {
            if (boneName == null)
            {
                throw new ArgumentNullException("boneName");
            }
            // Built from no data: the skeleton has no bones.
            return null;
        }
    }
}
