/*
 * A button for one power-up. It shows the icon, greyed while locked, and the stock count, and it
 * opens the purchase panel when the power-up is unlocked. It redraws itself on the data's onUsed
 * and onUnlocked events.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex.UI
{
    public class UsePowerUpButton : MonoBehaviour
    {
        public Image icon;
        [SerializeField] private Button mBtnUse;
        [SerializeField] private TextMeshProUGUI mTxtStock;

        PowerUpData mData;

        public PowerUpData Data => mData;

        void Start()
        {
            mBtnUse.onClick.AddListener(OnBtnUse_Pressed);
        }

        public void setData(PowerUpData pData)
        {
            // Unsubscribes from the previous power-up first, so a reused button is not redrawn by
            // the old one's events.
            if (mData != null)
            {
                mData.onUsed -= Refresh;
                mData.onUnlocked -= Refresh;
            }
            mData = pData;
            mData.onUsed += Refresh;
            mData.onUnlocked += Refresh;
            Refresh();
        }

        void Refresh()
        {
            icon.sprite = mData.GetIcon();
            icon.material = mData.Unlocked ? null : GeneralSetting.instance.greyMat;
            // A stock of 3 shows "x3"; a stock of 0 or less leaves the label empty.
            mTxtStock.text = mData.stockNumber > 0 ? "x" + mData.stockNumber : "";
            // A locked power-up also makes the button non-interactable, in addition to the check
            // in the click handler.
            mBtnUse.interactable = mData.Unlocked;
        }

        // A locked power-up can't be bought or used; an unlocked one opens the panel that buys and uses it.
        void OnBtnUse_Pressed()
        {
            if (mData.Unlocked)
            {
                MainPanel.instance.showPurchasePowerUpPanel(this);
            }
        }
    }
}
