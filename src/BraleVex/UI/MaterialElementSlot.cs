/*
 * Shows one element material of a given rarity, with how many remain, and lets the player pick it
 * for crafting. Init records the stock and draws the tile. CheckQuantity subtracts the number
 * already placed and greys out and disables the tile once none are left. Pressing the button
 * passes the slot to BlackSmithPanel.SelectElementToCraft.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Utilities.Common;

namespace BraleVex.UI
{
    public class MaterialElementSlot : MonoBehaviour
    {
        [SerializeField] Image mImgRarityBg;
        [SerializeField] Image mImgIcon;

        [SerializeField] TextMeshProUGUI mTxtValue;

        [SerializeField] ExtButton mBtnSelect;

        [SerializeField] TextMeshProUGUI mTxtQuantity;

        public int rarity { get; private set; }
        public int value { get; private set; }
        public int quantity { get; private set; }
        public int usedNumber { get; private set; }
        public ExtButton BtnSelect { get { return mBtnSelect; } }

        void OnEnable()
        {
            mBtnSelect.onClick.AddListener(OnBtnSelect_Pressed);
        }

        void OnDisable()
        {
            mBtnSelect.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// The value is stored but its text is hidden. Zero stock disables the button and applies
        /// the grey material to the background.
        /// </summary>
        public void Init(int pRarity, int pValue, int pQuantity)
        {
            rarity = pRarity;
            value = pValue;
            mImgIcon.sprite = GeneralSetting.instance.GetElementIcon(pRarity);
            mImgRarityBg.sprite = GeneralSetting.instance.GetRarityBoxBg(pRarity);
            mTxtValue.SetActive(false);
            mTxtQuantity.text = "x" + pQuantity; ;
            quantity = pQuantity;

            mImgIcon.SetNativeSize();

            mBtnSelect.enabledExt = pQuantity > 0;
            mImgRarityBg.material = pQuantity > 0 ? null : GeneralSetting.instance.greyMat;
        }

        /// <summary>
        /// The stock itself is unchanged, and only the display reflects usage. For example,
        /// quantity 5 with 5 used shows "x0", disables the button and greys the background.
        /// </summary>
        public void CheckQuantity(int pUsedNumber)
        {
            usedNumber = pUsedNumber;

            mBtnSelect.enabledExt = quantity - pUsedNumber > 0;
            mImgRarityBg.material = quantity - pUsedNumber > 0 ? null : GeneralSetting.instance.greyMat;
            mTxtQuantity.text = "x" + (quantity - pUsedNumber);
        }

        /// <summary>
        /// Forwards the press without checking the remaining count.
        /// </summary>
        void OnBtnSelect_Pressed()
        {
            MainPanel.instance.BlackSmithPanel.SelectElementToCraft(this);
        }
    }

}
