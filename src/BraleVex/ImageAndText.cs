using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex
{
    // An icon with its line of text (a bundle's reward, a battle rule).
    public class ImageAndText : MonoBehaviour
    {
        /// <summary>
        /// Both are set in the inspector; this class only holds them.
        /// </summary>
        public Image image;
        public TextMeshProUGUI text;
    }
}
