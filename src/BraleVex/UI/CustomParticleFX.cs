using System;
using System.Collections;
using UnityEngine;
using Utilities.Common;

namespace BraleVex.UI
{
    // A particle effect on the UI: Play shows it and plays its particle systems; one with a life time hides
    // itself when that has passed (a looping one, life time 0, stays until Stop). IE_MoveEmitsSeparately flies
    // it to a target (a currency icon). Hiding tells onHidden (its pool takes it back).
    public class CustomParticleFX : MonoBehaviour
    {
        public Action onFinishedMovement;
        public Action onHidden;

        [SerializeField] private float mLifeTime = 1f;

        public void Play(bool pWithChildren = true)
        {
            gameObject.SetActive(true);
            // True includes inactive child systems.
            ParticleSystem[] tSystems = pWithChildren ? GetComponentsInChildren<ParticleSystem>(true) : GetComponents<ParticleSystem>();
            foreach (ParticleSystem tSystem in tSystems)
            {
                tSystem.Play();
            }
            // Cancels a pending hide from an earlier Play, so replaying restarts the life time.
            StopAllCoroutines();
            if (mLifeTime > 0)
            {
                StartCoroutine(IE_HideAfter(mLifeTime));
            }
        }

        public void Stop()
        {
            StopAllCoroutines();
            Hide();
        }

        public void SetSortingOrder(int pOrder)
        {
            foreach (Renderer tRenderer in GetComponentsInChildren<Renderer>(true))
            {
                tRenderer.sortingOrder = pOrder;
            }
        }

        // After pDelay the effect flies to pTarget in pDuration, then tells onFinishedMovement and hides: the
        // flight, not the life time, ends it.
        public IEnumerator IE_MoveEmitsSeparately(Transform pTarget, float pDelay, float pDuration, LeanTweenType pEase)
        {
            StopAllCoroutines();
            yield return new WaitForSeconds(pDelay);
            Vector3 tFrom = transform.position;
            bool tArrived = false;
            LeanTween.value(0f, 1f, pDuration).setEase(pEase)
                .setOnUpdate((float pRatio) => transform.position = Vector3.Lerp(tFrom, pTarget.position, pRatio))
                .setOnComplete(() => tArrived = true);
            // The tween runs outside this coroutine, so it is polled until the completion sets the
            // flag.
            while (!tArrived)
            {
                yield return null;
            }
            onFinishedMovement.Raise();
            Hide();
        }

        private IEnumerator IE_HideAfter(float pSeconds)
        {
            yield return new WaitForSeconds(pSeconds);
            Hide();
        }

        private void Hide()
        {
            // Hides only once, so onHidden is raised once even if both the timer and Stop get
            // here.
            if (!gameObject.activeSelf)
            {
                return;
            }
            gameObject.SetActive(false);
            onHidden.Raise();
        }
    }
}
