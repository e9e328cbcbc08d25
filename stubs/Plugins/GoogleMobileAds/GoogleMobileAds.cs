// Stand-in for the Google Mobile Ads plug-in: banners and interstitials work through the game's own
// client interfaces, with one stand-in client each. Nothing is fetched: loading makes an ad loaded,
// showing prints an `ads: ` line, and an interstitial shown is closed at once.
using System;
using System.Collections.Generic;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();

        AdSize() { }
    }

    public class AdRequest
    {
        internal readonly List<string> keywords;

        AdRequest(List<string> keywords) { this.keywords = keywords; }

        public class Builder
        {
            readonly List<string> keywords = new List<string>();

            public Builder AddKeyword(string keyword)
            {
                keywords.Add(keyword);
                return this;
            }

            public AdRequest Build() => new AdRequest(new List<string>(keywords));
        }
    }

    public class BannerView
    {
        readonly IGoogleMobileAdsBannerClient client;

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdLeftApplication;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            client = new BannerClient(this);
            client.CreateBannerView(adUnitId, adSize, position);
        }

        public void LoadAd(AdRequest request) => client.LoadAd(request);
        public void Show() => client.ShowBannerView();
        public void Hide() => client.HideBannerView();

        internal void Loaded() => AdLoaded?.Invoke(this, EventArgs.Empty);

        /// <summary>The player taps the ad, which opens it outside the app.</summary>
        internal void Click()
        {
            AdOpened?.Invoke(this, EventArgs.Empty);
            AdLeftApplication?.Invoke(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd
    {
        readonly IGoogleMobileAdsInterstitialClient client;

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<EventArgs> AdClosed;
        public event EventHandler<EventArgs> AdLeftApplication;

        public InterstitialAd(string adUnitId)
        {
            client = new InterstitialClient(this);
            client.CreateInterstitialAd(adUnitId);
        }

        public void LoadAd(AdRequest request) => client.LoadAd(request);
        public bool IsLoaded() => client.IsLoaded();
        public void Show() => client.ShowInterstitial();
        public void Destroy() => client.DestroyInterstitial();

        internal void Loaded() => AdLoaded?.Invoke(this, EventArgs.Empty);
        internal void Closed() => AdClosed?.Invoke(this, EventArgs.Empty);

        /// <summary>The player taps the ad, which opens it outside the app.</summary>
        internal void Click() => AdLeftApplication?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>A loaded banner is on screen until hidden.</summary>
    internal class BannerClient : IGoogleMobileAdsBannerClient
    {
        readonly BannerView owner;
        string adUnitId;
        AdPosition position;

        internal BannerClient(BannerView owner) { this.owner = owner; }

        public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.position = position;
        }

        /// <summary>
        /// Loading always succeeds and fires AdLoaded before LoadAd returns; the real plug-in
        /// fetches the ad over the network, answers later and can fail.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("ads: banner " + adUnitId + " loaded (" + string.Join(", ", request.keywords) + ") and shown at " + position);
            owner.Loaded();
        }

        public void ShowBannerView() => Console.WriteLine("ads: banner " + adUnitId + " shown at " + position);
        public void HideBannerView() => Console.WriteLine("ads: banner " + adUnitId + " hidden");
        /// <summary>
        /// This does nothing, whereas the real client removes the native banner view.
        /// </summary>
        public void DestroyBannerView() { }
    }

    internal class InterstitialClient : IGoogleMobileAdsInterstitialClient
    {
        readonly InterstitialAd owner;
        string adUnitId;
        bool loaded;

        internal InterstitialClient(InterstitialAd owner) { this.owner = owner; }

        public void CreateInterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Console.WriteLine("ads: interstitial " + adUnitId + " loaded");
            owner.Loaded();
        }

        public bool IsLoaded() => loaded;

        /// <summary>
        /// The ad closes inside Show, so AdClosed fires before Show returns; a real interstitial
        /// stays on screen until the player dismisses it.
        /// </summary>
        public void ShowInterstitial()
        {
            if (!loaded)
                return;
            loaded = false;
            Console.WriteLine("ads: interstitial " + adUnitId + " shown, then closed");
            owner.Closed();
        }

        public void DestroyInterstitial() => loaded = false;
    }
}
