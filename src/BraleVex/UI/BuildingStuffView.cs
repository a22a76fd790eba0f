/*
 * Drives one Spine-animated piece of a building. It wraps the skeleton on its own GameObject,
 * plays idle, tap and ready animations, and turns its child buttons into invisible tap areas. A
 * BuildingView must call Init first; until then most public methods return early because
 * mInitialized is false. ActiveGift puts the piece into a gift state that holds the ready
 * animation and parks the panel's shared hidden-object notice on a random tap button. The next tap
 * inside the allowed rank range claims that gift through GameData. The E_ methods rebuild the
 * skeleton wrapper and rewrite the serialized animation fields and the object name.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class BuildingStuffView : MonoBehaviour
    {
        /// <summary>
        /// Filled in Start from child Buttons. Each button is then moved under this object's
        /// parent, so after Start they are siblings rather than children.
        /// </summary>
        public List<Button> btnTaps;
        /// <summary>
        /// Idle names, index-aligned with animIdleChances. Element 0 is the idle IdleLoop plays;
        /// when there is more than one entry, BuildingView picks among them by weight.
        /// </summary>
        [SpineAnimation] public string[] animIdleNames;
        [SpineAnimation] public string animTap;
        [SpineAnimation] public string animReady;
        /// <summary>
        /// Weights parallel to animIdleNames, passed to LogicGeneral.CalcRandomWithChances by
        /// BuildingView.PlayIdle and kept aligned by E_RemoveInvalidAnimations.
        /// </summary>
        public float[] animIdleChances;
        /// <summary>
        /// When true, BuildingView.RefreshAnimation deactivates this piece while the building is
        /// upgrading.
        /// </summary>
        public bool disableZeroRankOrBuilding;
        /// <summary>
        /// Inclusive rank range in which taps react and BuildingView.PlayIdle plays idles. For
        /// example, fromRank 2 and toRank 5 ignore taps at rank 1 or rank 6.
        /// </summary>
        public int fromRank;
        public int toRank;
        public Animator mShakingAnimator;
        /// <summary>
        /// Read only when MainPanel.instance.needOptimizeUI is set; BuildingView.Show and Hide then
        /// switch this whole GameObject on and off.
        /// </summary>
        public bool canCompletelyHide;

        /// <summary>
        /// True from ActiveGift until the next accepted tap. While it is set, IdleLoop and
        /// IdleManually are ignored, so the ready animation stays.
        /// </summary>
        bool mActiveGift;
        /// <summary>
        /// Animation playing before a tap or gift, looped again once the tap animation completes.
        /// </summary>
        string mPreIdleAnimtion;
        bool mInitialized;
        BuildingView mBuildingView;
        MySkeletonGraphic mSkeletonGraphic;

        private void Start()
        {
            btnTaps = gameObject.FindComponentsInChildren<Button>();
            if (btnTaps != null)
            {
                for (int i = 0; i < btnTaps.Count; ++i)
                {
                    // Copy of the loop index so each listener captures its own value rather than
                    // the single shared loop variable.
                    int temp = i;
                    btnTaps[i].onClick.AddListener(() =>
                    {
                        BtnTap_Pressed(temp);
                    });
                    // A clear tint keeps the button clickable but invisible over the building art.
                    btnTaps[i].targetGraphic.color = Color.clear;
                    // Moving the buttons to the parent as last siblings places them after the
                    // building art in draw and hit order.
                    btnTaps[i].transform.SetParent(transform.parent);
                    btnTaps[i].transform.SetAsLastSibling();
                }
            }

            if (mShakingAnimator != null)
            {
                // Shaking stays off until Hightlight asks for it.
                mShakingAnimator.enabled = false;
            }
        }

        public void IdleLoop()
        {
            // Assumes animIdleNames has at least one entry.
            if (mActiveGift || !mInitialized) return;

            mSkeletonGraphic.Play(animIdleNames[0]);
        }

        public void IdleManually(int pIndex, Action pOnFinished)
        {
            if (mActiveGift || !mInitialized) return;

            // Plays with the loop argument false and raises pOnFinished from the completion
            // callback. BuildingView uses this callback to chain synchronized idles.
            mSkeletonGraphic.Play(animIdleNames[pIndex], false, (track) =>
            {
                pOnFinished.Raise();
            });
        }

        public void SetSkin(string pSkin)
        {
            if (!mInitialized) return;

            mSkeletonGraphic.SetSkin(pSkin);
        }

        public bool ContainSkin(string pSkin)
        {
            if (!mInitialized) return false;

            return mSkeletonGraphic.ContainSkin(pSkin);
        }

        /// <summary>
        /// True when there are two or more idles. In that case BuildingView drives idles by a
        /// shared random index instead of calling IdleLoop.
        /// </summary>
        public bool NeedSynchronized()
        {
            return animIdleNames.Length > 1;
        }

        public void ActiveGift()
        {
            // A random tap button is needed to host the notice, so a piece without buttons never
            // enters the gift state.
            if (!mInitialized || btnTaps.Count == 0) return;

            mActiveGift = true;
            // Saved before the ready animation replaces the current one, so a later tap returns to
            // the pre-gift idle.
            SavePreIdleAnimation();
            mSkeletonGraphic.Play(animReady);
            // hiddenObjectNoti is a single object on the building panel; re-parenting it here
            // takes it away from any other piece.
            var hidden = MainPanel.instance.buildingPanel.hiddenObjectNoti;
            var randomBtn = btnTaps[UnityEngine.Random.Range(0, btnTaps.Count)];
            hidden.SetParent(randomBtn.transform);
            hidden.transform.position = randomBtn.transform.position;
            hidden.SetActive(true);
        }

        internal void Show()
        {
            if (!mInitialized) return;

            // Re-attaches the shared notice to a freshly chosen random button when the gift is
            // still pending, because another piece may have taken it meanwhile.
            if (mActiveGift)
            {
                var hidden = MainPanel.instance.buildingPanel.hiddenObjectNoti;
                var randomBtn = btnTaps[UnityEngine.Random.Range(0, btnTaps.Count)];
                hidden.SetParent(randomBtn.transform);
                hidden.transform.position = randomBtn.transform.position;
                hidden.SetActive(true);
            }
        }

        public void Init(BuildingView pBuildingView)
        {
            mBuildingView = pBuildingView;
            // Only after this wrapper exists do the guarded methods act; the GameObject is renamed
            // after it.
            mSkeletonGraphic = new MySkeletonGraphic(this.gameObject);
            name = mSkeletonGraphic.name;
            mInitialized = true;
        }

        public void EnableAnimation(bool pValue)
        {
            // Freezes when pValue is false; calls on inactive objects are ignored.
            if (!mInitialized || !isActiveAndEnabled) return;
            mSkeletonGraphic.Freeze(!pValue);
        }

        internal void Hightlight(float pTime = 3f, bool pShake = false)
        {
            // The fillable building material is used for the LeanFX highlight, and the completion
            // callback restores the default skeleton material. There is no Init guard here, so
            // mSkeletonGraphic must already exist.
            mSkeletonGraphic.SetMaterial(GeneralSetting.instance.skeletonFillableMat_building);
            LeanFX.instance.HighlighBuildingAnim(gameObject, mSkeletonGraphic.material, pTime, null, () =>
            {
                mSkeletonGraphic.SetMaterial(GeneralSetting.instance.skeletonGraphicMat);
            });
            // Shaking runs for half of pTime, for example 1.5 seconds with the default 3.
            if (pShake && mShakingAnimator != null)
            {
                mShakingAnimator.enabled = true;
                WaitUtil.Start(pTime / 2, (s) =>
                {
                    mShakingAnimator.enabled = false;
                });
            }
        }

        void BtnTap_Pressed(int pIndex)
        {
            var rank = mBuildingView.data.rank;
            // Taps outside fromRank..toRank do nothing at all, including the gift claim. For
            // example, with fromRank 1 a rank-0 building ignores every tap.
            if (rank < fromRank || rank > toRank)
            {
                return;
            }

            // Runs before the tap starts. While a gift is pending the current animation is the
            // ready one, which is skipped, so the stored value stays the idle saved by ActiveGift.
            SavePreIdleAnimation();

            // PlayFromStart restarts the tap even if it is mid-play; on completion the saved
            // animation resumes with looping on.
            mSkeletonGraphic.PlayFromStart(animTap, false, (track) =>
            {
                mSkeletonGraphic.Play(mPreIdleAnimtion, true);
            });

            if (mActiveGift)
            {
                // The flag is cleared first. The reward is then taken from GameData by building
                // id, shown from the tapped button, and the shared notice is hidden.
                mActiveGift = false;
                var rewardInfo = GameData.getInstance().buildingGroup.TakeGift(mBuildingView.data.getId());
                UIControlHUD.instance.ShowRewardFX(rewardInfo, btnTaps[pIndex].transform);
                MainPanel.instance.buildingPanel.hiddenObjectNoti.SetActive(false);
                SoundManager.instance.PlaySFX(7);
            }
        }

        private void SavePreIdleAnimation()
        {
            // Tap and ready are never stored as the animation to return to. For example, tapping
            // during a tap keeps the earlier idle.
            if (mSkeletonGraphic != null && mSkeletonGraphic.GetCurrentAnim() != animTap && mSkeletonGraphic.GetCurrentAnim() != animReady)
            {
                mPreIdleAnimtion = mSkeletonGraphic.GetCurrentAnim();
            }
        }

        /// <summary>
        /// Keeps only idle names that exist in the skeleton, drops repeats, and carries over each
        /// kept name's weight. For example, names [a, b, a] with weights [70, 20, 10], where b is
        /// absent, become [a] and [70]. animIdleChances must be at least as long as animIdleNames.
        /// </summary>
        public void E_RemoveInvalidAnimations()
        {
            var validNames = new List<string>();
            var validWeights = new List<float>();
            for (int i = 0; i < animIdleNames.Length; ++i)
            {
                var animName = animIdleNames[i];
                if (!validNames.Contains(animName))
                {
                    mSkeletonGraphic = new MySkeletonGraphic(this.gameObject);
                    bool valid = false;
                    foreach (var name in mSkeletonGraphic.GetAnimList())
                    {
                        if (name == animName)
                        {
                            valid = true;
                        }
                    }
                    if (valid)
                    {
                        validNames.Add(animName);
                        validWeights.Add(animIdleChances[i]);
                    }
                }
            }
            animIdleNames = validNames.ToArray();
            animIdleChances = validWeights.ToArray();
        }

        public void E_GatherValidAnimation()
        {
            // Animations are classified by lowercase substring. "tap" is tested before "ready" and
            // "ready" before "idle", the last matching name wins for animTap and animReady, and
            // every idle gets weight 100.
            mSkeletonGraphic = new MySkeletonGraphic(this.gameObject);
            var idleNames = new List<string>();
            var idleChances = new List<float>();
            // Cleared first, so a skeleton without such an animation leaves the field empty.
            animTap = "";
            animReady = "";
            foreach (var name in mSkeletonGraphic.GetAnimList())
            {
                if (name.ToLower().Contains("tap"))
                {
                    animTap = name;
                }
                else if (name.ToLower().Contains("ready"))
                {
                    animReady = name;
                }
                else if (name.ToLower().Contains("idle"))
                {
                    idleNames.Add(name);
                    idleChances.Add(100);
                }
            }
            animIdleNames = idleNames.ToArray();
            animIdleChances = idleChances.ToArray();
        }

        public void E_Rename()
        {
            // Renames the GameObject from a freshly created wrapper, the same way Init does.
            mSkeletonGraphic = new MySkeletonGraphic(this.gameObject);
            name = mSkeletonGraphic.name;
        }
    }
}
