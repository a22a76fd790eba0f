/*
 * Fills one requirement row with a building thumbnail, a description and a text colour.
 * BuildingInfoPanel uses red for an unmet level and white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace BraleVex.UI
{
    public class BuildingRequirementDisplay : MonoBehaviour
    {
        [SerializeField]
        private Image mImgIcon;
        [SerializeField]
        private TextMeshProUGUI mTxtDescription;

        public void Init(Sprite pIcon, string pDescription, Color pTxtColor)
        {
            this.mImgIcon.sprite = pIcon;
            this.mTxtDescription.text = pDescription;
            this.mTxtDescription.color = pTxtColor;
        }
    }
}
