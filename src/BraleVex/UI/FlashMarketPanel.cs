/*
 * Shows the current flash deals with a countdown and a refresh button priced in currency 1. Init
 * must run first: until then OnEnable and OnDisable do nothing. After Init, they subscribe and
 * unsubscribe the currency-change and new-deals handlers as a pair. Refresh rebuilds the deal
 * views from a pool, updates the scroll snap, the refresh price and whether the button can be
 * pressed, and starts the countdown if needed.
 */
using ralderix;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class FlashMarketPanel : BraleVexBasePanel
    {
        [SerializeField] private CurrencyShow mCurrencyShow;
        [SerializeField] private ScrollRect mScrollView;
        [SerializeField] private BuyButtonTMP mBtnRefresh;
        [SerializeField] private TextMeshProUGUI mTxtCountdown;
        [SerializeField] private LeftHorizontalScrollViewSnap mScrollviewSnap;

        [Header("Buildin Prefabs")]
        [SerializeField] protected ShopItemFlash mShopItemFlashPrefab;

        CustomPool<ShopItemFlash> mShopItemPool;
        bool mInitialized, mTimeCouting;
        GameData mGameData => GameData.getInstance();
        ShopItemGroup shopGroup => mGameData.shopItemGroup;

        private void OnEnable()
        {
            if (!mInitialized)
                return;
            RGame.addListener<CurrencyChangeEvent>(OnGemChanged);
            shopGroup.onStartNewFlashDeals += OnStartNewDeals;
            mTimeCouting = false;
            Refresh();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (!mInitialized)
                return;
            RGame.removeListener<CurrencyChangeEvent>(OnGemChanged);
            shopGroup.onStartNewFlashDeals -= OnStartNewDeals;
        }

        void Start()
        {
            mBtnRefresh.onClick.AddListener(OnBtnRefresh_Pressed);
        }

        internal override void Init()
        {
            mInitialized = true;
            mCurrencyShow.Init(1);
            mBtnRefresh.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(1, true);
        }

        void OnBtnRefresh_Pressed()
        {
            // Redraws only when RefreshFlashDeals reports that the refresh happened.
            if (shopGroup.RefreshFlashDeals())
                Refresh();
        }

        private void Refresh()
        {
            // The pool is created on first use with three prefab instances under the scroll
            // content. ReleaseAll then frees every view before one view is spawned per pack.
            if (mShopItemPool == null)
                mShopItemPool = new CustomPool<ShopItemFlash>(mShopItemFlashPrefab, 3, mScrollView.content);
            mShopItemPool.ReleaseAll();
            var flashPacks = shopGroup.GetFlashPacks(true);
            RectTransform[] mRects = new RectTransform[flashPacks.Count];
            for (int i = 0; i < flashPacks.Count; i++)
            {
                var item = mShopItemPool.Spawn();
                item.Init(flashPacks[i]);
                mRects[i] = item.GetRect();
            }

            mScrollviewSnap.Init(mRects);

            mBtnRefresh.txtPrice.text = shopGroup.GetRefreshFlashCost().ToString();
            mBtnRefresh.enabledExt = shopGroup.CanRefreshFlash();

            RunCountdown();
        }

        private void RunCountdown()
        {
            // Uses the same guard as EventMarketPanel: one countdown at a time, and only on an
            // active object. OnEnable clears the flag.
            if (!mTimeCouting && gameObject.activeSelf)
                StartCoroutine(IE_Coutdown());
        }

        private IEnumerator IE_Coutdown()
        {
            var updateInterval = new WaitForSeconds(0.5f);
            mTimeCouting = true;
            while (true)
            {
                // Updated every half second until the coroutine stops.
                mTxtCountdown.text = TimeHelper.FormatHHMMss(shopGroup.GetFlashRemainDuration());
                yield return updateInterval;
            }
        }

        private void OnGemChanged(CurrencyChangeEvent e)
        {
            // Only a change of currency 1, the refresh currency, re-checks the refresh button.
            if (e.currencyId == 1)
                mBtnRefresh.enabledExt = shopGroup.CanRefreshFlash();
        }

        private void OnStartNewDeals()
        {
            Refresh();
        }
    }
}
