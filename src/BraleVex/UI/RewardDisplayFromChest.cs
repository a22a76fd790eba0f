/*
 * Adds reveal and idle states to a reward display by playing fxAnimation entry 1 or 2.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class RewardDisplayFromChest : RewardDisplay
    {
        public CustomUAnimationFX fxAnimation;
        public void Appear()
        {
            fxAnimation.Play(1);
        }

        public void Idle()
        {
            fxAnimation.Play(2);
        }
    }
}
