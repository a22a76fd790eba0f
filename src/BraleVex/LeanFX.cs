using System;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex
{
    // The UI's small effects, made of LeanTween tweens: the start-up background fading out, a model flashing
    // through its fill material, a bubble (a short swell of a button or icon) once or in a loop. Cancel stops
    // the tweens on a target. There is one, made when first asked for if the scene has none.
    public class LeanFX : MonoBehaviour
    {
        private const string FILL_PHASE = "_FillPhase";
        private const float BUBBLE_DURATION = 0.3f;
        private const float BUBBLE_SWELL = 1.15f;

        private static LeanFX mInstance;

        [SerializeField] private Image mImgBG;

        /// <summary>
        /// Found or made on first use. One made here has no background image, so FadeOutBG does
        /// nothing on it.
        /// </summary>
        public static LeanFX instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = FindObjectOfType<LeanFX>();
                    if (mInstance == null)
                    {
                        mInstance = new GameObject("LeanFX").AddComponent<LeanFX>();
                    }
                }
                return mInstance;
            }
        }

        private void Awake()
        {
            // The first LeanFX to wake keeps the role; a later one is never returned by instance.
            if (mInstance == null)
            {
                mInstance = this;
            }
        }

        // The background that covers the screen at start-up fades out after pDelay, then hides.
        public void FadeOutBG(float pDuration, float pDelay)
        {
            if (mImgBG == null)
            {
                return;
            }
            // The colour is read once. Only alpha moves, from its value at the call down to 0.
            Color tColor = mImgBG.color;
            LeanTween.value(mImgBG.gameObject, tColor.a, 0f, pDuration).setDelay(pDelay)
                .setOnUpdate((float pAlpha) => mImgBG.color = new Color(tColor.r, tColor.g, tColor.b, pAlpha))
                .setOnComplete(() => mImgBG.gameObject.SetActive(false));
        }

        public void HighlighBuildingAnim(GameObject pTarget, Material pMaterial, float pTime, Action pOnStart, Action pOnComplete)
        {
            Flash(pTarget, pMaterial, pTime, pOnStart, pOnComplete);
        }

        public void HighlightHeroAnim(GameObject pContainer, Material pMaterial, float pTime, Action pOnStart, Action pOnComplete)
        {
            Flash(pContainer, pMaterial, pTime, pOnStart, pOnComplete);
        }

        // One swell of pTarget and back, after pDelay; a duration of 0 takes the usual one.
        public void BubbleLight(Transform pTarget, float pDuration = 0, float pDelay = 0)
        {
            // Half the time goes up and half comes back. The default 0.3 gives 0.15 s to 1.15× and
            // 0.15 s back, eased only on the way up.
            float tDuration = pDuration > 0 ? pDuration : BUBBLE_DURATION;
            Vector3 tScale = pTarget.localScale;
            LeanTween.scale(pTarget.gameObject, tScale * BUBBLE_SWELL, tDuration / 2).setDelay(pDelay).setEase(LeanTweenType.easeOutQuad)
                .setOnComplete(() => LeanTween.scale(pTarget.gameObject, tScale, tDuration / 2));
        }

        // Swells from bubbleScale and back again and again, until Cancel.
        public void BubbleLightLoop(Transform pTarget, float bubbleScale = 1)
        {
            // Snaps to bubbleScale first, so each round starts from the same size.
            pTarget.localScale = Vector3.one * bubbleScale;
            // Each round is 0.3 s up and 0.3 s down, then starts again. The tweens sit on
            // pTarget.gameObject, so Cancel(pTarget) stops them.
            LeanTween.scale(pTarget.gameObject, Vector3.one * bubbleScale * BUBBLE_SWELL, BUBBLE_DURATION).setEase(LeanTweenType.easeOutQuad)
                .setOnComplete(() => LeanTween.scale(pTarget.gameObject, Vector3.one * bubbleScale, BUBBLE_DURATION)
                    .setOnComplete(() => BubbleLightLoop(pTarget, bubbleScale)));
        }

        public void Cancel(Component pTarget)
        {
            LeanTween.cancel(pTarget.gameObject);
        }

        // The fill of pMaterial rises to full and falls back over pTime.
        private void Flash(GameObject pTarget, Material pMaterial, float pTime, Action pOnStart, Action pOnComplete)
        {
            // The tween belongs to pTarget, so Cancel on it stops the flash.
            LeanTween.value(pTarget, 0f, 1f, pTime)
                .setOnStart(() => pOnStart.Raise())
                .setOnUpdate((float pRatio) =>
                {
                    if (pMaterial != null)
                    {
                        // The fill rises then falls: ratio 0 gives 0, 0.25 gives 0.5, 0.5 gives 1,
                        // and 1 gives 0.
                        pMaterial.SetFloat(FILL_PHASE, 1f - Mathf.Abs(2f * pRatio - 1f));
                    }
                })
                .setOnComplete(() => pOnComplete.Raise());
        }
    }
}
