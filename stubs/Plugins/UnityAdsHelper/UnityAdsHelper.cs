// Stand-in for the UnityAdsHelper script of the Unity Ads plug-in: a video shown is watched to its end.
using System;

public static class UnityAdsHelper
{
    public static void ShowAd(string zone, Action handleFinished)
    {
        Console.WriteLine("ads: video " + zone + " shown and watched to its end");
        handleFinished?.Invoke();
    }
}
