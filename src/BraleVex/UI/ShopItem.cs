/*
 * Base view for shop entries. It holds the shared labels, images and buy button, wires the button
 * in Start to a virtual handler, and caches its RectTransform for scroll layouts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex.UI
{
    public class ShopItem : MonoBehaviour
    {
        [SerializeField] protected RectTransform mItemShowcase;
        [SerializeField] protected TextMeshProUGUI mTxtName;
        [SerializeField] protected BuyButtonTMP mBtnBuy;
        [SerializeField] protected Image mImgBoxBG;
        [SerializeField] protected Image mImgItemIcon;
        [SerializeField] protected TextMeshProUGUI mTxtQuantity;
        [SerializeField] protected TextMeshProUGUI mTxtStoreStock;
        [SerializeField] protected TextMeshProUGUI mTxtNote;
        RectTransform mRect;

        public BuyButtonTMP BtnBuy => mBtnBuy;

        protected virtual void Start()
        {
            mBtnBuy.onClick.AddListener(OnBtnBuy_Pressed);
        }

        public virtual void SetName(string pName)
        {
            mTxtName.text = pName;
        }

        internal RectTransform GetRect()
        {
            if (mRect == null)
            {
                mRect = GetComponent<RectTransform>();
            }
            return mRect;
        }

        /// <summary>
        /// Does nothing here; subclasses override it to react to the buy button.
        /// </summary>
        protected virtual void OnBtnBuy_Pressed()
        {
        }

        /// <summary>
        /// Compares the sprite by reference against GeneralSetting.sptShopItemIcons. A match
        /// returns false, and any other sprite returns true.
        /// </summary>
        protected bool IsIconNeedBox(Sprite pSrite)
        {
            foreach (var item in GeneralSetting.instance.sptShopItemIcons)
            {
                if (item == pSrite)
                    return false;
            }
            return true;
        }
    }
}
