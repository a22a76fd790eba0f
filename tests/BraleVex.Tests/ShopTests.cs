using System;
using System.Collections.Generic;
using System.Linq;
using BraleVex.UI;
using EasyMobile;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BraleVex.Tests
{
    // The shop as the player uses it: its items' buy buttons, the chests, the ads for free gems and chest
    // progress, the event market and the battle tickets, on the game data the start builds from the shipped files.
    public class ShopTests : GameTest
    {
        private static readonly string[] sPanels = { "mShopPanel", "mFlashMarket", "mChestInfoPopup", "mChestOpenPopup",
            "mRewardsPopup", "mMessagePopup", "mEventNewsPopup", "mEventMarketPanel", "mBattlTicketPopup", "mMileStonePopup",
            "mBattleGatePanel", "mBattleModePanel" };

        private GameData mData;
        private CurrencyGroup Currency => mData.currencyGroup;
        private ShopItemGroup Shop => mData.shopItemGroup;
        private ShopPanel ShopPanel => MainPanel.instance.ShopPanel;
        private int Gems => Currency.GetNumberValue(CurrencyId.GEM);
        private int Crystals => Currency.GetNumberValue(CurrencyId.CRYSTAL);

        [Fact]
        public void BundleBoughtWithGemsGivesItsRewardsUpToItsLimit()
        {
            StartShop(150);
            OpenShop(ShopPanel.ShopTab.Bundle);
            ShopItemBundle special = Item<ShopItemBundle>("Special Bundle");

            Press(special.BtnBuy);

            Assert.Equal(50, Gems);
            Assert.Equal(500, Crystals);
            Assert.Equal(2, Shop.GetChestQuantity(1));
            Assert.IsType<RewardsPopup>(MainPanel.instance.topPanel);
            Assert.False(special.BtnBuy.interactable); // one to a player: bought

            // a bundle given as a reward is held in its stock, counted by its id
            LogicGeneral.CollectReward(new RewardInfo(RewardInfo.TYPE_BUNDLE_PACK, 15, 2, 0));
            Assert.Equal(2, Shop.GetBundleQuantity(15));
            Assert.Equal(0, Shop.GetBundleQuantity(16)); // the hero bundle, none held
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void NormalPackBoughtWithGems()
        {
            StartShop(40);
            Advertising.TestMakeRewardedAdReady();
            OpenShop(ShopPanel.ShopTab.Gem);
            Button bag = Item<ShopItemNormalPack>("Bag of Crystals").BtnBuy;
            Assert.False(bag.interactable); // 50 gems

            // the buy buttons follow the gems at once: ten from an ad, then the bag's price
            Press(ShopPanel.ShopItemAds.mBtnWatchAds);
            Advertising.TestCompleteShownRewardedAd();
            Press(bag);

            Assert.Equal(0, Gems);
            Assert.Equal(500, Crystals);
            Assert.IsType<RewardsPopup>(MainPanel.instance.topPanel);
            Assert.False(Item<ShopItemNormalPack>("Pet Food Sack").BtnBuy.interactable); // 30 gems
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void FlashDealBoughtWithGems()
        {
            StartShop(100);
            OpenShop(ShopPanel.ShopTab.Flash);
            FlashPackData deal = Shop.GetFlashPacks(true).Single(p => p.baseData.slot == 0); // one deal a slot

            Press(Item<ShopItemFlash>(deal.baseData.defaultPrice.ToString()).BtnBuy);

            Assert.Equal(100 - (int)deal.baseData.defaultPrice, Gems);
            Assert.Equal(deal.getId() == 1 ? 300 : 0, Crystals); // the crystal deal, or the hero cards' one
            Assert.IsType<RewardsPopup>(MainPanel.instance.topPanel);
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void FlashDealsRefreshedForGemsWhileTheyLast()
        {
            StartShop(20);
            OpenShop(ShopPanel.ShopTab.Flash);
            BuyButtonTMP refresh = Field<BuyButtonTMP>(Field<FlashMarketPanel>(ShopPanel, "mFlashMarket"), "mBtnRefresh");

            Press(refresh);

            Assert.Equal(5, Gems);
            Assert.InRange(Shop.GetFlashRemainDuration(), 7199, 7200); // the deals' two hours start again
            Assert.Equal(2, Shop.GetFlashPacks(true).Count); // one new deal a slot
            Assert.False(refresh.interactable); // 15 gems a refresh
            Assert.False(Shop.RefreshFlashDeals());
            Assert.Equal(5, Gems);
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void FreeChestOpenedThenOneBoughtFromItsInfo()
        {
            StartShop(30);
            OpenShop(ShopPanel.ShopTab.Chest);
            ShopItemChest common = Item<ShopItemChest>("Common Chest");

            // the first one is free; its rewards are shown one a tap, then the popup closes
            Press(common.BtnBuy);
            Assert.Same(ShopPanel.ChestOpenPopup, ShopPanel.topPanel);
            Assert.Equal(30, Gems);
            Assert.InRange(Crystals, 20, 40);
            Assert.InRange(common.Data.GetRemainingCountdown(), 14399, 14400); // the next free one in 4 hours
            Button reveal = Field<Button>(ShopPanel.ChestOpenPopup, "mBtnOpen");
            for (int tap = 0; tap < 10 && ShopPanel.topPanel == ShopPanel.ChestOpenPopup; tap++)
            {
                Press(reveal, 2f);
            }
            Assert.Null(ShopPanel.topPanel);

            // the next one is paid for, from the chest's info popup
            Press(Field<ExtButton>(common, "mBtnInfo"));
            Assert.Same(ShopPanel.ChestInfoPopup, ShopPanel.topPanel);
            Press(Field<BuyButtonTMP>(ShopPanel.ChestInfoPopup, "mBtnOpen"));
            Assert.Equal(0, Gems);
            Assert.Same(ShopPanel.ChestOpenPopup, ShopPanel.topPanel);
            for (int tap = 0; tap < 10 && ShopPanel.topPanel == ShopPanel.ChestOpenPopup; tap++)
            {
                Press(reveal, 2f);
            }
            Assert.False(common.BtnBuy.interactable);

            // with no gems left, one given (the check-in's fourth day) is opened from the stock
            LogicGeneral.CollectReward(new RewardInfo(RewardInfo.TYPE_CHEST, 1, 1, 0));
            Press(common.BtnBuy);
            Assert.Same(ShopPanel.ChestOpenPopup, ShopPanel.topPanel);
            Assert.Equal(0, common.Data.stockNumber);
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void WatchedAdBringsTheFreeChestNearerOnceAnHour()
        {
            StartShop(0);
            OpenShop(ShopPanel.ShopTab.Chest);
            ChestData commendation = Item<ShopItemChest>("Commendation Chest").Data; // free at a score of 5
            Func<ExtButton> ads = () => Field<ExtButton>(Item<ShopItemChest>("Commendation Chest"), "mBtnAds");
            Assert.False(ads().interactable); // no ad ready

            Advertising.TestMakeRewardedAdReady();
            ShowTab("mTabBundle");
            ShowTab("mTabChest");
            Press(ads());
            Assert.Equal(0, commendation.score); // not before the ad's end
            Advertising.TestCompleteShownRewardedAd();
            Assert.Equal(1, commendation.score);

            // the next in an hour: the button is off, with an ad ready too, and the score takes no more
            Assert.InRange(commendation.GetAdsCountdown(), 3599, 3600);
            Advertising.TestMakeRewardedAdReady();
            ShowTab("mTabBundle");
            ShowTab("mTabChest");
            Assert.False(ads().interactable);
            commendation.AddScore(1);
            Assert.Equal(1, commendation.score);
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void WatchedAdsGiveTenGemsFiveTimesInTwoHoursAndNoneWithoutAnAdWatchedToItsEnd()
        {
            StartShop(0);
            OpenShop(ShopPanel.ShopTab.Gem);
            ExtButton watch = ShopPanel.ShopItemAds.mBtnWatchAds;
            // no ad ready: the button is off, and a press shows nothing
            Assert.False(watch.enabledExt);
            watch.onClick.Invoke();
            // an ad is ready and shown, but the player leaves it before its end
            Advertising.TestMakeRewardedAdReady();
            ShowTab("mTabBundle");
            ShowTab("mTabGem");
            Press(watch);
            Assert.False(Advertising.IsRewardedAdReady());
            Player.Run(2f);
            Assert.Equal(0, Gems);
            Assert.Equal(5, Shop.RemainedAdRewards);

            for (int ad = 1; ad <= 5; ad++)
            {
                Advertising.TestMakeRewardedAdReady();
                ShowTab("mTabBundle");
                ShowTab("mTabGem");
                Press(ShopPanel.ShopItemAds.mBtnWatchAds);
                Advertising.TestCompleteShownRewardedAd();
                Assert.Equal(10 * ad, Gems);
            }

            Assert.Equal(0, Shop.RemainedAdRewards);
            Advertising.TestMakeRewardedAdReady();
            ShowTab("mTabBundle");
            ShowTab("mTabGem");
            Assert.False(ShopPanel.ShopItemAds.mBtnWatchAds.interactable);

            // one ad comes back every two hours, one after the other
            ralderix.TimerTask regen = Field<ralderix.TimerTask>(Shop, "mAdRewardTimer");
            for (int back = 1; back <= 2; back++)
            {
                regen.passSeconds(7200);
                Player.Step(0.1f);
                Assert.Equal(back, Shop.RemainedAdRewards);
            }
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void EventMarketSellsTheRunningEventsDeals()
        {
            Environment.SetEnvironmentVariable("BRALEVEX_EVENT", "3"); // the Easter event, its eggs currency 9
            try
            {
                StartShop(0);
                Currency.addCurrency(IDs.CURRENCY_EASTER, 120);
                MainPanel.instance.setUIMode(MainPanel.MODE_HOME); // the event shop's button is at home
                Player.Run(1f);

                Press(Field<ExtButton>(UIControlHUD.instance, "mBtnEventShop"));
                Assert.Same(MainPanel.instance.EventMarketPanel, MainPanel.instance.topPanel);
                ShopItemBundle easter = MainPanel.instance.EventMarketPanel.GetComponentsInChildren<ShopItemBundle>().Single();
                Press(easter.BtnBuy);
                MainPanel.instance.topPanel.Back();
                Player.Run(1f);
                Press(easter.BtnBuy);

                Assert.Equal(20, Currency.GetNumberValue(IDs.CURRENCY_EASTER));
                Assert.Equal(2, Shop.GetChestQuantity(3)); // a King Chest each
                Assert.False(easter.BtnBuy.interactable); // two a week
                Assert.Equal(0, Player.ErrorCount);
            }
            finally
            {
                Environment.SetEnvironmentVariable("BRALEVEX_EVENT", null);
            }
        }

        [Fact]
        public void BattleTicketsBoughtWithGemsWhenNoneIsLeft()
        {
            int dungeon = (int)ARENA_MODE.DUNGEON;
            StartShop(60);
            mData.UnlockFeature(IDs.FEATURE_DUNGEON_MODE);
            BattleTicketPopup popup = MainPanel.instance.BattlTicketPopup;
            BuyButtonTMP buy = Field<BuyButtonTMP>(popup, "mBtnBuy");
            MainPanel.instance.ShowBattleGatePanel(); // the dungeon's gate, then its battle mode panel
            Player.Run(1f);
            Press(MainPanel.instance.BattleGatePanel.DungeonMode.BtnEnter);

            Assert.True(mData.arenaGroup.PayTicket(dungeon, 3)); // three dungeons played
            ShowTicketPopup();
            Press(buy);
            Assert.Equal(10, Gems);
            Assert.Equal(3, mData.arenaGroup.GetTotalTicket(dungeon));
            Assert.NotSame(popup, MainPanel.instance.topPanel);

            // tickets left: not sold; none left and gems short: nothing paid or given
            ShowTicketPopup();
            Assert.False(buy.interactable);
            popup.Back();
            Assert.True(mData.arenaGroup.PayTicket(dungeon, 3));
            ShowTicketPopup();
            Press(buy);
            Assert.Equal(10, Gems);
            Assert.Equal(0, mData.arenaGroup.GetTotalTicket(dungeon));
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void PurchasesRefusedWithoutEnoughGemsOrForRealMoney()
        {
            StartShop(40);
            OpenShop(ShopPanel.ShopTab.Bundle);

            // short of gems: the buy buttons take no clicks, and the data sells nothing
            Assert.False(Item<ShopItemBundle>("Special Bundle").BtnBuy.interactable);
            Assert.Null(Shop.ClaimBundle(15));
            Assert.Null(Shop.ClaimChest(2));
            Assert.Equal(40, Gems);

            // priced in real money: closed; a click that reaches it says "coming soon"; nothing paid or given
            ShopItemBundle hero = Item<ShopItemBundle>("Hero Bundle");
            Assert.Equal("CLOSED", hero.BtnBuy.txtPrice.text);
            Assert.False(hero.BtnBuy.interactable);
            hero.BtnBuy.onClick.Invoke();
            Assert.IsType<MessagesPopup>(MainPanel.instance.topPanel);
            MainPanel.instance.topPanel.Back();
            ShowTab("mTabGem");
            ShopItemNormalPack gems = Item<ShopItemNormalPack>("Handful of Gems");
            Assert.Equal("CLOSED", gems.BtnBuy.txtPrice.text);
            gems.BtnBuy.onClick.Invoke();
            Assert.IsType<MessagesPopup>(MainPanel.instance.topPanel);
            Assert.Equal(40, Gems); // the hero bundle and the handful hold gems too
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void BundlesShownAndSoldByTheirVisibilityRules()
        {
            StartShop(500);
            OpenShop(ShopPanel.ShopTab.Bundle);

            // no event runs: its bundle is not shown; the skin bundle waits for stage 6
            Assert.Equal(3, ShopPanel.GetComponentsInChildren<ShopItemBundle>().Length);
            Assert.DoesNotContain(Shop.GetBundle(18), Shop.GetBundles(false));
            Assert.False(Item<ShopItemBundle>("Royal Skin Bundle").BtnBuy.interactable);

            mData.gamePlayGroup.OnNormalStageReached(6);
            ShowTab("mTabChest");
            ShowTab("mTabBundle");
            Press(Item<ShopItemBundle>("Royal Skin Bundle").BtnBuy);

            Assert.Equal(0, Gems);
            Assert.True(mData.skinGroup.GetSkin(6, SkinType.HeroSkin).Unlocked);
            // its hero skin owned, it is sold no more
            mData.currencyGroup.addGem(500);
            Assert.False(Shop.GetBundle(17).CanBuyOrUse());
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void ChestRewardsAreDrawnFromTheChestsTable()
        {
            mData = StartGame();
            ChestData chest = Shop.GetChests().Single(c => c.getId() == 4); // Item Chest: 3 gears of its 9, 50..100 crystals
            chest.AddToStock(20);
            for (int i = 0; i < 20; i++)
            {
                List<RewardInfo> rewards = chest.Claim();
                Assert.Equal(4, rewards.Count);
                foreach (RewardInfo gear in rewards.Take(3))
                {
                    Assert.Equal(RewardInfo.TYPE_GEAR, gear.type);
                    Assert.Contains(gear.id, new[] { 0, 1, 2, 3, 4, 5, 18, 19, 20 });
                    Assert.Equal(gear.id < 18 ? 1 : 2, gear.rarity);
                    Assert.InRange(gear.amount, 1, 2);
                }
                Assert.Equal(RewardInfo.TYPE_CURRENCY, rewards[3].type);
                Assert.InRange(rewards[3].amount, 50, 100);
            }
            Assert.Equal(0, chest.stockNumber);
            Assert.Equal(0, Gems); // opened from the stock, not paid
        }

        // the game as started, a player past the tutorials with the shop open, the scene's HUD and main panel
        // built as their prefabs, and the gems the player has
        private void StartShop(int pGems)
        {
            mData = StartGame();
            FinishTutorials(mData);
            mData.UnlockFeature(IDs.FEATURE_SHOP);
            BuildScene(6, sPanels, root =>
            {
                if (root is MainPanel main)
                {
                    // prefabs, not in the scene
                    main.PowerUpWidget.gameObject.SetActive(false);
                    Field<ShopItemFlash>(main.GetComponentInChildren<FlashMarketPanel>(true), "mShopItemFlashPrefab").gameObject.SetActive(false);
                    AddScrollContents(main);
                    AddSkeletons(main); // the battle gates' animations
                }
            });
            Player.Step(0.1f);
            Currency.addGem(pGems);
        }

        private static void OpenShop(ShopPanel.ShopTab pTab)
        {
            MainPanel.instance.ShowShopPanel(pTab);
            Player.Run(1f);
        }

        // the player taps the tickets on the battle mode panel
        private static void ShowTicketPopup()
        {
            Press(Field<ExtButton>(Field<TicketShow>(MainPanel.instance.BattleGatePanel.BattleModePanel, "mTicketShow"), "mBtnTicket"), 1f);
        }

        // the player switches the shop to another tab
        private void ShowTab(string pTab)
        {
            foreach (string tab in new[] { "mTabBundle", "mTabChest", "mTabFlash", "mTabGem" })
            {
                Field<Tab>(ShopPanel, tab).isOn = tab == pTab; // the tabs are a toggle group
            }
            Player.Run(0.2f);
        }

        // the shown item that carries this text
        private static T Item<T>(string pText) where T : Component
        {
            return MainPanel.instance.GetComponentsInChildren<T>().Single(i => i.gameObject.activeInHierarchy
                && i.GetComponentsInChildren<TMP_Text>().Any(t => t.text == pText));
        }

        // a player's tap: only on a shown button that takes clicks
        private static void Press(Button pButton, float pThen = 0.5f)
        {
            GameTest.Press(pButton);
            Player.Run(pThen);
        }
    }
}
