// Stands in for the ad, billing and analytics kit: each call prints one line of what the kit
// would show or record. Billing always answers unpaid. A rewarded video "plays" for a second of
// real time, then reports that it was watched.
using System;
using System.Collections;
using UnityEngine;

public enum RewardType { Lives }

// A watched video: UIManager names it Success and MainMenu Finished; it is one result.
public enum RewardVideoResults { Success, Finished = Success }

public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;

    // Whether a rewarded video is ready to play; a test may clear it to reach the no-video branches.
    public bool rewardedVideoReady = true;

    public event Action<bool, string> OnItemPurchased;
    public event Action<RewardVideoResults, RewardType, int> OnRewardedVideoCallBack;

    void Awake()
    {
        if (Instance && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowBanner() => print("Ads: banner shown");
    public void SetEvent(string eventName) => print("Analytics: " + eventName);
    public void OnGamePause() => print("Ads: interstitial on pause");
    public void OnGameFail() => print("Ads: interstitial on retry");
    public void OnHomeButton() => print("Ads: interstitial on home");
    public void OnGameComplete() => print("Ads: interstitial on level complete");
    public void OnSettingsScreen() => print("Ads: settings screen");

    public void PurchaseProduct(string productId)
    {
        print("Billing: " + productId + " not paid");
        OnItemPurchased?.Invoke(false, productId);
    }

    public bool hasUnityAds_RewardedVideo() => rewardedVideoReady;

    public void ShowUnityAds_RewardedVideo(RewardType rewardType, int value)
    {
        print("Ads: rewarded video playing");
        StartCoroutine(PlayRewardedVideo(rewardType, value));
    }

    IEnumerator PlayRewardedVideo(RewardType rewardType, int value)
    {
        yield return new WaitForSecondsRealtime(1);
        print("Ads: rewarded video watched");
        OnRewardedVideoCallBack?.Invoke(RewardVideoResults.Finished, rewardType, value);
    }
}
