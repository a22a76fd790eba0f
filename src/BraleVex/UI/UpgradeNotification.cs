/*
 * Shows or hides a badge image according to whether the current game mode has an upgradable hero.
 * It rechecks on currency-change events for that mode's base currency. The listener is added in
 * Start and removed in OnDestroy.
 */
using ralderix;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex.UI
{
    public class UpgradeNotification : MonoBehaviour
    {
        private Image mImage;

        internal bool canUpgrade;

        private float mLastCheck;

        void Start()
        {
            mImage = GetComponent<Image>();

            RGame.addListener<CurrencyChangeEvent>(onCurrencyChanged);
        }

        void OnDestroy()
        {
            RGame.removeListener<CurrencyChangeEvent>(onCurrencyChanged);
        }

        /// <summary>
        /// Events for other currencies are ignored. Checks closer than 0.25 seconds apart are also
        /// dropped: after a check at 10.0, an event at 10.2 is skipped, so the badge keeps its old
        /// state until a later qualifying event.
        /// </summary>
        private void onCurrencyChanged(CurrencyChangeEvent pEvent)
        {
            if (GameData.getInstance().CurrentGameMode().getBaseCurrencyId() == pEvent.currencyId)
            {
                if (Time.time - mLastCheck < 0.25f)
                {
                    return;
                }

                mLastCheck = Time.time;

                canUpgrade = GameData.getInstance().CurrentGameMode().HasUpgradableHero();
                mImage.enabled = canUpgrade;
            }
        }
    }
}
