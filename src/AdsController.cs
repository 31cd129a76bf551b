/*
 * Routes banner, fullscreen and rewarded-video requests from the game to ad providers, and
 * implements the same provider interfaces itself so callers use one entry point. Init must run
 * first: it creates the AppodealController and makes it both the preferred provider and the only
 * list entry for each ad type. Before Init, every call finds null providers and either does
 * nothing or reports failure. Each show call tries the preferred provider, then each other
 * provider in its list.
 */
using System;
using System.Collections.Generic;
using AppodealAds.Unity.Api;
using UnityEngine;

/// <summary>
/// Provides primary unified ads API
/// </summary>
public class AdsController : Singleton<AdsController>, IBannerAdsPovider, IFSAdsProvider, IVideoAdsProvider
{
    //Preffered providers for ad showing (will be used to try to show ad at first)
    private IBannerAdsPovider preferedBannerAdProvider;
    private IFSAdsProvider preferedFSAdProvider;
    private IVideoAdsProvider preferedVideoAdProvider;

    /// <summary>
    /// Fallback providers for each ad type. The preferred provider is also in its list, so every
    /// loop below skips it.
    /// </summary>
    private List<IBannerAdsPovider> bannerAdProviders = new List<IBannerAdsPovider>();
    private List<IFSAdsProvider> fsAdProviders = new List<IFSAdsProvider>();
    private List<IVideoAdsProvider> videoAdProviders = new List<IVideoAdsProvider>();

    private AppodealController appodealController;

    public bool AdsEnabled
    {
        get
        {
            // True only when the player has not removed ads and the build configuration enables
            // them. Both are read on each access, so an ad-removal purchase takes effect at the
            // next call.
            return !Singleton<PlayerProgressManager>.inst.IsRemovedAds && BuildConfigurator.Instance.Ads.AdsEnabled;
        }
    }

    public AppodealController AppodealController
    {
        get { return appodealController; }
    }

    #region INIT

    public void Init()
    {
        PrepareAdProviders();
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        // Resumes the Appodeal SDK whenever the app regains focus. Losing focus does nothing here.
        if (hasFocus)
            Appodeal.onResume();
    }

    private void PrepareAdProviders()
    {
        //Prepaation of different providers depending on build configuration and application platform (can be developed later)
        appodealController = new AppodealController (); 

        PrepareBannerAdProviders();
        PrepareFSAdProviders();
        PrepareVideoAdProviders();
    }

    private void PrepareBannerAdProviders()
    {
        bannerAdProviders.Add(appodealController);
        preferedBannerAdProvider = appodealController;
    }

    private void PrepareFSAdProviders()
    {
        fsAdProviders.Add(appodealController);
        preferedFSAdProvider = appodealController;
    }

    private void PrepareVideoAdProviders()
    {
        videoAdProviders.Add(appodealController);
        preferedVideoAdProvider = appodealController;
    }

    #endregion

    #region Banner Ads implementation

    public void ShowBannerAd()
    {
        // Only showing is gated by AdsEnabled. Hide and stop run regardless, so a banner already
        // on screen can still be removed after ads are turned off.
        if(AdsEnabled && preferedBannerAdProvider != null)
            preferedBannerAdProvider.ShowBannerAd();
    }

    public void HideBannerAd ()
    {
        if(preferedBannerAdProvider != null)
            preferedBannerAdProvider.HideBannerAd();
    }

    public void  StopBannerAd ()
    {
        if(preferedBannerAdProvider != null)
            preferedBannerAdProvider.StopBannerAd();
    }

    #endregion

    #region Fullscreen Ads implementation

    public void CacheFSAd(string levelTitle)
    {
        // Because the checks are nested, a level titled "test" gets past this gate even when ads
        // are off or the level is not on the server list. Any other title returns here in that
        // case.
        if(!AdsEnabled || !Singleton<ServerConfig>.inst.IsLevelWithFS(levelTitle))
            if(levelTitle != "test")
                return;

        if (preferedFSAdProvider != null)
            preferedFSAdProvider.CacheFSAd(levelTitle);

        // Caching goes to every provider: the preferred one first, then each other list entry
        // once.
        foreach (IFSAdsProvider provider in fsAdProviders)
        {
            if (provider == preferedFSAdProvider)
                continue;

            provider.CacheFSAd(levelTitle);
        }
    }

    public bool ShowFSAd(string levelTitle, Action callback)
    {
        // The same gate and "test" exemption as CacheFSAd. A skipped show still runs the callback
        // synchronously, so the caller's flow continues.
        if (!AdsEnabled || !Singleton<ServerConfig>.inst.IsLevelWithFS(levelTitle))
            if (levelTitle != "test")
            {
                if (callback != null)
                    callback();

                return false;
            }

		// In the editor nothing is shown and no analytics are recorded. The callback still runs.
		if (Application.isEditor)
		{
			if (callback != null)
				callback();
			return false;
		}
        
        // Each call records one try and exactly one result below. The result is true for the first
        // provider that shows an ad, and false once all of them decline.
        Singleton<AnalyticsController>.inst.RegisterFSTry(levelTitle);

        if (preferedFSAdProvider != null)
        {
            if (preferedFSAdProvider.ShowFSAd(levelTitle, callback))
            {
                Singleton<AnalyticsController>.inst.RegisterFSResult(levelTitle, true);
                return true;
            }
        }

        foreach (IFSAdsProvider provider in fsAdProviders)
        {
            if (provider == preferedFSAdProvider)
                continue;

            if (provider.ShowFSAd(levelTitle, callback))
            {
                Singleton<AnalyticsController>.inst.RegisterFSResult(levelTitle, true);
                return true;
            }
        }
        // Only the no-show case runs the callback here. A provider that returned true is
        // responsible for calling it when its ad closes.
        if (callback != null)
            callback();
        Singleton<AnalyticsController>.inst.RegisterFSResult(levelTitle, false);
        return false;
    }

    #endregion

    #region Video ads implementation

    /// <summary>
    /// Rewarded video has no AdsEnabled check, so it still runs after ads are removed. The callback
    /// receives (loaded, success). If the preferred provider reports not loaded, only the first
    /// other provider is tried, and the return ends the loop after that one attempt. With the list
    /// holding just the preferred provider, the loop skips it and the caller gets (false, false).
    /// </summary>
    public void ShowVideoAd(Action<bool, bool> callback)
    {
        if (preferedVideoAdProvider != null)
            preferedVideoAdProvider.ShowVideoAd((loaded, success)=>
            {
                if (loaded)
                {
                    if (callback != null)
                        callback(true, success);
                }else
                {
                    foreach (IVideoAdsProvider provider in videoAdProviders)
                    {
                        if (provider == preferedVideoAdProvider)
                            continue;

                        provider.ShowVideoAd((loaded1, success1) =>
                        {
                            if (callback != null)
                                callback(loaded1, success1);
                        });
                        return;
                    }
                    if (callback != null)
                        callback(false, false);
                }

            });
        else if (callback != null)
            callback(false, false);
    }

    #endregion

}
