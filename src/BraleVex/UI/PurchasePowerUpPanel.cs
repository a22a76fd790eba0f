/*
 * Offers one power-up, the one behind the button that opened it. setData fills the icon, name,
 * description, duration and buy button from that button's data. The buy handler claims the
 * power-up and closes the panel on success. While enabled, the panel listens for currency changes,
 * so the buy button's enabled state follows the balance of the power-up's currency.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ralderix;
using Utilities.Common;

namespace BraleVex.UI
{
    public class PurchasePowerUpPanel : BraleVexBasePanel
    {
        [SerializeField] private Image mImgIcon;
        [SerializeField] private TextMeshProUGUI mTxtName;
        [SerializeField] private TextMeshProUGUI mTxtDescription;
        [SerializeField] private TextMeshProUGUI mTxtDuration;
        public BuyButtonTMP btnBuy;

        /// <summary>
        /// The button whose power-up is shown; it stays null until setData runs, which is why the
        /// currency handler checks it.
        /// </summary>
        UsePowerUpButton mButton;

        void Start()
        {
            btnBuy.onClick.AddListener(OnBtnBuy_Pressed);
        }

        private void OnEnable()
        {
            RGame.addListener<CurrencyChangeEvent>(OnCurrencyChanged);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            RGame.removeListener<CurrencyChangeEvent>(OnCurrencyChanged);
        }

        public void setData(UsePowerUpButton pButton)
        {
            mButton = pButton;
            PowerUpData data = mButton.Data;

            mImgIcon.sprite = data.GetIcon();
            mTxtName.text = data.GetName();
            mTxtDescription.text = data.GetDescription();
            mTxtDuration.text = TimeHelper.FormatHHMMss(data.GetDuration());

            // With stock left, the button shows a localized word and hides the currency icon;
            // otherwise it shows the default price with the icon of its currency.
            if (data.stockNumber > 0)
            {
                btnBuy.txtPrice.text = Localization.Get(201).ToUpper();
                btnBuy.ActiveIcon(false);
            }
            else
            {
                btnBuy.txtPrice.text = data.baseData.defaultPrice.ToString();
                btnBuy.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon((int)data.baseData.currencyId);
                btnBuy.ActiveIcon(true);
            }
            btnBuy.enabledExt = data.CanBuyOrUse();
        }

        // Uses one from stock, else pays its price; either way the power-up runs for its duration.
        void OnBtnBuy_Pressed()
        {
            // A null result from Claim means nothing was used or bought, and the panel stays open.
            if (mButton.Data.Claim() != null)
            {
                Back();
            }
        }

        void OnCurrencyChanged(CurrencyChangeEvent e)
        {
            // Only a change in the power-up's own currency rechecks CanBuyOrUse.
            if (mButton != null && e.currencyId == mButton.Data.baseData.currencyId)
            {
                btnBuy.enabledExt = mButton.Data.CanBuyOrUse();
            }
        }
    }
}
