/*
 * Shows a crafting result slot: an element of one rarity with an optional count. Init shows an
 * empty placeholder background with the icon and button off. SetRarity switches to that rarity's
 * background and element icon and zeroes the count, and SetQuantity writes the count. Start makes
 * the icon and background half transparent. CompareTo uses the same ordering as the crafting
 * slots.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace BraleVex.UI
{
    public class ProductElementSlot : MonoBehaviour, System.IComparable<ProductElementSlot>
    {
        [SerializeField] Image mImgIcon;
        [SerializeField] Image mImgRarityBg;

        [SerializeField] TextMeshProUGUI mTxtQuantity;

        [SerializeField] ExtButton mBtnSelect;

        public int rarity { get; private set; }
        public int quantity { get; private set; }

        /// <summary>
        /// Runs once before the first frame and sets alpha 0.5 on both images, whatever sprites are
        /// assigned later.
        /// </summary>
        void Start()
        {
            Color semiTransparent = Color.white;
            semiTransparent.a = 0.5f;

            mImgIcon.color = semiTransparent;
            mImgRarityBg.color = semiTransparent;
        }

        public void Init()
        {
            rarity = -1;
            mImgRarityBg.sprite = GeneralSetting.instance.GetCommonIcon("graphCraft02C");
            mImgIcon.enabled = false;
            mBtnSelect.enabled = false;
            mTxtQuantity.text = "";
        }

        /// <summary>
        /// Rarity -1 hides the icon and requests the background for rarity -1. Any other rarity
        /// shows its element icon at native size.
        /// </summary>
        public void SetRarity(int pRarity)
        {
            rarity = pRarity;
            quantity = 0;

            if (rarity != -1)
            {
                mImgIcon.enabled = true;
                mImgRarityBg.sprite = GeneralSetting.instance.GetRarityBoxBg(pRarity);
                mImgIcon.sprite = GeneralSetting.instance.GetElementIcon(pRarity);
                mTxtQuantity.text = "";
                mImgIcon.SetNativeSize();
            }
            else
            {
                mImgIcon.enabled = false;
                mImgRarityBg.sprite = GeneralSetting.instance.GetRarityBoxBg(-1);
                mTxtQuantity.text = "";
            }
        }

        /// <summary>
        /// Zero or a negative count leaves the text blank, and 3 shows "x3".
        /// </summary>
        public void SetQuantity(int pQuantity)
        {
            quantity = pQuantity;

            if (pQuantity <= 0)
            {
                mTxtQuantity.text = "";
                return;
            }

            mTxtQuantity.text = string.Format("x{0}", pQuantity);
        }

        /// <summary>
        /// Slots with a rarity come before -1 slots, higher rarity first, then larger quantity
        /// first.
        /// </summary>
        public int CompareTo(ProductElementSlot other)
        {
            if (rarity != -1)
            {
                if (rarity == other.rarity)
                    return other.quantity.CompareTo(quantity);
                else
                    return other.rarity.CompareTo(rarity);
            }
            else
                return 1;
        }
    }

}
