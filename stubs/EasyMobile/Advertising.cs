// Stand-in for EasyMobile's advertising module (namespace EasyMobile): the ad service. No rewarded ad is ever
// loaded, so none is ready and none completes; ShowRewardedAd with no ad ready does nothing. Only a test's own
// call to the internal hooks below (visible to the BraleVex.Tests assembly alone) makes an ad ready or
// completes the one being shown. Nothing is shown or sent.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("BraleVex.Tests")]

namespace EasyMobile
{
    public static class Advertising
    {
        private static bool sRewardedAdReady;
        private static AdPlacement sShownPlacement;

        public static event Action<RewardedAdNetwork, AdPlacement> RewardedAdCompleted;

        public static bool IsRewardedAdReady()
        {
            return sRewardedAdReady;
        }

        public static void ShowRewardedAd(AdPlacement placement)
        {
            if (!sRewardedAdReady)
            {
                return;
            }
            sRewardedAdReady = false;
            sShownPlacement = placement;
        }

        // Test hook: a rewarded ad has loaded and is ready to show.
        internal static void TestMakeRewardedAdReady()
        {
            sRewardedAdReady = true;
        }

        // Test hook: the viewer watches the shown rewarded ad to its end. Does nothing if none is shown.
        internal static void TestCompleteShownRewardedAd()
        {
            AdPlacement placement = sShownPlacement;
            if (placement == null)
            {
                return;
            }
            sShownPlacement = null;
            RewardedAdCompleted?.Invoke(RewardedAdNetwork.TestAds, placement);
        }
    }

    public class AdPlacement
    {
        public static readonly AdPlacement MainMenu = new AdPlacement();

        private AdPlacement()
        {
        }
    }

    public enum RewardedAdNetwork
    {
        // The only network here: the tests' own ads.
        TestAds
    }
}
