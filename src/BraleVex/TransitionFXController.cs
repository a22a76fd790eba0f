/*
 * Drives a full-screen UI overlay used for scene transitions, for spotlighting a target, and for
 * fading. One instance is kept: Awake registers the first and destroys later ones, and Instance
 * falls back to a scene search. Transition methods show the canvas, set animator bools and
 * register a StageFXListener callback that hides the overlay and raises the caller's action. Focus
 * methods turn the animator off and place a hole rect over a target. While the canvas is active,
 * LateUpdate sizes four black panels to cover everything around that hole. The fade image and
 * loading layer are separate layers, and both count toward Transiting.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex
{
    public class TransitionFXController : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake. If it is still null when Instance is read, for example before
        /// any Awake has run, the getter searches the scene for it.
        /// </summary>
        private static TransitionFXController mInstance;
        public static TransitionFXController Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = FindObjectOfType<TransitionFXController>();
                }
                return mInstance;
            }
        }

        public bool Transiting
        {
            get
            {
                // True while any of the three layers is active. The fade image counts even at
                // alpha 0, so after FadeOut this stays true until DisableFadeLayer is called.
                return canvasRt.gameObject.activeSelf || loadingLayer.activeSelf || imgFadeBg.gameObject.activeSelf;
            }
        }

        /// <summary>
        /// Animator bool parameter names. The transition methods set them in different combinations
        /// to choose the animation branch.
        /// </summary>
        private const string CLOSE_SCENE_ON_RESET = "closeSceneOnReset";
        private const string END_WORLD = "endWorld";
        private const string NEW_WORLD = "newWorld";

        public RectTransform canvasRt;

        public Image top;
        public Image bot;
        public Image left;
        public Image right;
        public Image hole;

        public Animator animator;
        public StageFXListener fxListener;
        public Image imgFadeBg;
        public RectTransform pointerRect;
        public GameObject loadingLayer;

        /// <summary>
        /// Cached in Start. The layout and focus code reads these, so neither may run before Start.
        /// </summary>
        RectTransform mTopRt;
        RectTransform mBotRt;
        RectTransform mLeftRt;
        RectTransform mRightRt;
        RectTransform mHoleRt;

        RectTransform mFocusedTarget;
        /// <summary>
        /// Canvas bounds that updateLayout measures the panels against. Every transition and focus
        /// method refreshes them first, so the panels match the current canvas.
        /// </summary>
        private Bounds mBounds;


        /// <summary>
        /// Only the first instance survives. A later one destroys its whole GameObject.
        /// </summary>
        private void Awake()
        {
            if (mInstance == null)
            {
                mInstance = this;
            }
            else if (mInstance != this)
            {
                Destroy(gameObject);
            }
        }

        void Start()
        {
            mTopRt = top.GetComponent<RectTransform>();
            mBotRt = bot.GetComponent<RectTransform>();
            mLeftRt = left.GetComponent<RectTransform>();
            mRightRt = right.GetComponent<RectTransform>();
            mHoleRt = hole.GetComponent<RectTransform>();

            // With unscaled time, the transition animation keeps playing while Time.timeScale is
            // zero.
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;

            mBounds = canvasRt.Bounds();
            // The overlay starts hidden. Active(false) also resets the animator bools.
            Active(false);

            // Each pivot sits on the panel's outer edge. Changing sizeDelta in updateLayout
            // therefore grows the panel inward from that edge while its anchored position stays
            // put.
            mTopRt.pivot = new Vector2(0.5f, 1);
            mBotRt.pivot = new Vector2(0.5f, 0);
            mLeftRt.pivot = new Vector2(0, 0.5f);
            mRightRt.pivot = new Vector2(1, 0.5f);
        }

        /// <summary>
        /// Layout runs only while the canvas is shown. Because it runs after the frame's Updates,
        /// it picks up hole moves made this frame.
        /// </summary>
        void LateUpdate()
        {
            if (!canvasRt.gameObject.activeSelf) return;
            updateLayout();
        }

        /// <summary>
        /// Treats the hole's anchoredPosition as its centre, in the same space as mBounds. Top and
        /// bottom span the full canvas width; left and right span only the hole's height. Example:
        /// bounds x and y from -960..960 and -540..540, hole at (100,0) sized 200x100. Left is
        /// 0-(-960)=960 wide, right is 960-200=760, and top and bottom are each 1920x490. If the
        /// hole reaches past a canvas edge, the matching size goes negative.
        /// </summary>
        private void updateLayout()
        {
            var hPos = mHoleRt.anchoredPosition;

            var holeXMin = hPos.x - mHoleRt.sizeDelta.x / 2;
            var holeXMax = hPos.x + mHoleRt.sizeDelta.x / 2;
            var holeYMin = hPos.y - mHoleRt.sizeDelta.y / 2;
            var holeYMax = hPos.y + mHoleRt.sizeDelta.y / 2;

            var boundMin = mBounds.min;
            var boundMax = mBounds.max;

            var sizeLX = holeXMin - boundMin.x;
            var sizeLY = mHoleRt.sizeDelta.y;

            var sizeRX = boundMax.x - holeXMax;
            var sizeRY = mHoleRt.sizeDelta.y;

            var sizeTX = mBounds.size.x;
            var sizeTY = boundMax.y - holeYMax;

            var sizeBX = mBounds.size.x;
            var sizeBY = holeYMin - boundMin.y;

            mLeftRt.sizeDelta = new Vector2(sizeLX, sizeLY);
            mRightRt.sizeDelta = new Vector2(sizeRX, sizeRY);

            mTopRt.sizeDelta = new Vector2(sizeTX, sizeTY);
            mBotRt.sizeDelta = new Vector2(sizeBX, sizeBY);

            // Only the side panels are moved, to centre them vertically on the hole. Top and
            // bottom rely on their edge pivots.
            var lPos = mLeftRt.anchoredPosition;
            lPos.y = mHoleRt.anchoredPosition.y;
            mLeftRt.anchoredPosition = lPos;

            var rPos = mRightRt.anchoredPosition;
            rPos.y = mHoleRt.anchoredPosition.y;
            mRightRt.anchoredPosition = rPos;


        }

        /// <summary>
        /// Shows an opaque overlay and selects the reset branch (closeSceneOnReset true, endWorld
        /// false). The caller's action is raised when fxListener reports new-world start, after the
        /// overlay has been hidden, which also resets the bools.
        /// </summary>
        public void startResetFX(Action pOnFinish)
        {
            mBounds = canvasRt.Bounds();

            Active(true);

            SetOverlayAlpha(1);
            pointerRect.SetActive(false);

            animator.enabled = true;

            animator.SetBool(CLOSE_SCENE_ON_RESET, true);
            animator.SetBool(END_WORLD, false);

            fxListener.clearEvents();

            fxListener.setOnNewWorldStartListener(() =>
            {
                Active(false);
                pOnFinish.Raise();
            });
            // The end listener is set to null, so only the start event completes this transition.
            fxListener.setOnNewWorldEndListener(null);
        }

        /// <summary>
        /// Same flow as startResetFX, but the bools select the end-world branch instead.
        /// </summary>
        public void startNewWorldFX(Action pOnFinish)
        {
            mBounds = canvasRt.Bounds();

            Active(true);

            SetOverlayAlpha(1);
            pointerRect.SetActive(false);

            animator.enabled = true;

            animator.SetBool(CLOSE_SCENE_ON_RESET, false);
            animator.SetBool(END_WORLD, true);

            fxListener.clearEvents();

            fxListener.setOnNewWorldStartListener(() =>
            {
                Active(false);
                pOnFinish.Raise();
            });
            fxListener.setOnNewWorldEndListener(null);
        }

        /// <summary>
        /// Both bools are false, and the newWorldTransition state is played directly on layer 0.
        /// Unlike the other two transitions, completion waits for the new-world-end event.
        /// </summary>
        public void startOpenGameFX(Action pOnFinish)
        {
            mBounds = canvasRt.Bounds();

            Active(true);

            SetOverlayAlpha(1);
            pointerRect.SetActive(false);

            animator.enabled = true;

            animator.SetBool(CLOSE_SCENE_ON_RESET, false);
            animator.SetBool(END_WORLD, false);

            animator.Play("newWorldTransition", 0);

            fxListener.clearEvents();

            fxListener.setOnNewWorldStartListener(null);
            fxListener.setOnNewWorldEndListener(() =>
            {
                Active(false);
                pOnFinish.Raise();
            });
        }

        /// <summary>
        /// Re-enables the animator, which the focus methods turn off, and clears both branch bools.
        /// </summary>
        public void resetVariables()
        {
            animator.enabled = true;
            animator.SetBool(CLOSE_SCENE_ON_RESET, false);
            animator.SetBool(END_WORLD, false);
        }

        /// <summary>
        /// Toggles this component together with the canvas. Hiding also calls resetVariables, so
        /// every hide leaves the animator enabled with both bools false.
        /// </summary>
        void Active(bool pValue)
        {
            enabled = pValue;
            canvasRt.SetActive(pValue);

            if (!pValue)
            {
                resetVariables();
            }
        }

        /// <summary>
        /// Spotlights pTarget with the animator off. The hole is centred on the target at 1.5 times
        /// its size, and the pointer is placed beside it. Example: a 100x40 target gets a 150x60
        /// hole.
        /// </summary>
        public void FocusToTarget(RectTransform pTarget, UI.Alignment pPointerAlign)
        {
            mBounds = canvasRt.Bounds();

            mFocusedTarget = pTarget;
            Active(true);

            animator.enabled = false;

            var targetPivot = pTarget.pivot;

            // Copying the world position puts the hole on the target's pivot, and the correction
            // shifts it to the target's centre. Example: width 100 with pivot x 0 adds 50; pivot x
            // 0.5 adds 0; pivot x 1 subtracts 50.
            mHoleRt.position = pTarget.position;
            mHoleRt.sizeDelta = new Vector2(pTarget.rect.width, pTarget.rect.height) * 1.5f;

            var holePosX = mHoleRt.anchoredPosition.x - pTarget.rect.width * targetPivot.x + pTarget.rect.width / 2;
            var holePosY = mHoleRt.anchoredPosition.y - pTarget.rect.height * targetPivot.y + pTarget.rect.height / 2;
            mHoleRt.anchoredPosition = new Vector2(holePosX, holePosY);

            hole.raycastTarget = false;
            PointToObject(pTarget, pPointerAlign);

            // Cancels any running hole tween, so an earlier focus stops moving the hole.
            LeanTween.cancel(hole.gameObject);

            // The tween supplies half a second of per-frame callbacks, each re-placing the hole
            // and pointer on the target's current position. It does not ignore time scale, so it
            // stalls while Time.timeScale is zero.
            LeanTween.value(hole.gameObject, 10f, 20f, 0.5f).setOnUpdate((float val) =>
            {
                mHoleRt.position = pTarget.position;

                holePosX = mHoleRt.anchoredPosition.x - pTarget.rect.width * targetPivot.x + pTarget.rect.width / 2;
                holePosY = mHoleRt.anchoredPosition.y - pTarget.rect.height * targetPivot.y + pTarget.rect.height / 2;
                mHoleRt.anchoredPosition = new Vector2(holePosX, holePosY);
                PointToObject(pTarget, pPointerAlign);
            });
        }

        /// <summary>
        /// Shrinks the hole onto pTarget over 1.5 s of unscaled time, then raises pAction and
        /// places the pointer. Both sizes use width for both axes, so the hole is always square.
        /// Example: a 1920-wide canvas and a 100-wide target shrink it from 1920x1920 to 150x150.
        /// </summary>
        public void FocusToTargetTween(RectTransform pTarget, UI.Alignment pPointerAlign, Action pAction)
        {
            mBounds = canvasRt.Bounds();

            mFocusedTarget = pTarget;
            Active(true);

            animator.enabled = false;

            // The pointer stays hidden until the shrink completes.
            pointerRect.SetActive(false);
            mHoleRt.position = pTarget.position;

            var targetPivot = pTarget.pivot;

            var holePosX = mHoleRt.anchoredPosition.x - pTarget.rect.width * targetPivot.x + pTarget.rect.width / 2;
            var holePosY = mHoleRt.anchoredPosition.y - pTarget.rect.height * targetPivot.y + pTarget.rect.height / 2;
            mHoleRt.anchoredPosition = new Vector2(holePosX, holePosY);

            var startSize = new Vector2(canvasRt.rect.width, canvasRt.rect.width);
            var finalSize = new Vector2(pTarget.rect.width, pTarget.rect.width) * 1.5f;

            LeanTween.cancel(hole.gameObject);

            LeanTween.value(hole.gameObject, startSize, finalSize, 1.5f).setIgnoreTimeScale(true).setOnStart(() =>
            {
                mHoleRt.sizeDelta = startSize;
                // While shrinking, the hole image takes raycasts, so it blocks input to what lies
                // under it. It stops taking raycasts at the end.
                hole.raycastTarget = true;
            }).setOnUpdate((Vector2 val) =>
            {
                mHoleRt.position = pTarget.position;

                holePosX = mHoleRt.anchoredPosition.x - pTarget.rect.width * targetPivot.x + pTarget.rect.width / 2;
                holePosY = mHoleRt.anchoredPosition.y - pTarget.rect.height * targetPivot.y + pTarget.rect.height / 2;
                mHoleRt.anchoredPosition = new Vector2(holePosX, holePosY);

                mHoleRt.sizeDelta = val;
            }).setOnComplete(() =>
            {
                mHoleRt.sizeDelta = finalSize;
                hole.raycastTarget = false;

                // pAction is raised before the pointer is placed.
                pAction.Raise();

                PointToObject(pTarget, pPointerAlign);
            });
        }

        /// <summary>
        /// Stops any hole tween, then hides the overlay, which also resets the animator.
        /// </summary>
        public void StopFX()
        {
            LeanTween.cancel(hole.gameObject);
            Active(false);
        }

        /// <summary>
        /// Applies one black tint with the given alpha to all five mask images, hole included. An
        /// alpha of 1 gives a fully opaque overlay.
        /// </summary>
        public void SetOverlayAlpha(float pAlpha)
        {
            var c = Color.black;
            c.a = pAlpha;
            top.color = c;
            bot.color = c;
            left.color = c;
            right.color = c;
            hole.color = c;
        }

        /// <summary>
        /// Tweens the fade image's alpha from 0 to 1 with ease-out over pTime of unscaled time,
        /// after pDelay. The image is activated and forced to alpha 0 only when the delay ends. A
        /// new call cancels any fade still running on the image.
        /// </summary>
        public void FadeIn(float pTime, float pDelay, Action pOnFinished = null)
        {
            LeanTween.cancel(imgFadeBg.gameObject);
            LeanTween.value(imgFadeBg.gameObject, 0, 1f, pTime).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutQuad).setDelay(pDelay).setOnStart(() =>
            {
                imgFadeBg.SetActive(true); var c = imgFadeBg.color; c.a = 0; imgFadeBg.color = c; imgFadeBg.enabled = true;
            }).setOnUpdate((float val) =>
            {
                var c = imgFadeBg.color; c = imgFadeBg.color; c.a = val; imgFadeBg.color = c;
            }).setOnComplete(() =>
            {
                pOnFinished?.Invoke();
            });
        }

        /// <summary>
        /// Mirror of FadeIn from alpha 1 to 0. The image stays active afterwards, so Transiting
        /// stays true until DisableFadeLayer.
        /// </summary>
        public void FadeOut(float pTime, float pDelay, Action pOnFinished = null)
        {
            LeanTween.cancel(imgFadeBg.gameObject);
            LeanTween.value(imgFadeBg.gameObject, 1f, 0f, pTime).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutQuad).setDelay(pDelay).setOnStart(() =>
            {
                imgFadeBg.SetActive(true); var c = imgFadeBg.color; c.a = 1; imgFadeBg.color = c; imgFadeBg.enabled = true;
            }).setOnUpdate((float val) =>
            {
                var c = imgFadeBg.color; c = imgFadeBg.color; c.a = val; imgFadeBg.color = c;
            }).setOnComplete(() =>
            {
                pOnFinished?.Invoke();
            });
        }

        public void DisableFadeLayer()
        {
            imgFadeBg.SetActive(false);
        }

        public void ShowLoadingBg()
        {
            loadingLayer.SetActive(true);
        }

        public void HideLoadingBg()
        {
            loadingLayer.SetActive(false);
        }

        /// <summary>
        /// Centres the pointer on the target with the same pivot correction the hole uses. It then
        /// pushes the pointer out by half the target's size plus half its own along the chosen
        /// sides, and rotates it. Example: target bounds 100x40, pointer 30x30, Top: y rises by
        /// 20+15=35 and rotation is 0. The local mBounds hides the field of the same name.
        /// </summary>
        void PointToObject(RectTransform pTarget, UI.Alignment pAlign)
        {
            pointerRect.SetActive(true);

            pointerRect.position = pTarget.position;
            var targetPivot = pTarget.pivot;
            var holePosX = pointerRect.anchoredPosition.x - (pTarget.rect.width * targetPivot.x) + pTarget.rect.width / 2;
            var holePosY = pointerRect.anchoredPosition.y - (pTarget.rect.height * targetPivot.y) + pTarget.rect.height / 2;
            pointerRect.anchoredPosition = new Vector2(holePosX, holePosY);

            var mBounds = pTarget.Bounds();
            var mPointerBounds = pointerRect.Bounds();

            var finalPos = pointerRect.anchoredPosition;

            // Any alignment not listed leaves the pointer centred on the target with its previous
            // rotation.
            switch (pAlign)
            {
                case UI.Alignment.TopLeft:
                    finalPos.y += mBounds.size.y / 2 + mPointerBounds.size.y / 2;
                    finalPos.x -= mBounds.size.x / 2 + mPointerBounds.size.x / 2;
                    pointerRect.eulerAngles = new Vector3(0, 0, 45);
                    break;
                case UI.Alignment.Top:
                    finalPos.y += mBounds.size.y / 2 + mPointerBounds.size.y / 2;
                    pointerRect.eulerAngles = new Vector3(0, 0, 0);
                    break;
                case UI.Alignment.TopRight:
                    finalPos.y += mBounds.size.y / 2 + mPointerBounds.size.y / 2;
                    finalPos.x += mBounds.size.x / 2 + mPointerBounds.size.x / 2;
                    pointerRect.eulerAngles = new Vector3(0, 0, -45);
                    break;
                case UI.Alignment.Left:
                    finalPos.x -= mBounds.size.x / 2 + mPointerBounds.size.x / 2;
                    pointerRect.eulerAngles = new Vector3(0, 0, 90);
                    break;
                case UI.Alignment.Right:
                    finalPos.x += mBounds.size.x / 2 + mPointerBounds.size.x / 2;
                    pointerRect.eulerAngles = new Vector3(0, 0, -90);
                    break;
                case UI.Alignment.BotLeft:
                    finalPos.y -= mBounds.size.y / 2 + mPointerBounds.size.y / 2;
                    finalPos.x -= mBounds.size.x / 2 + mPointerBounds.size.x / 2;
                    pointerRect.eulerAngles = new Vector3(0, 0, -235);
                    break;
                case UI.Alignment.Bot:
                    finalPos.y -= mBounds.size.y / 2 + mPointerBounds.size.y / 2;
                    pointerRect.eulerAngles = new Vector3(0, 0, 180);
                    break;
                case UI.Alignment.BotRight:
                    finalPos.y -= mBounds.size.y / 2 + mPointerBounds.size.y / 2;
                    finalPos.x += mBounds.size.x / 2 + mPointerBounds.size.x / 2;
                    pointerRect.eulerAngles = new Vector3(0, 0, 235);
                    break;
            }

            pointerRect.anchoredPosition = finalPos;
        }
    }
}
