using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using System;

public class AdmobManager : Singleton<AdmobManager>
{
	/*
	 *	Member Field
	 */

	// ads objects
	private BannerView bannerView;					// the banner ad object
	private InterstitialAd interstitial;			// the interstitial ad object

	[SerializeField] List<AdmobAdIdSet> adIds;
	private bool isAdsRestricted;
	

	/*
	 *	Property
	 */

	public bool IsAdsRestricted
	{
		get	{ return isAdsRestricted; }
		set
		{ 
			isAdsRestricted = value;
		}
	}
	
	
	/*
	 *	Methods
	 */

	public void ShowBanner()
	{
		// Skipped while ads are restricted or during the tutorial; the delayed overload re-checks
		// this after its wait.
		if (isAdsRestricted || Singleton<UIManager>.Instance.Phase == eUI_PHASE.TUTORIAL)
			return;

		// create banner view
		if (bannerView == null)
		{
			// The first call creates and loads the banner for the current platform; later calls
			// only re-show it.
			AdmobAdIdSet adIdSet = adIds.Find(x => x.platform == Application.platform);

			bannerView = new BannerView(adIdSet.BannerAdId, AdSize.Banner, AdPosition.Bottom);

			// Called when an ad request has successfully loaded.
			bannerView.AdLoaded += HandleBannerAdLoaded;
			// Called when an ad is opened.
			bannerView.AdOpened += HandleBannerAdOpened;
			// Called when the user returned from the app after an ad click.
			bannerView.AdLeftApplication += HandleBannerAdLeftApplication;

			// create ad request
			AdRequest request = new AdRequest.Builder().AddKeyword("game").AddKeyword("arcade").Build();
			
			// load an ad
			bannerView.LoadAd(request);
		}

		// already created
		else
		{
			// show ad
			bannerView.Show();
		}
	}

	public void ShowBanner(float delay)
	{
		StartCoroutine(ShowBannerProcess(delay));
	}

	IEnumerator ShowBannerProcess(float delay)
	{
		yield return new WaitForSeconds(delay);

		// show ad
		ShowBanner();
	}

	public void HideBanner()
	{
		// hide created ad
		if (bannerView != null)
			bannerView.Hide();
	}

    /// <summary>
    /// Keeps at most one interstitial; a new one is created only after the closed handler clears
    /// the reference.
    /// </summary>
    public void ReserveInterstitialAd()
	{
		if (isAdsRestricted)
			return;

		if (interstitial != null)
			return;

		AdmobAdIdSet adIdSet = adIds.Find(x => x.platform == Application.platform);

		// create interstitial object
		interstitial = new InterstitialAd(adIdSet.InterstitialAdId);

		// Called when an ad request has successfully loaded.
		interstitial.AdLoaded += HandleInterstitialLoaded;
		// Called when an ad is closed.
		interstitial.AdClosed += HandleInterstitialClosed;
		// Called when the ad click caused the user to leave the application.
		interstitial.AdLeftApplication += HandleInterstitialAdLeftApplication;

		// create ad request
		AdRequest request = new AdRequest.Builder().Build();
		
		// load an ad
		interstitial.LoadAd(request);
	}

    public void ShowInterstitialAd(float delay)
	{
		if (isAdsRestricted)
			return;

        // Started by name so CancelInterstitialAd can stop it; Unity's StopCoroutine by name only
        // stops coroutines started by name.
        StartCoroutine("ShowInterstitialAdProcess", delay);
	}

    IEnumerator ShowInterstitialAdProcess(float delay)
	{
		// An ad not yet loaded when this starts is skipped, not retried.
		if (!interstitial.IsLoaded())
			yield break;
		
		// After the delay, the ad only appears if the game is still IDLE, as game over leaves it.
		yield return new WaitForSeconds(delay);

		// show ad when game is idle.
        if (Singleton<GameManager>.Instance.State == eGAME_STATE.IDLE)
        	interstitial.Show();
	}

	public void CancelInterstitialAd()
	{
		// Nothing to cancel when no interstitial was reserved.
		if (interstitial == null)
			return;

		StopCoroutine("ShowInterstitialAdProcess");
	}
	
	
	/*
	 *	Banner callback handler
	 */
	
	public void HandleBannerAdLoaded(object sender, EventArgs args)
	{
	}

	public void HandleBannerAdOpened(object sender, EventArgs args)
	{
	}

	public void HandleBannerAdLeftApplication(object sender, EventArgs args)
	{
		// report banner advertising is clicked
		Singleton<GoogleAnalyticsManager>.Instance.ReportBannerClicked();
	}

	
	/*
	 *	Interstitial callback handler
	 */
	
	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
	}

	/// <summary>
	/// The reference must be cleared first, or ReserveInterstitialAd would return early and no next
	/// ad would load.
	/// </summary>
	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		// release this object
		interstitial.Destroy();
		interstitial = null;

		// reserve next ad
		Singleton<AdmobManager>.Instance.ReserveInterstitialAd();
	}

	public void HandleInterstitialAdLeftApplication(object sender, EventArgs args)
	{
		// report interstitial advertising is clicked
		Singleton<GoogleAnalyticsManager>.Instance.ReportInterstitialClicked();
	}
}
