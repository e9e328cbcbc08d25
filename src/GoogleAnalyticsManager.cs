/*
 * Sends gameplay, ad, reward and purchase events to a Google Analytics V4 component. A session
 * opens with a "main" screen view on Start and closes on application quit. Each Report method logs
 * one event as category, action, label and value, reading game values from the GameManager and
 * ProtectorItemManager singletons.
 */
using UnityEngine;

public class GoogleAnalyticsManager : Singleton<GoogleAnalyticsManager>
{
    public GoogleAnalyticsV4 googleAnalytics;

    private void Start()
    {
        googleAnalytics.StartSession();
        googleAnalytics.LogScreen("main");
    }

    public void ReportResult()
    {
        googleAnalytics.LogEvent("result", "score", "point", Singleton<GameManager>.Instance.LastScore);
        // The stage name is the label and the stage number is the value. The shield event below
        // pairs the equipped item id with the last score.
        googleAnalytics.LogEvent("result", "stage", Singleton<GameManager>.Instance.LastStageName, Singleton<GameManager>.Instance.Stage);
        googleAnalytics.LogEvent("result", "shield", Singleton<ProtectorItemManager>.Instance.GetEquippedItem().ItemId, Singleton<GameManager>.Instance.LastScore);
    }

    public void ReportUnityAds()
    {
        googleAnalytics.LogEvent("ads", "video", "unityads", Singleton<GameManager>.Instance.Stage);
    }

    public void ReportBannerClicked()
    {
        googleAnalytics.LogEvent("ads", "banner", "admob", 1);
    }

    public void ReportInterstitialClicked()
    {
        googleAnalytics.LogEvent("ads", "interstitial", "admob", 1);
    }

    public void ReportReward(int amount)
    {
        googleAnalytics.LogEvent("reward", "star", "freegift", amount);
    }

    public void ReportPurchasing(string itemId)
    {
        googleAnalytics.LogEvent("purchase", "no_ads", itemId, 1);
    }

    private void OnApplicationQuit()
    {
        googleAnalytics.StopSession();
    }
}
