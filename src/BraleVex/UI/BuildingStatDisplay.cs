/*
 * Fills one stat row with left text, right text and an optional icon.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace BraleVex.UI
{
    public class BuildingStatDisplay : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI mTxtLeft;
        [SerializeField]
        private TextMeshProUGUI mTxtRight;
        [SerializeField]
        private Image mImgIcon;

        public void Init(string pLeft, string pRight, Sprite pSprite)
        {
            this.mTxtLeft.text = pLeft;
            this.mTxtRight.text = pRight;
            this.mImgIcon.sprite = pSprite;
            // A null sprite hides the icon instead of showing an empty image. preserveAspect is
            // set only when a sprite is given, and it is not reset by later null calls.
            this.mImgIcon.enabled = pSprite != null;
            if (pSprite != null)
            {
                this.mImgIcon.preserveAspect = true;
            }
        }
    }
}
