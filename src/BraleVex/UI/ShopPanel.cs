/*
 * The shop panel, with four tabs. Start wires each tab's toggle to refresh its tab when it is
 * switched on. Init marks the panel initialized and initializes the flash market. Each OnEnable
 * after Init restores the toggles to the current tab and refreshes it. Refresh frees the pooled
 * item views, switches between the scroll view, flash market and ad item, then obtains one view
 * per bundle, chest or normal pack under the scroll content. The chest popups are created from
 * their prefabs on first use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;
using Utilities.Pattern.UI;

namespace BraleVex.UI
{
    public class ShopPanel : BraleVexBasePanel
    {
        public enum ShopTab
        {
            Bundle,
            Chest,
            Flash,
            Gem
        }

        [SerializeField] private Tab mTabBundle, mTabChest, mTabFlash, mTabGem;
        [SerializeField] private ScrollRect mScrollView;
        [SerializeField] private FlashMarketPanel mFlashMarket;
        [SerializeField] private ShopItemAds mShopItemAds;

        [Header("Buildin Prefabs")]
        [SerializeField] private List<ShopItemBundle> mShopItemBundles;
        [SerializeField] private List<ShopItemChest> mShopItemChests;
        [SerializeField] private List<ShopItemNormalPack> mShopItemNormalPacks;

        [Header("*Sub Panel/Popup")]
        [SerializeField] private ChestInfoPopup mChestInfoPopup;
        [SerializeField] private ChestOpenPopup mChestOpenPopup;

        /// <summary>
        /// The tab shown on the next OnEnable; it defaults to Bundle, and every Refresh updates it.
        /// </summary>
        ShopTab mCurrentTab = ShopTab.Bundle;
        /// <summary>
        /// OnEnable does nothing until Init has run and set this flag.
        /// </summary>
        bool mInitialized;
        ShopItemGroup shopGroup => GameData.getInstance().shopItemGroup;

        public ShopTab CurrentTab => mCurrentTab;
        public Tab TabChest => mTabChest;
        public ShopItemAds ShopItemAds => mShopItemAds;
        public ChestInfoPopup ChestInfoPopup => mChestInfoPopup;
        public ChestOpenPopup ChestOpenPopup => mChestOpenPopup;

        private void OnEnable()
        {
            if (!mInitialized)
                return;

            // Setting isOn calls a tab's listener only when the value changes, so the explicit
            // Refresh below still refreshes a tab whose toggle was already on.
            mTabBundle.isOn = mCurrentTab == ShopTab.Bundle;
            mTabChest.isOn = mCurrentTab == ShopTab.Chest;
            mTabFlash.isOn = mCurrentTab == ShopTab.Flash;
            mTabGem.isOn = mCurrentTab == ShopTab.Gem;

            Refresh(mCurrentTab);
        }

        void Start()
        {
            AddTabListener(mTabBundle, ShopTab.Bundle);
            AddTabListener(mTabChest, ShopTab.Chest);
            AddTabListener(mTabFlash, ShopTab.Flash);
            AddTabListener(mTabGem, ShopTab.Gem);
        }

        internal override void Init()
        {
            base.Init();
            mInitialized = true;
            mFlashMarket.Init();
        }

        internal void SetInitialTab(ShopTab pTab)
        {
            // This only stores the tab; it appears on the next OnEnable, so it is called before
            // the panel is shown.
            mCurrentTab = pTab;
        }

        public void ShowChestDetailPopup(ChestData pData)
        {
            // The first call replaces the prefab reference with an instance; later calls reuse
            // that instance.
            CreatePopup(ref mChestInfoPopup);
            mChestInfoPopup.Init(pData);
            PushPanelToTop(mChestInfoPopup);
        }

        public void ShowChestOpenPopup(List<RewardInfo> pRewards, int pChestType)
        {
            CreatePopup(ref mChestOpenPopup);
            mChestOpenPopup.Init(pRewards, pChestType);
            PushPanelToTop(mChestOpenPopup);
        }

        // The chest on the chest tab that opens for free now (null if none does).
        public ShopItemChest GetFreeChest()
        {
            foreach (ShopItemChest item in mShopItemChests)
            {
                // A chest counts only while its item is active and its data reports that it is
                // free now; the first match is returned.
                if (item.gameObject.activeSelf && item.Data.IsFreeNow())
                {
                    return item;
                }
            }
            return null;
        }

        private void AddTabListener(Tab pTab, ShopTab pShopTab)
        {
            pTab.onValueChanged.AddListener(
            delegate (bool isOn)
            {
                // Only the switch to on refreshes; the tab turned off in the same change gets
                // false and is ignored.
                if (isOn)
                    Refresh(pShopTab);
            });
        }

        // The flash tab shows the flash market; the others list their items in the scroll view
        // (the gem tab: the free gems for an ad, then the normal packs).
        private void Refresh(ShopTab pTab)
        {
            // Recorded so that re-enabling the panel reopens this tab.
            mCurrentTab = pTab;

            // All three pools are freed whatever the tab, and only the chosen tab's list is filled
            // again.
            mShopItemBundles.Free();
            mShopItemChests.Free();
            mShopItemNormalPacks.Free();
            mScrollView.SetActive(pTab != ShopTab.Flash);
            mFlashMarket.SetActive(pTab == ShopTab.Flash);
            mShopItemAds.SetActive(pTab == ShopTab.Gem);

            // Flash has no case: the flash market shows its own content, and that market was
            // initialized in Init.
            switch (pTab)
            {
                case ShopTab.Bundle:
                    foreach (BundleData bundle in shopGroup.GetBundles(true))
                    {
                        mShopItemBundles.Obtain(mScrollView.content).Init(bundle);
                    }
                    break;
                case ShopTab.Chest:
                    foreach (ChestData chest in shopGroup.GetChests())
                    {
                        mShopItemChests.Obtain(mScrollView.content).Init(chest);
                    }
                    break;
                case ShopTab.Gem:
                    foreach (NormalPackData pack in shopGroup.GetNormalPacks(true))
                    {
                        mShopItemNormalPacks.Obtain(mScrollView.content).Init(pack);
                    }
                    break;
            }
        }

        private void CreatePopup<T>(ref T pPopup) where T : PanelController
        {
            // Only while the field still points at a prefab asset is an instance made: it is
            // created under this panel, hidden, initialized and written back through the ref.
            if (pPopup.gameObject.IsPrefab())
            {
                pPopup = Instantiate(pPopup, transform);
                pPopup.SetActive(false);
                pPopup.Init();
            }
        }
    }
}
