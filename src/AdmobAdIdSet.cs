/*
 * Pairs a runtime platform with its banner and interstitial ad unit IDs.
 */
using UnityEngine;

[System.Serializable]
public struct AdmobAdIdSet
{
    public RuntimePlatform platform;

    public string BannerAdId;
    public string InterstitialAdId;
}
