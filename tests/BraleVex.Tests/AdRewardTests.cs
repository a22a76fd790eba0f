using System;
using BraleVex.UI;
using EasyMobile;
using UnityEngine;
using Xunit;

namespace BraleVex.Tests
{
    // The shop's free-gems item (ShopItemAds) on the game data built as the start builds it: its gems come only
    // from a rewarded ad watched to the end (AdsHelper on the EasyMobile stand-in).
    public class AdRewardTests : GameTest
    {
        [Fact]
        public void NoGemsWithoutAnAdWatchedToTheEnd()
        {
            GameData data = StartGame();
            int gems = data.currencyGroup.GetNumberValue(CurrencyId.GEM);
            int chances = data.shopItemGroup.RemainedAdRewards;

            // The item's prefab, wired as the inspector would, switched on in the shop.
            ShopItemAds ads = Build<ShopItemAds>(2);
            ads.gameObject.SetActive(true);
            Player.Step(0.1f);

            // No ad is ready: the button is off, and a press shows nothing.
            Assert.False(ads.mBtnWatchAds.enabledExt);
            ads.mBtnWatchAds.onClick.Invoke();

            // An ad is ready and shown, but the player leaves it before its end.
            Advertising.TestMakeRewardedAdReady();
            ads.mBtnWatchAds.onClick.Invoke();
            Assert.False(Advertising.IsRewardedAdReady());
            Player.Run(2f);

            Assert.Equal(gems, data.currencyGroup.GetNumberValue(CurrencyId.GEM));
            Assert.Equal(chances, data.shopItemGroup.RemainedAdRewards);
            Assert.Equal(0, Player.ErrorCount);
        }
    }
}
