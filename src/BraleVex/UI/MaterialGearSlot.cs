/*
 * Recycled scroll-list item that shows one gear copy (gear id, rarity, stock and equipped flag) as
 * a candidate for breaking. UpdateContent fetches the copy for its index from BlackSmithPanel and
 * hides itself when none is returned. Refresh then draws the copy and resets the used count.
 * CheckQuantity re-applies how many are already placed, and a press sends the slot to
 * SelectMaterialToBreak only if a copy can be spared.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Utilities.Components;
using Utilities.Common;

namespace BraleVex.UI
{
    public class MaterialGearSlot : OptimizedScrollItem
    {
        [SerializeField] ExtButton mBtnSelect;

        [SerializeField] Image mImgRarityBg;
        [SerializeField] Image mImgGearIcon;

        [SerializeField] TextMeshProUGUI mTxtQuantity;

        [SerializeField] Image mImgEquipped;

        /// <summary>
        /// Null after a fetch means no entry exists for this index, and the item is hidden.
        /// </summary>
        EquipmentRarityCopy mCopyData;

        /// <summary>
        /// Count of this copy already placed in the break slots, subtracted from the stock on
        /// display.
        /// </summary>
        int mUsedNumber;

        GameData mGameData { get { return GameData.getInstance(); } }

        public EquipmentRarityCopy CopyData { get { return mCopyData; } }
        public int GearId { get { return mCopyData.gearId; } }
        public int Rarity { get { return mCopyData.rarity; } }

        public ExtButton BtnSelect { get { return mBtnSelect; } }

        public int UsedNumber { get { return mUsedNumber; } }

        void OnEnable()
        {
            mBtnSelect.onClick.AddListener(OnBtnSelect_Pressed);
        }

        void OnDisable()
        {
            // Removes only this handler, so other listeners on the button survive.
            mBtnSelect.onClick.RemoveListener(OnBtnSelect_Pressed);
        }

        public override void UpdateContent(int pIndex)
        {
            // Skipped when the index is unchanged, so a repeated call does not run Refresh and
            // wipe the used count.
            if (mIndex != pIndex)
            {
                mIndex = pIndex;

                var blackSmithPanel = MainPanel.instance.BlackSmithPanel;

                mCopyData = blackSmithPanel.GetEquipmenCopytData(mIndex);

                if (mCopyData != null)
                    Refresh();
                else
                    gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Re-fetches for the current index regardless, for use after the panel's data changes.
        /// </summary>
        public void UpdateContent()
        {
            var blackSmithPanel = MainPanel.instance.BlackSmithPanel;

            mCopyData = blackSmithPanel.GetEquipmenCopytData(mIndex);
            
            if (mCopyData != null)
                Refresh();
            else
                gameObject.SetActive(false);
        }

        /// <summary>
        /// For example, stock 3 with 2 used shows "x1" and stays enabled. With 3 used it shows
        /// "x0", disabled and grey.
        /// </summary>
        public void CheckQuantity(int pUsedNumber)
        {
            mUsedNumber = pUsedNumber;

            mBtnSelect.enabledExt = mCopyData.stock - mUsedNumber > 0;
            mImgRarityBg.material = mCopyData.stock - mUsedNumber > 0 ? null : GeneralSetting.instance.greyMat;
            mImgEquipped.SetActive(mCopyData.equipped);

            mTxtQuantity.text = string.Format("x{0}", mCopyData.stock - mUsedNumber);
        }

        void Refresh()
        {
            var equipment = mGameData.equipmentGroup.GetEquipment(mCopyData.gearId);

            mImgRarityBg.sprite = GeneralSetting.instance.GetRarityBoxBg(mCopyData.rarity);
            mImgGearIcon.sprite = equipment.GetIcon(mCopyData.rarity);

            // The icon width is the background width minus 34.
            var width = mImgRarityBg.rectTransform.rect.width - 34f;
            mImgGearIcon.SketchOnlyWidth(width, width);

            mTxtQuantity.text = string.Format("x{0}", mCopyData.stock);
            mBtnSelect.enabledExt = mCopyData.stock > 0;

            // Refresh clears the used count, so CheckQuantity must be called afterwards to show
            // existing selections.
            mUsedNumber = 0;

            mImgEquipped.SetActive(mCopyData.equipped);
        }

        void OnBtnSelect_Pressed()
        {
            // An equipped gear must keep one copy. With stock 2 and 1 used, an unequipped copy can
            // still be picked (1 > 0) but an equipped one cannot (1 is not > 1).
            if ((!mCopyData.equipped && mCopyData.stock - mUsedNumber > 0) || (mCopyData.equipped && mCopyData.stock - mUsedNumber > 1))
                MainPanel.instance.BlackSmithPanel.SelectMaterialToBreak(this);
        }

    }

}
