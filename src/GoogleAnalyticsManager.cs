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
        // Scores and stage are cast to long because the event value is an integer; any fractional
        // part of the score is dropped.
        googleAnalytics.LogEvent("result", "score", "point", (long)Singleton<GameManager>.Instance.LastScore);
        googleAnalytics.LogEvent("result", "stage", Singleton<GameManager>.Instance.LastStageName, (long)Singleton<GameManager>.Instance.Stage);
        // Throws if no protector item is equipped, so this needs an equipped item to exist before
        // a result is reported.
        googleAnalytics.LogEvent("result", "shield", Singleton<ProtectorItemManager>.Instance.GetEquippedItem().ItemId, (long)Singleton<GameManager>.Instance.LastScore);
    }

    public void ReportUnityAds()
    {
        googleAnalytics.LogEvent("ads", "video", "unityads", (long)Singleton<GameManager>.Instance.Stage);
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
        // Ends the session opened in Start so the last events are attributed to it.
        googleAnalytics.StopSession();
    }
}
