/*
 * A popup offering three tickets of one mode for 50 gems. It can be bought only while the player
 * has no tickets of that mode left. Pressing buy tries the gem payment, adds the tickets only if
 * the payment succeeds, and then closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class BattleTicketPopup : BraleVexBasePanel
    {
        [SerializeField] Image mImgRewardIcon;
        [SerializeField] TMPro.TextMeshProUGUI mTxtAmount;
        [SerializeField] BuyButtonTMP mBtnBuy;

        int mMode;

        void Start()
        {
            mBtnBuy.onClick.AddListener(BtnBuy_Pressed);
        }

        public void Init(int pMode)
        {
            mMode = pMode;

            mTxtAmount.text = "x" + 3.ToString();
            mImgRewardIcon.sprite = GeneralSetting.instance.GetSpecialTicketIcon(pMode);
            mBtnBuy.txtPrice.text = 50.ToString();

            mBtnBuy.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(1);

            // The buy button is enabled only when the mode's ticket total is zero or below.
            mBtnBuy.enabledExt = GameData.getInstance().arenaGroup.GetTotalTicket(mMode) <= 0;
        }

        void BtnBuy_Pressed()
        {
            GameData lGame = GameData.getInstance();
            // A failed gem payment adds nothing, but the button is still disabled and the popup
            // still closes.
            if (lGame.currencyGroup.payGem(50))
            {
                lGame.arenaGroup.AddTicket(mMode, 3);
            }

            mBtnBuy.enabledExt = false;

            Back();
        }
    }
}
