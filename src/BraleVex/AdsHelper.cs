/*
 * Wraps the EasyMobile rewarded-ad API so a caller gets one bool callback per request: true when
 * the ad finishes, false when it is skipped or not ready. Awake keeps one instance per scene. The
 * static show method attaches handlers to the Advertising events and stores the caller's callback
 * in a static field; whichever handler fires detaches both events and clears that field.
 */
using EasyMobile;
using UnityEngine;
using Utilities.Common;

namespace BraleVex
{
public class AdsHelper : MonoBehaviour
{
	const string AD_REWARDED_ID = "ik_rewarded_video";

    private static AdsHelper mInstance;
    public static AdsHelper Instance
    {
        get
        {
            // Looks up an instance in the loaded scenes on first access and stays null if there is
            // none.
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<AdsHelper>();
            }
            return mInstance;
        }
    }

    private void Awake()
    {
        // The first instance claims the singleton, and any later copy destroys its whole
        // GameObject.
        if (mInstance == null)
        {
            mInstance = this;
            return;
        }

        if (mInstance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
	    
    }

    private void OnDestroy()
    {
	   
    }

	public static bool IsRewardedAdReady()
	{
		return Advertising.IsRewardedAdReady();
	}

	private static System.Action<bool> onRewardedAdCompleted;
	public static void ShowAdRewarded(System.Action<bool> pOnRewardedAdCompleted)
	{
		// When no ad is ready, the caller is answered false at once and no handlers are attached.
		if (!Advertising.IsRewardedAdReady())
		{
			pOnRewardedAdCompleted.Raise(false);
			return;
		}
		Advertising.RewardedAdCompleted += OnRewardedAdCompleted;
		Advertising.RewardedAdSkipped += OnRewardedAdSkipped;
		onRewardedAdCompleted = pOnRewardedAdCompleted;
		Advertising.ShowRewardedAd(placement: EasyMobile.AdPlacement.MainMenu);
	}

	private static void OnRewardedAdCompleted (RewardedAdNetwork arg1, AdPlacement arg2)
	{
		Advertising.RewardedAdCompleted -= OnRewardedAdCompleted;
		Advertising.RewardedAdSkipped -= OnRewardedAdSkipped;
		onRewardedAdCompleted.Raise(true);
		onRewardedAdCompleted = null;
	}

	private static void OnRewardedAdSkipped (RewardedAdNetwork arg1, AdPlacement arg2)
	{
		Advertising.RewardedAdCompleted -= OnRewardedAdCompleted;
		Advertising.RewardedAdSkipped -= OnRewardedAdSkipped;
		onRewardedAdCompleted.Raise(false);
		onRewardedAdCompleted = null;
	}
}
}
