/*
 * Shows the result of one blacksmith craft. Init looks up the crafted equipment by the result's
 * gear id and fills the icon, name and bonus text for the result's rarity. It takes the rarity
 * background and rarity name from the general settings, then plays a star effect on the icon.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex.UI
{
    public class BlacksmithCraftResultPopup : BraleVexBasePanel
    {
        public TextMeshProUGUI mTxtName;
        public Image mImgRarityBg;
        public Image mImgIcon;
        public TextMeshProUGUI mTxtRarity;
        public TextMeshProUGUI mTxtBonus;

        public void Init(BuildingBlacksmithData.CraftResult pResult)
        {
            EquipmentData data = GameData.getInstance().equipmentGroup.GetEquipment(pResult.gearId);
            mImgIcon.sprite = data.GetIcon(pResult.rarity);
            mTxtName.text = data.GetName();
            mTxtBonus.text = data.GetBonusInfos(pResult.rarity);
            mImgRarityBg.sprite = GeneralSetting.instance.GetRarityBoxBg(pResult.rarity);
            mTxtRarity.text = GeneralSetting.instance.GetRarityName(pResult.rarity);
            UIFXManager.instance.PlayStarFX(mImgIcon.transform);
        }
    }
}
