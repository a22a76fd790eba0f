/*
 * Shop entry that trades a rewarded ad for gems. Enabling the object refreshes the labels and the
 * watch button. A button press, or ShowAdsImediately, shows the ad. A successful ad adds 10 gems,
 * uses up a reward chance through the shop item group, plays the currency effect and refreshes the
 * view.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;

namespace BraleVex.UI
{
    public class ShopItemAds : MonoBehaviour
    {
        public TextMeshProUGUI mTxtName;
        public TextMeshProUGUI mTxtQuantity;
        public Image mImgIcon;
        public ExtButton mBtnWatchAds;

        GameData GameData { get => GameData.getInstance(); }
        /// <summary>
        /// Reads the shared GameData on every access, so each Refresh shows the current remaining
        /// count.
        /// </summary>
        int TotalChances { get => GameData.shopItemGroup.RemainedAdRewards; }

        void Start()
        {
            mBtnWatchAds.onClick.AddListener(OnBtnWatchAds_Pressed);
        }
        void OnEnable()
        {
            Refresh();
        }

        void Refresh()
        {
            mTxtName.text = string.Format(Localization.Get(174), 10);
            // Remaining chances are shown against a fixed total of 5, e.g. 3 left reads "3/5".
            mTxtQuantity.text = string.Format("{0}/{1}", TotalChances, 5);
            // The button works only while a chance remains and a rewarded ad is loaded, and the
            // bubble effect below follows this state.
            mBtnWatchAds.enabledExt = TotalChances > 0 && AdsHelper.IsRewardedAdReady();
            mBtnWatchAds.transform.localScale = Vector3.one;

            if (mBtnWatchAds.enabledExt == true)
            {
                LeanFX.instance.Cancel(mBtnWatchAds);
                LeanFX.instance.BubbleLightLoop(mBtnWatchAds.transform, bubbleScale: 1f);
            }
            else
            {
                LeanFX.instance.Cancel(mBtnWatchAds);
            }
        }

        void OnBtnWatchAds_Pressed()
        {
            // Readiness is checked again here because ShowAdsImediately reaches this method
            // without going through the button's enabled state.
            if (AdsHelper.IsRewardedAdReady() == false)
            {
                return;
            }

            AdsHelper.ShowAdRewarded(delegate (bool result)
            {
                if (result == true)
                {
                    GameData.currencyGroup.addGem(10);
                    GameData.shopItemGroup.GetFreeReward();
                    UIFXManager.instance.PlayCurrencyFX(1, mImgIcon.transform, true);
                    FirebaseManager.LogEvent("ads_watched_from_free_gem", false);
                    Refresh();

                }
            });
        }
        internal void ShowAdsImediately()
        {
            OnBtnWatchAds_Pressed();
        }
    }
}
