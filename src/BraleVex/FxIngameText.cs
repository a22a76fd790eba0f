/*
 * Base for floating combat text: sets the message and plays the fly-up animator state, while
 * FxUtils positions the text and deactivates it after 0.35 seconds.
 */
using ralderix;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex
{
    /// <summary>
    /// Float numbers and texts
    /// </summary>
    public class FxIngameText : InGameFx
    {
        public Text textView;

        public Animator textAnimator;

        public void showMessage(string pMessage)
        {
            UIHelper.setText(textView, pMessage);
            textAnimator.Play("TextFxFlyingUp");
        }
    }
}
