/*
 * Holds the scene references for one attribute row that AttributeGroupDisplay fills in.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex.UI {
    public class AttributeStatDisplay : MonoBehaviour
    {
        public Image imgMaxMark;
        public Image background;
        public TextMeshProUGUI text;
    }
}
