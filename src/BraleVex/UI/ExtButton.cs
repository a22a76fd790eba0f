using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex.UI
{
    // The game's button: a Button (a click runs the onClick listeners its owner added) with a label, and an
    // enabled state of its own that the panels set from what the player can afford or do; a button that is
    // not enabled takes no clicks (it is not interactable).
    public class ExtButton : Button
    {
        public TextMeshProUGUI labelTMP;
        public bool enabledFX = true;

        /// <summary>
        /// Only the setter copies this to interactable; the serialized value alone does not.
        /// </summary>
        [SerializeField] private bool mEnabledExt = true;

        public bool enabledExt
        {
            get { return mEnabledExt; }
            set
            {
                mEnabledExt = value;
                // The two stay in step only when the value is set through this property.
                interactable = value;
            }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public Image img
        {
            // Falls back to GetComponent when the Button's image is unassigned.
            get { return image != null ? image : GetComponent<Image>(); }
        }
    }
}
