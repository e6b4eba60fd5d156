/*
 * Shows AdMob banner and interstitial ads through static methods, each kept as a pair of a current
 * ad and a next ad. Banners load into the next slot and replace the current one when loaded,
 * keeping the visibility last requested through ShowBanner or HideBanner. Update asks for a new
 * banner once the refresh interval has passed since the last request. An interstitial loads into
 * the next slot and moves to the current slot only when loaded and not on screen. Initialize must
 * run first, because it adds the component whose Update drives the refresh.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;
using Assets.Scripts.Util;

/// <summary>
/// Manages Admob Ads.
/// </summary>
public class AdHub : MonoBehaviour
{
    private const string AdmobBannerUnitId = "YOUR_ADMOB_BANNER_UNIT_ID";
    private const string AdmobInterstitialUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

    private static bool _initialized;

    // banner variables
    private static BannerView _nextBanner;
    private static BannerView _currentBanner;
    private static AdPosition _currentPosition;
    private static bool _bannerVisible;
    private static bool _bannerShown;
    private static bool _bannerLoading;
    private static float _bannerLastRequestTime;
    private static float _bannerRefreshInterval = 60f;
    // interstitial variables
    private static InterstitialAd _nextInterstitial;
    private static InterstitialAd _currentInterstitial;
    private static bool _interstitialLoaded;
    private static bool _interstitialOpened;
    private static bool _interstitialSwitched;

    public static void Initialize()
    {
        // Repeated calls return here, so only one AdHub component is added and only one first
        // banner is requested.
        if (_initialized) { return; }
        UIRoot uiRoot = UIRoot.list[0];
        uiRoot.gameObject.AddGo("AdHub", string.Empty).AddComponent<AdHub>();
        _initialized = true;
        _currentPosition = AdPosition.Bottom;
        Debugger.Debug("#### AdHub initialized.");
        RequestBanner();
    }

    private static void RequestBanner()
    {
        if (_bannerLoading)
        {
            Debugger.Debug("#### AdHub request banner duplicated.");
            return;
        }
        Debugger.Debug("#### AdHub request banner.");
        _bannerLoading = true;
        // A BannerView gets its position when it is built, so a position change needs a new banner
        // rather than a change to the current one.
        _nextBanner = new BannerView(AdmobBannerUnitId, AdSize.Banner, _currentPosition);
        SubscribeEvents(_nextBanner);
        AdRequest request = new AdRequest.Builder().Build();
        _nextBanner.LoadAd(request);
        // The refresh timer counts from the request, not the load: a request at 10 s makes Update
        // request again at 70 s or later.
        _bannerLastRequestTime = RealTime.time;
    }

    public static void SetBannerPosition(AdPosition position)
    {
        // Setting the same position again keeps the current banner and does not reload.
        if (_currentPosition == position) { return; }
        _currentPosition = position;
        if (_currentBanner != null)
        {
            _currentBanner.Hide();
        }
        // A banner still loading has its handlers removed and is destroyed; clearing the flag lets
        // RequestBanner start the new one instead of returning as a duplicate.
        if (_bannerLoading)
        {
            UnSubscribeEvents(_nextBanner);
            _bannerLoading = false;
        }
        RequestBanner();
    }

    public static void ShowBanner()
    {
        Debugger.Debug("#### AdHub banner shown.");
        // The wish to show is stored even when no banner can be shown yet; banner_AdLoaded reads
        // it to decide whether the new banner appears.
        _bannerVisible = true;
        // While a banner is loading, nothing is shown here, because banner_AdLoaded will replace
        // the current banner and show the new one.
        if (_currentBanner != null && !_bannerLoading && !_bannerShown)
        {
            _currentBanner.Show();
            _bannerShown = true;
        }
    }

    public static void HideBanner()
    {
        Debugger.Debug("#### AdHub banner hidden.");
        _bannerVisible = false;
        if (_currentBanner != null && _bannerShown)
        {
            _currentBanner.Hide();
            _bannerShown = false;
        }
    }

    void Update()
    {
        // No timed request starts while one is still loading, so only one next banner exists at a
        // time.
        if (!_initialized || _bannerLoading) { return; }
        if (RealTime.time - _bannerLastRequestTime >= _bannerRefreshInterval)
        {
            RequestBanner();
        }
    }

    #region Interstitial

    public static void RequestInterstitial()
    {
        Debugger.Debug("#### AdHub request interstitial.");
        // Clearing both flags keeps SwitchInterstitialAd from promoting this ad until
        // interstitial_AdLoaded reports it loaded.
        _interstitialLoaded = false;
        _interstitialSwitched = false;
        _nextInterstitial = new InterstitialAd(AdmobInterstitialUnitId);
        SubscribeEvents(_nextInterstitial);
        AdRequest request = new AdRequest.Builder().Build();
        _nextInterstitial.LoadAd(request);
    }

    public static bool ShowInterstitial()
    {
        Debugger.Debug("#### AdHub interstitial show.");
        // Promotes a freshly loaded next ad first, so a show can use an ad that loaded after the
        // last switch.
        SwitchInterstitialAd();
        if (_currentInterstitial == null || !_currentInterstitial.IsLoaded())
        {
            return false;
        }
        Debugger.Debug("#### AdHub interstitial shown.");
        _currentInterstitial.Show();
        // After a switch the next slot is empty, so a new ad is preloaded for the following show;
        // while one is still loading, none is requested.
        if (_nextInterstitial == null)
        {
            RequestInterstitial();
        }
        return true;
    }

    #endregion

    #region Events

    private static void SubscribeEvents(BannerView banner)
    {
        banner.AdLoaded += banner_AdLoaded;
        banner.AdFailedToLoad += banner_AdFailedToLoad;
    }

    private static void UnSubscribeEvents(BannerView banner)
    {
        banner.AdLoaded -= banner_AdLoaded;
        banner.AdFailedToLoad -= banner_AdFailedToLoad;
        // Destroy runs after the handlers are removed, so a released ad raises no more events
        // here.
        banner.Destroy();
    }

    private static void SubscribeEvents(InterstitialAd interstitial)
    {
        interstitial.AdLoaded += interstitial_AdLoaded;
        interstitial.AdFailedToLoad += interstitial_AdFailedToLoad;
        interstitial.AdClosed += interstitial_AdClosed;
        interstitial.AdOpened += interstitial_AdOpened;
    }

    private static void UnSubscribeEvents(InterstitialAd interstitial)
    {
        interstitial.AdLoaded -= interstitial_AdLoaded;
        interstitial.AdFailedToLoad -= interstitial_AdFailedToLoad;
        interstitial.AdClosed -= interstitial_AdClosed;
        interstitial.AdOpened -= interstitial_AdOpened;
        interstitial.Destroy();
    }

    private static void SwitchInterstitialAd()
    {
        // The switch is skipped while an interstitial is on screen, again for a load already
        // switched, and before the next ad has loaded.
        if (_interstitialOpened || _interstitialSwitched || !_interstitialLoaded) { return; }
        if (_currentInterstitial != null)
        {
            UnSubscribeEvents(_currentInterstitial);
        }
        _currentInterstitial = _nextInterstitial;
        _nextInterstitial = null;
        _interstitialSwitched = true;
    }

    static void banner_AdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        // Events arriving after the next banner was released or promoted are ignored.
        if (_nextBanner == null)
        {
            Debugger.Debug("#### AdHub banner load failed duplicated.");
            return;
        }
        Debugger.Debug("#### AdHub banner load failed.");
        _bannerLoading = false;
        UnSubscribeEvents(_nextBanner);
        _nextBanner = null;
    }

    static void banner_AdLoaded(object sender, EventArgs e)
    {
        if (_nextBanner == null)
        {
            Debugger.Debug("#### AdHub banner loaded duplicated.");
            return;
        }
        Debugger.Debug("#### AdHub banner loaded.");
        _bannerLoading = false;
        // The old banner is hidden and destroyed before the new one becomes current, so only one
        // banner stays on screen.
        if (_currentBanner != null)
        {
            _currentBanner.Hide();
            UnSubscribeEvents(_currentBanner);
        }
        if (_bannerVisible)
        {
            _nextBanner.Show();
            _bannerShown = true;
        }
        else
        {
            _nextBanner.Hide();
            _bannerShown = false;
        }
        _currentBanner = _nextBanner;
        _nextBanner = null;
    }

    static void interstitial_AdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        if (_nextInterstitial == null)
        {
            Debugger.Debug("#### AdHub interstitial load failed duplicated.");
            return;
        }
        Debugger.Debug("#### AdHub interstitial load failed.");
        // Marking the failed load as switched stops SwitchInterstitialAd from putting the empty
        // next slot over the current ad.
        _interstitialSwitched = true;
        UnSubscribeEvents(_nextInterstitial);
        _nextInterstitial = null;
    }

    static void interstitial_AdLoaded(object sender, EventArgs e)
    {
        if (_nextInterstitial == null)
        {
            Debugger.Debug("#### AdHub interstitial loaded duplicated.");
            return;
        }
        Debugger.Debug("#### AdHub interstitial loaded.");
        _interstitialLoaded = true;
        // Promotes at once unless an interstitial is open; then interstitial_AdClosed does it.
        SwitchInterstitialAd();
    }

    static void interstitial_AdOpened(object sender, EventArgs e)
    {
        _interstitialOpened = true;
    }

    static void interstitial_AdClosed(object sender, EventArgs e)
    {
        _interstitialOpened = false;
        // A load that finished while the ad was open is promoted once the ad closes.
        SwitchInterstitialAd();
    }

    #endregion
}
