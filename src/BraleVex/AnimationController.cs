/*
 * Drives a Spine skeleton for one game character: it picks animations by config id or by name,
 * keeps a two-part time scale, and forwards Spine events to listeners. init must receive the
 * SkeletonAnimation first, because it finds the trigger bone, creates the handler list and
 * subscribes to the Event and Complete callbacks. setCharacterStateController then hooks
 * onCharacterStateChange, which maps each character state number to a playAnimation call through
 * the AnimCfg. Elsewhere, onManagedUpdate applies the global game speed to the component, blink
 * tints the skeleton with a short LeanTween tween, and the trigger and fx bone positions are
 * converted to world space.
 */
using System;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace BraleVex
{
    public class AnimationController : MonoBehaviour
    {

        private SkeletonAnimation mAnimation;
        /// <summary>
        /// Runtime speed multiplier set from outside; the applied AnimationState.TimeScale is
        /// always mSetUpTimeScale times this value.
        /// </summary>
        private float mSideTimeScale = 1f;
        /// <summary>
        /// Per-playback speed passed to playAnimation; it is kept apart from mSideTimeScale so that
        /// one can change without losing the other.
        /// </summary>
        private float mSetUpTimeScale = 1f;
        private Bone mTriggerBone;
        /// <summary>
        /// Shared event handlers, called only while no per-playback listener is set; the list stays
        /// null until init runs, so handlers added earlier are ignored.
        /// </summary>
        private List<Action<string, string>> mEventHandleList;
        private Action<string, string> mCurrentAnimationEventListener;
        private AnimCfg mAnimConfig;
        /// <summary>
        /// Start offset used by states 1, 7 and 8; states 1 and 7 reset it to 0 after use, so it
        /// applies to one playback.
        /// </summary>
        private float mAnimationStartSeconds;
        private bool mBlinked;
        private GameCharacterController mCharacter;

        private bool iSBlockedUIView
        {
            get
            {
                return false;
            }
        }

        public AnimationController setCharacterStateController(GameCharacterController pCharacter)
        {
            this.mCharacter = pCharacter;
            this.mCharacter.getCharacterState().addStateChangeHandler(onCharacterStateChange);
            return this;
        }

        public float getAnimationSecondDuration(int pAnimationId)
        {
            // The config turns the id into an animation name, and the string overload then looks
            // up its length.
            return this.getAnimationSecondDuration(this.getAnimConfig().get(pAnimationId));
        }

        public float getAnimationSecondDuration(string pAnimationName)
        {
            // Reads the length from the skeleton data, not from the playing track, so it works for
            // animations that are not playing; it returns 0 when there is no component, the name
            // is null or the animation is unknown.
            if (this.mAnimation && pAnimationName != null)
            {
                Spine.Animation animation = this.getAnimation(pAnimationName);
                if (animation != null)
                {
                    return animation.duration;
                }
            }
            return 0;
        }

        public AnimationController setAnimCfg(AnimCfg pCfg)
        {
            this.mAnimConfig = pCfg;
            return this;
        }

        public AnimCfg getAnimConfig()
        {
            // With no config set, ids resolve through AnimCfg.BASE_CONFIG.
            return this.mAnimConfig == null ? AnimCfg.BASE_CONFIG : this.mAnimConfig;
        }

        public void setAnimationStartTime(float pSeconds)
        {
            this.mAnimationStartSeconds = pSeconds;
        }

        /***
         * Xài để chỉnh timescale của animation,
         * VD: pValue = 0.5 thì nhân vật sẽ chạy chậm đi 1 nửa,
         *     pValue = 2 thì nhân vật sẽ chạy nhanh lên gấp đôi
         */

        public AnimationController setSideTimeScale(float pValue)
        {
            // Example: with playAnimation scale 1 and side value 0.5, the state runs at 0.5.
            // Without a component, the value is only stored and is applied at the next
            // playAnimation.
            if (this.mSideTimeScale != pValue)
            {
                this.mSideTimeScale = pValue;
                if (this.mAnimation)
                {
                    this.mAnimation.AnimationState.TimeScale = this.mSetUpTimeScale * this.mSideTimeScale;
                }
            }
            return this;
        }

        public string getCurrentAnimationName()
        {
            if (this.mAnimation)
            {
                return this.mAnimation.AnimationName;
            }
            return null;
        }

        public void enable(bool pValue)
        {
            this.mAnimation.enabled = pValue;
        }

        private Spine.Animation getAnimation(string pAnimationName)
        {
            return this.mAnimation.SkeletonDataAsset.GetSkeletonData(true).FindAnimation(pAnimationName);
        }

        public SkeletonAnimation getAnimation()
        {
            return this.mAnimation;
        }

        void OnDestroy()
        {
            LeanTween.cancel(gameObject);
        }

        void onCharacterStateChange(int pState)
        {
            switch (pState)
            {
                // Looping states pass -1 as the next id, because playAnimation queues a follow-up
                // only for non-looping animations; state 8 plays id 10 once and then queues id 4
                // as a loop.
                case 0:
                    this.playAnimation(4, true, 1, -1);
                    break;
                case 1:
                    this.playAnimation(5, true, 1, -1, this.mAnimationStartSeconds);
                    this.mAnimationStartSeconds = 0;
                    break;
                case 3:
                    this.playAnimation(2, false, 1, -1);
                    break;
                case 2:
                    this.playAnimation(4, true, 1, -1);
                    break;
                case 7:
                    this.playAnimation(9, true, 1, -1, this.mAnimationStartSeconds);
                    this.mAnimationStartSeconds = 0;
                    break;
                case 8:
                    this.playAnimation(10, false, 1, 4, this.mAnimationStartSeconds);
                    break;
            }

        }

        public void playAnimation(int pAnimationId, bool pLoop, float pTimeScale, int pNextAnimationId, float pStartTimeInSeconds = 0, Action<string, string> pListener = null, int pTrack = 0)
        {
            this.playAnimation(this.getAnimConfig().get(pAnimationId),
                                     pLoop, pTimeScale,
                                     this.getAnimConfig().get(pNextAnimationId), pStartTimeInSeconds, pListener, pTrack);
        }

        public void playAnimation(string pAnimationName,
                                           bool pLoop, float pTimeScale, string pNextAnimationName, float pStartTimeInSeconds = 0, Action<string, string> pListener = null, int pTrack = 0)
        {

            // Replacing the listener, even with null, means events from this playback go either to
            // it alone or to the whole handler list.
            this.mCurrentAnimationEventListener = pListener;
            this.mSetUpTimeScale = pTimeScale;
            if (this.mAnimation)
            {
                this.mAnimation.AnimationState.TimeScale = this.mSetUpTimeScale * this.mSideTimeScale;
                string name = pAnimationName;
                // An unknown or null name leaves the current track untouched, but the time scale
                // above has already been applied.
                if (name != null && this.getAnimation(name) != null)
                {
                    TrackEntry trackEntry = this.mAnimation.AnimationState.SetAnimation(pTrack, name, pLoop);
                    // Setting TrackTime starts the animation part-way through, at
                    // pStartTimeInSeconds.
                    trackEntry.TrackTime = pStartTimeInSeconds;
                }

                // The follow-up is queued through addAnimation, which uses track 0 whatever pTrack
                // was.
                if (!pLoop && pNextAnimationName != null && this.getAnimation(pNextAnimationName) != null)
                {
                    this.addAnimation(pNextAnimationName, true);
                }
            }
        }

        public void addAnimation(string pAnimationName, bool pLoop)
        {
            if (this.mAnimation && pAnimationName != null)
            {
                // A delay of 0 queues the entry to start when the current track 0 entry finishes.
                this.mAnimation.AnimationState.AddAnimation(0, pAnimationName, pLoop, 0);
            }
        }

        public void clearAnimationState()
        {
            if (this.mAnimation)
            {
                this.mAnimation.AnimationState.ClearTracks();
            }
        }

        public float onGetHit()
        {
            // The duration is also the return value: it is 0 when animation id 3 is missing, and
            // then nothing is played.
            float timeScale = this.getAnimationSecondDuration(3);
            if (timeScale > 0)
            {
                this.playAnimation(3, false, 1, -1);
            }
            return timeScale;
        }

        public void blink()
        {
            // mBlinked blocks a second tint while one is running, so the colour cannot be left red
            // by overlapping tweens.
            if (this.mAnimation && this.gameObject.activeSelf)
            {
                if (this.mBlinked)
                {
                    return;
                }
                if (this.iSBlockedUIView)
                {
                    return;
                }
                // The tween runs for 0.15 seconds and is tied to this gameObject, so the
                // LeanTween.cancel in OnDestroy stops it.
                LeanTween.value(gameObject, 0, 1, 3 * 0.05f).setOnStart(() =>
                {
                    this.mBlinked = true;
                    this.mAnimation.Skeleton.SetColor(Color.red);
                }).setOnComplete(() =>
                {
                    this.mBlinked = false;
                    this.mAnimation.Skeleton.SetColor(Color.white);
                });
            }

        }

        public void resetGame()
        {
            // The scales are reset here, but AnimationState.TimeScale keeps its old value until
            // the next playAnimation or a changed setSideTimeScale.
            this.mSideTimeScale = 1f;
            this.mSetUpTimeScale = 1f;
            this.mCurrentAnimationEventListener = null;
            if (this.mAnimation)
            {
                this.mAnimation.Skeleton.SetColor(Color.white);
            }
        }

        public void addAnimationEvent(Action<string, string> pAnimationEventHandle)
        {
            if (this.mEventHandleList != null)
            {
                this.mEventHandleList.Add(pAnimationEventHandle);
            }
        }

        public void removeAnimationEvent(Action<string, string> pAnimationEventHandle)
        {
            if (this.mEventHandleList != null)
            {
                this.mEventHandleList.Remove(pAnimationEventHandle);
            }
        }

        public Vector3 getAttackTriggerPoint(GameCharacterController pOwer)
        {
            Vector3 atrigerPoint;
            if (this.mTriggerBone != null)
            {
                // Bone WorldX and WorldY are in skeleton space, so the component transform
                // converts them to scene coordinates.
                atrigerPoint = this.mAnimation.transform.TransformPoint(new Vector3(this.mTriggerBone.WorldX, this.mTriggerBone.WorldY));
            }
            else
            {
                // With no trigger bone, the centre of the owner's collision rect is used.
                atrigerPoint = pOwer.getCollisionRect().center;
            }
            return atrigerPoint;
        }

        public Vector3 getSkillFxPosition()
        {
            if (this.mAnimation)
            {
                Bone fxBone = this.mAnimation.Skeleton.FindBone("fxpoint");
                if (fxBone != null)
                {
                    return this.mAnimation.transform.TransformPoint(new Vector3(fxBone.WorldX, fxBone.WorldY));
                }
            }
            // Vector3.zero is returned when there is no component or no "fxpoint" bone.
            return Vector3.zero;
        }

        public AnimationController init(SkeletonAnimation pAnimation)
        {
            this.mSideTimeScale = 1f;
            this.mSetUpTimeScale = 1f;
            this.mAnimation = pAnimation;
            if (this.mAnimation)
            {
                // Config id 7 gives the name of the attack trigger bone.
                string name = this.getAnimConfig().get(7);
                this.mTriggerBone = name != null ? this.mAnimation.Skeleton.FindBone(name) : null;
                if (this.mEventHandleList == null)
                {
                    this.mEventHandleList = new List<Action<string, string>>();
                }
                // The list is cleared on every init, so handlers from an earlier setup are
                // dropped.
                this.mEventHandleList.Clear();

                // Removing before adding keeps one subscription each when init is called again on
                // the same skeleton.
                this.mAnimation.AnimationState.Event -= onEventHandle;
                this.mAnimation.AnimationState.Event += onEventHandle;

                this.mAnimation.AnimationState.Complete -= onEventComplete;
                this.mAnimation.AnimationState.Complete += onEventComplete;
            }
            return this;
        }

        private void onEventComplete(Spine.TrackEntry trackEntry)
        {
            // Track 1 is cleared whenever one of its entries completes, so animations on it end
            // after one pass.
            if (trackEntry.trackIndex == 1)
            {
                this.mAnimation.AnimationState.ClearTrack(1);
            }
        }

        private void onEventHandle(TrackEntry trackEntry, Spine.Event e)
        {
            if (e.Data.name == "runReady")
            {
                // The "runReady" event resets the character's finishing delay before any listener
                // is notified.
                this.mCharacter.setSecondsDelayToFinishAnimation(0f);
            }
            if (this.mCurrentAnimationEventListener != null)
            {
                this.mCurrentAnimationEventListener.Invoke(this.mAnimation.AnimationName, e.Data.name);
            }
            else
            {

                if (this.mEventHandleList != null)
                {
                    // The loop runs backwards, so a handler that removes itself during the call
                    // does not make the loop skip the handlers still to be called.
                    for (int i = this.mEventHandleList.Count - 1; i >= 0; i--)
                    {
                        this.mEventHandleList[i].Invoke(this.mAnimation.AnimationName, e.Data.name);
                    }
                }
            }

        }

        public void onManagedUpdate(float pSecondsElapsed)
        {
            if (this.mAnimation)
            {
                // This sets the component's own timeScale, a separate multiplier on top of
                // AnimationState.TimeScale, so game speed and the playback scales combine.
                this.mAnimation.timeScale = GameProperties.getInstance().getGameSpeed();
            }
        }
    };
}
