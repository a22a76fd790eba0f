/*
 * Shows a running event's name and description, and updates its remaining time once a second while
 * the popup is enabled. Its button closes the popup and opens the event market.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class EventNewsPopup : BraleVexBasePanel
    {
        [SerializeField] private TextMeshProUGUI mTxtName;
        [SerializeField] private TextMeshProUGUI mTxtDescription;
        [SerializeField] private TextMeshProUGUI mTxtCountdown;
        [SerializeField] private Button mBtnGoToShop;

        int mEvent;

        void Start()
        {
            mBtnGoToShop.onClick.AddListener(OnBtnGoToShop_Pressed);
        }

        private void OnEnable()
        {
            // Each enabling starts a fresh countdown. Deactivating the object stops its
            // coroutines, so countdowns do not pile up across openings.
            StartCoroutine(IE_Countdown());
        }

        // pEvent: the running event (1..5, GameEvent.EVENT_*), named in the localization from EVENT_NAME_1 on.
        public void Init(int pEvent)
        {
            mEvent = pEvent;
            // The localization ids run in order from EVENT_NAME_1: event 3 reads EVENT_NAME_1 + 2,
            // the third name.
            mTxtName.text = Localization.Get(Localization.EVENT_NAME_1 + pEvent - 1);
            mTxtDescription.text = Localization.Get(Localization.EVENT_DESCRIPTION_1 + pEvent - 1);
        }

        private IEnumerator IE_Countdown()
        {
            var updateInterval = new WaitForSeconds(1);
            while (true)
            {
                mTxtCountdown.text = Localization.Get(Localization.TIME_LEFT) + ": " + TimeHelper.FormatDayHHMMss(ServerManager.GetCountdownOfEvent(mEvent));
                yield return updateInterval;
            }
        }

        void OnBtnGoToShop_Pressed()
        {
            // Back closes this popup before the market panel is opened.
            Back();
            MainPanel.instance.ShowEventMarketPanel();
        }
    }
}
