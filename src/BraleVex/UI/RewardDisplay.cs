/*
 * Draws one reward as an icon on a rarity box, with an "x" amount label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class RewardDisplay : MonoBehaviour
    {
        [SerializeField] protected Image imgIcon;
        [SerializeField] protected Image imgBox;
        [SerializeField] protected TextMeshProUGUI txtQuantity;
        [SerializeField] protected bool nativeSize = true;
        public void Init(RewardInfo pReward)
        {
            // useDefaultIcon is forced to false first, so only type 1 rewards keep the sprite's
            // native size. Others are squared to the box width minus 36: a box 136 wide gives a
            // 100 by 100 icon.
            pReward.useDefaultIcon = false;
            nativeSize = pReward.type == 1 || pReward.useDefaultIcon;
            imgIcon.sprite = pReward.icon;
            imgBox.sprite = pReward.rarityBoxBg;
            txtQuantity.text = "x" + pReward.amount;

            if (nativeSize)
                imgIcon.SetNativeSize();
            else
                imgIcon.rectTransform.sizeDelta = new Vector2(imgBox.rectTransform.rect.width - 36, imgBox.rectTransform.rect.width - 36);
        }

        
    }
}
