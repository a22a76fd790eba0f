// Stand-in for EasyMobile's advertising module (namespace EasyMobile): the ad service. No rewarded ad is ever
// loaded, so none is ready, completes or is skipped; ShowRewardedAd with no ad ready does nothing. Only a test's own
// call to the internal hooks below makes an ad ready or completes the one being shown: they refuse (throw) any
// caller outside the BraleVex.Tests assembly. Nothing is shown or sent.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

[assembly: InternalsVisibleTo("BraleVex.Tests")]

namespace EasyMobile
{
    public static class Advertising
    {
        // A loaded ad is an object of the running game, so Player.Reset (a new run) forgets it.
        private static GameObject sReadyAd;
        private static GameObject sShownAd;
        private static AdPlacement sShownPlacement;

        public static event Action<RewardedAdNetwork, AdPlacement> RewardedAdCompleted;
        // No viewer here closes an ad early, so nothing raises it.
        public static event Action<RewardedAdNetwork, AdPlacement> RewardedAdSkipped;

        public static bool IsRewardedAdReady()
        {
            return sReadyAd != null;
        }

        public static void ShowRewardedAd(AdPlacement placement)
        {
            if (sReadyAd == null)
            {
                return;
            }
            sShownAd = sReadyAd;
            sReadyAd = null;
            sShownPlacement = placement;
        }

        // Test hook: a rewarded ad has loaded and is ready to show.
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void TestMakeRewardedAdReady()
        {
            requireTests(Assembly.GetCallingAssembly());
            if (sReadyAd == null)
            {
                sReadyAd = new GameObject("~RewardedAd");
            }
        }

        // Test hook: the viewer watches the shown rewarded ad to its end. Does nothing if none is shown.
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void TestCompleteShownRewardedAd()
        {
            requireTests(Assembly.GetCallingAssembly());
            if (sShownAd == null)
            {
                return;
            }
            Object.Destroy(sShownAd);
            sShownAd = null;
            RewardedAdCompleted?.Invoke(RewardedAdNetwork.TestAds, sShownPlacement);
        }

        private static void requireTests(Assembly pCaller)
        {
            if (pCaller.GetName().Name != "BraleVex.Tests")
            {
                throw new InvalidOperationException("The ad test hooks are for BraleVex.Tests only, not " + pCaller.GetName().Name);
            }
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
