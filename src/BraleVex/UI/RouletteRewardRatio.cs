/*
 * Shows one reward's icon and rarity box, with a label of the amount followed by its percentage in
 * brackets, for example "100(25%)".
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex.UI
{
    public class RouletteRewardRatio : MonoBehaviour
    {
        [SerializeField] private Image mImgIcon;
        [SerializeField] private Image mImgBox;
        [SerializeField] private TextMeshProUGUI mTxtRatio;

        public void Init(RouletteReward pReward)
        {
            mImgIcon.sprite = pReward.icon;
            mImgBox.sprite = GeneralSetting.instance.GetRarityBoxBg(pReward.rarity);
            mTxtRatio.text = $"{pReward.amount}({pReward.ratio}%)";
        }
    }
}
