using System;
using UnityEngine.UI;

namespace BraleVex.UI
{
    // A panel's tab: a toggle of its tab group, with its image. A locked tab (a feature not unlocked yet) is not
    // interactable: a click on it is for OnClickOnLock, which its panel sets to tell the player why.
    public class Tab : Toggle
    {
        public Image Image;
        public Action OnClickOnLock;

        private bool mLock;

        public bool Lock
        {
            get { return mLock; }
            set
            {
                // Lock and interactable change together. Setting interactable directly leaves
                // mLock out of step.
                mLock = value;
                interactable = !value;
            }
        }
    }
}
