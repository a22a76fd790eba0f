using System;
using System.IO;
using BraleVex.UI;
using EasyMobile;
using ralderix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BraleVex.Tests
{
    // The shop's free-gems item (ShopItemAds) on the game data built as the start builds it: its gems come only
    // from a rewarded ad watched to the end (AdsHelper on the EasyMobile stand-in).
    [Collection("PlayerPrefs")]
    public class AdRewardTests : IDisposable
    {
        private readonly string mDataDir;

        public AdRewardTests()
        {
            mDataDir = Path.Combine(Path.GetTempPath(), "bralevex-ads-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(Application.DATA_DIR_VARIABLE, mDataDir);
            Player.Reset();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(Application.DATA_DIR_VARIABLE, null);
            Player.Reset();
            if (Directory.Exists(mDataDir))
            {
                Directory.Delete(mDataDir, true);
            }
        }

        [Fact]
        public void NoGemsWithoutAnAdWatchedToTheEnd()
        {
            new RGame();
            GameData data = new GameData();
            int gems = data.currencyGroup.GetNumberValue(CurrencyId.GEM);
            int chances = data.shopItemGroup.RemainedAdRewards;

            // The item's prefab, wired as the inspector would, switched on in the shop.
            GameObject item = new GameObject("ShopItemAds");
            item.SetActive(false);
            ShopItemAds ads = item.AddComponent<ShopItemAds>();
            ads.mTxtName = new GameObject("Name").AddComponent<TextMeshProUGUI>();
            ads.mTxtQuantity = new GameObject("Quantity").AddComponent<TextMeshProUGUI>();
            ads.mImgIcon = new GameObject("Icon").AddComponent<Image>();
            ads.mBtnWatchAds = new GameObject("WatchAds").AddComponent<ExtButton>();
            item.SetActive(true);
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
