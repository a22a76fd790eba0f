/*
 * Drives the sorting order and a shader fill value for a character's extra renderers. fillPhase
 * writes "_FillPhase" into each renderer's material, and fadePhase animates that value from a
 * start to an end value over a duration in a coroutine. The shadow renderer keeps a fixed sorting
 * order so it stays under the other renderers.
 */
using UnityEngine;
using System.Collections;

namespace BraleVex
{
    public class GameCharacterRenderController : MonoBehaviour
    {
        public Renderer shadowRender;
        public Renderer[] otherRenderers;
        private float mCurrentFillPhase;
        public void setZOrder(int pZOrder)
        {
            if (otherRenderers != null)
            {
                for (int i = 0; i < otherRenderers.Length; i++)
                {
                    otherRenderers[i].sortingOrder = pZOrder;
                }
            }
            if (shadowRender)
            {
                // Fixed value that ignores pZOrder, so the shadow sorts under the other renderers
                // regardless of the depth passed in.
                shadowRender.sortingOrder = -10001;
            }
        }
        public void fillPhase(float pValue)
        {
            mCurrentFillPhase = pValue;
            foreach (Renderer renderer in otherRenderers)
            {
               // Renderer.material gives each renderer its own material instance, so the value
               // changes only this character.
               renderer.material.SetFloat("_FillPhase", mCurrentFillPhase);
            }
        }
        public void resetCharacter()
        {
            fillPhase(0);
        }
        public void fadePhase(float pFromValue, float pToValue, float pDuration)
        {
            // Applies the start value at once, so the first frame already shows it before the
            // coroutine's first step.
            fillPhase(pFromValue);
            StartCoroutine(ieResetFillPhase2(pFromValue, pToValue, pDuration));
        }

        /// <summary>
        /// Linear interpolation sampled at the end of each frame, e.g. 1 to 0 over 0.5 s gives 0.5
        /// once 0.25 s has passed.
        /// </summary>
        IEnumerator ieResetFillPhase2(float pFromValue, float pToValue, float pDuration)
        {
            float elapsedTime = 0;
            while (elapsedTime < pDuration)
            {
                yield return new WaitForEndOfFrame();
                elapsedTime += Time.deltaTime;
                float dv = pToValue - pFromValue;
                fillPhase(pFromValue + dv * elapsedTime / pDuration);
            }
        }
    }
}
