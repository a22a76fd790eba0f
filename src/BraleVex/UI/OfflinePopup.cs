/*
 * Shows the gold earned while away and the stage reached. On collect it adds that gold to the
 * player's gold, plays the currency effect from the button and closes. Init must run before the
 * button is pressed, because the handler adds the amount it stored.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ralderix;

namespace BraleVex.UI
{
    public class OfflinePopup : BraleVexBasePanel
    {
        [SerializeField] private TextMeshProUGUI mTxtGold;
        [SerializeField] private TextMeshProUGUI mTxtStage;
        [SerializeField] private Button mBtnCollect;

        BigNumberAlpha mGold;

        void Start()
        {
            mBtnCollect.onClick.AddListener(OnBtnCollect_Pressed);
        }

        public void Init(BigNumberAlpha pGold, int pStage)
        {
            mGold = pGold;
            mTxtGold.text = "+" + pGold.GetKKKString();
            mTxtStage.text = pStage.ToString();
        }

        void OnBtnCollect_Pressed()
        {
            GameData.getInstance().currencyGroup.addCurrency(GameData.CURRENCY_ID_GOLD, mGold);
            UIFXManager.instance.PlayCurrencyFX(GameData.CURRENCY_ID_GOLD, mGold, mBtnCollect.transform);
            Back();
        }
    }
}
