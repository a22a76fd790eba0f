/*
 * Shows one pet in a grid slot: icon, equipped mark, rank-up mark, and a rarity background that is
 * greyed out while the pet is locked. Init stores the PetData and draws it, and Refresh can be
 * called again to redraw it after the pet changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class PetSlotDisplay : MonoBehaviour
    {
        public ExtButton mBtnSelect = null;
        public Image imgRarityBg = null;
        public Image imgIcon = null;
        public Image imgEquippedMark = null;
        public Image imgUpgradeableMark = null;

        public PetData petData
        {
            get;
            private set;
        }

        public void Init(PetData pPetData)
        {
            petData = pPetData;
            Refresh();
        }

        public void Refresh()
        {
            imgIcon.sprite = petData.GetIcon();
            imgEquippedMark.gameObject.SetActive(petData.equiped);
            imgUpgradeableMark.gameObject.SetActive(petData.CanRankUp());

            bool isUnlocked = petData.IsUnlocked();

            imgRarityBg.material = isUnlocked ? null : GeneralSetting.instance.greyMat;
            imgRarityBg.sprite = GeneralSetting.instance.GetRarityBoxBg(petData.rarity);
        }
    }
}
