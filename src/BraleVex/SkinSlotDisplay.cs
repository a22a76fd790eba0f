/*
 * Shows one skin as a selectable slot. Init stores the SkinData and draws it, and Refresh redraws
 * the rarity background, equipped mark and icon from that stored data. The owner wires clicks
 * through GetSelectButton.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex
{
    namespace UI
    {
        public class SkinSlotDisplay : MonoBehaviour
        {
            [SerializeField]
            private Image mImgRarityBg = default;

            [SerializeField]
            private Image mImgEquipedMark = default;

            [SerializeField]
            private ExtButton mBtnSelect = default;

            [SerializeField]
            private Image mImgIcon = default;

            private SkinData mSkinData;

            internal void Init(SkinData pSkin)
            {
                mSkinData = pSkin;
                Refresh();
            }

            /// <summary>
            /// Needs Init to have run first, since every line reads mSkinData. Call it again after
            /// the skin's equipped state changes so the mark matches.
            /// </summary>
            public void Refresh()
            {
                mImgRarityBg.sprite = GeneralSetting.instance.GetRarityBoxBg(mSkinData.baseData.rarity);
                mImgEquipedMark.SetActive(mSkinData.Equiped);
                mImgIcon.sprite = mSkinData.GetIcon();
            }

            public ExtButton GetSelectButton()
            {
                return mBtnSelect;
            }
        }
    }
}
