using UnityEngine;

namespace BraleVex.UI
{
    // An effect run by its Animator: Play(n) shows it and sets the animator's "state" to n (1 appear, 2 idle);
    // its life time is how long the appearing lasts.
    public class CustomUAnimationFX : MonoBehaviour
    {
        [SerializeField] private Animator mAnimator;
        [SerializeField] private float mLifeTime = 1f;

        public void Play(int pState)
        {
            gameObject.SetActive(true);
            // If none is assigned, the animator is looked up on first Play. Without one, the
            // effect is only shown.
            if (mAnimator == null)
            {
                mAnimator = GetComponent<Animator>();
            }
            if (mAnimator != null)
            {
                mAnimator.SetInteger("state", pState);
            }
        }

        /// <summary>
        /// Nothing here hides the effect; callers use this value to time it.
        /// </summary>
        public float GetLifeTime()
        {
            return mLifeTime;
        }
    }
}
