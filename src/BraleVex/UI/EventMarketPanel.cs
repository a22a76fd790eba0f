/*
 * Lists one event's deals in two tabs and shows how long the event has left. Init() marks the
 * panel ready and switches on the Special tab, and Init(int) picks the event and its currency.
 * Toggling a tab, or enabling an initialized panel, rebuilds the scroll content for that tab. Each
 * rebuild frees three pools of item views, refills them from the event's deals filtered by tab,
 * and starts a once-per-second countdown coroutine if none is running.
 */
using ralderix;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class EventMarketPanel : BraleVexBasePanel
    {
        [SerializeField] private Tab mTabSpecial, mTabGem;
        [SerializeField] private CurrencyShow mCurrencyShow;
        [SerializeField] private ScrollRect mScrollView;
        [SerializeField] private TextMeshProUGUI mTxtCountdown;
        [SerializeField] private LeftHorizontalScrollViewSnap mScrollviewSnap;

        [Header("Buildin Prefabs")]
        [SerializeField] protected List<ShopItemNormalPack> mShopItemNormalPacks;
        [SerializeField] protected List<ShopItemBundle> mShopItemBundles;
        [SerializeField] protected List<ShopItemBundle> mSHopItemEasters;
        bool mInitialized, mTimeCouting;
        /// <summary>
        /// Kept across hides, so OnEnable reopens the last tab. SetInitialTab changes it before the
        /// panel is shown.
        /// </summary>
        ShopTab mCurrentTab = ShopTab.Special;
        int mEvent;
        public enum ShopTab
        {
            Special = 1,
            GemAndCrystal = 2
        }
        GameData mGameData => GameData.getInstance();
        ShopItemGroup shopGroup => mGameData.shopItemGroup;

        private void OnEnable()
        {
            // Unity stops a coroutine when its GameObject is deactivated. The flag is cleared here
            // so that Refresh can start the countdown again.
            mTimeCouting = false;
            if (!mInitialized)
                return;

            mTabSpecial.isOn = mCurrentTab == ShopTab.Special;
            mTabGem.isOn = mCurrentTab == ShopTab.GemAndCrystal;

            Refresh(mCurrentTab);
        }

        void Start()
        {
            mTabSpecial.onValueChanged.AddListener(
            delegate (bool isOn)
            {
                if (isOn)
                    Refresh(ShopTab.Special);
            });

            mTabGem.onValueChanged.AddListener(
            delegate (bool isOn)
            {
                if (isOn)
                    Refresh(ShopTab.GemAndCrystal);
            });
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        internal override void Init()
        {
            mInitialized = true;
            mTabSpecial.isOn = true;
        }
        public void Init(int pEvent)
        {
            mEvent = pEvent;
            int cur = LogicGeneral.GetRelevantCurrency(mEvent);
            mCurrencyShow.Init(cur);
        }

        private void Refresh(ShopTab pTab)
        {
            mCurrentTab = pTab;
            var dataList = shopGroup.GetEventDeals(mEvent);
            RectTransform[] mRects = new RectTransform[dataList.Count];

            mSHopItemEasters.Free();
            mShopItemNormalPacks.Free();
            mShopItemBundles.Free();
            for (int i = 0; i < dataList.Count; i++)
            {
                if (dataList[i] is NormalPackData)
                {
                    var item = dataList[i] as NormalPackData;
                    // For an enum, GetHashCode returns its underlying value, so this compares
                    // tabEvent with 1 for Special or 2 for GemAndCrystal.
                    if (item.baseData.tabEvent == pTab.GetHashCode())
                    {
                        var itemUI = mShopItemNormalPacks.Obtain(mScrollView.content);
                        itemUI.Init(item);
                        mRects[i] = itemUI.GetRect();
                        itemUI.SetActive(true);
                    }

                }
                else if (dataList[i] is BundleData)
                {
                    var item = dataList[i] as BundleData;

                    if (item.baseData.tabEvent == pTab.GetHashCode())
                    {
                        var type = item.baseData.EventType;
                        // Bundles with EventType 3 use the mSHopItemEasters list and other bundles
                        // use the normal bundle list. Both kinds are moved to the front of the
                        // content, so bundles sit before normal packs and appear in reverse order
                        // of the deal list.
                        if (type == 3)
                        {
                            ShopItemBundle normalPackUI = mSHopItemEasters.Obtain(mScrollView.content);
                            normalPackUI.Init(item);
                            mRects[i] = normalPackUI.GetRect();
                            normalPackUI.SetActive(true);

                            normalPackUI.transform.SetAsFirstSibling();
                        }
                        else
                        {
                            ShopItemBundle normalPackUI = mShopItemBundles.Obtain(mScrollView.content);
                            normalPackUI.Init(item);
                            mRects[i] = normalPackUI.GetRect();
                            normalPackUI.SetActive(true);
                            normalPackUI.transform.SetAsFirstSibling();
                        }

                    }
                }
            }
            RunCountdown();
        }
        private void RunCountdown()
        {
            // Skips when a countdown is already running, and also when the object is inactive,
            // because a coroutine can't start there.
            if (!mTimeCouting && gameObject.activeSelf)
                StartCoroutine(IE_Countdown());
        }
        private IEnumerator IE_Countdown()
        {
            var updateInterval = new WaitForSeconds(1);
            var sb = new StringBuilder();
            mTimeCouting = true;
            while (true)
            {
                sb.Clear();
                // Reads the remaining time on every tick, so the label stays current. The loop
                // never ends on its own and runs until the coroutine is stopped.
                float remain = (float)ServerManager.GetCountdownOfEvent(mEvent);
                mTxtCountdown.text = sb.Append(Localization.Get(166)).Append(": ").Append(TimeHelper.FormatDayHHMMss(remain)).ToString();
                yield return updateInterval;
            }
        }
        private void OnEventCurrencyChanged(CurrencyChangeEvent e)
        {

        }

        /// <summary>
        /// Only stores the tab; it takes effect the next time OnEnable runs on an initialized
        /// panel.
        /// </summary>
        internal void SetInitialTab(ShopTab pTab)
        {
            mCurrentTab = pTab;
        }
    }
}
