/*
 * Adapts the Appodeal SDK to the game's banner, fullscreen and rewarded-video provider interfaces,
 * and receives the SDK's interstitial and rewarded-video events. The constructor configures and
 * initializes the SDK and registers this object as listener, so one instance must exist before any
 * show call. Each show stores the caller's callback in a field, and the matching close event hands
 * it back through a short delayed call.
 */
using System;
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AppodealController : IBannerAdsPovider, IFSAdsProvider, IVideoAdsProvider, IInterstitialAdListener, IRewardedVideoAdListener, IPermissionGrantedListener
{
    private Action<bool, bool> externalVideoCallback;
    private Action externalFSCallback;

    public AppodealController ()
    {
        Appodeal.disableLocationPermissionCheck();
        Appodeal.disableWriteExternalStoragePermissionCheck();
        Appodeal.disableNetwork("inmobi");
        Appodeal.disableNetwork("yandex");
        Appodeal.initialize("APPODEAL_APP_KEY", Appodeal.INTERSTITIAL | Appodeal.BANNER_BOTTOM | Appodeal.REWARDED_VIDEO);
      
		Appodeal.setInterstitialCallbacks(this);
        Appodeal.setRewardedVideoCallbacks(this);

        Appodeal.setTabletBanners(true);
	}

    #region Banner Ads implementation

    public void ShowBannerAd()
    {
        Appodeal.show(Appodeal.BANNER_BOTTOM);
    }

    public void HideBannerAd()
    {
        // HideBannerAd and StopBannerAd behave identically: both hide the BANNER type, while
        // ShowBannerAd shows BANNER_BOTTOM.
        Appodeal.hide(Appodeal.BANNER);
    }

    public void StopBannerAd()
    {
        Appodeal.hide(Appodeal.BANNER);
    }

    #endregion
 
    #region Fullscreen Ads implementation

    public void CacheFSAd(string levelTitle)
    {
    }

    public bool ShowFSAd(string levelTitle, Action callback)
    {
        // Only one callback is held, and it is stored before the load check, so a newer call
        // replaces an older one. When nothing is loaded this returns false, and AdsController runs
        // the callback itself.
        externalFSCallback = callback;

        if (!Appodeal.isLoaded(Appodeal.INTERSTITIAL))
        {
            return false;
        }
        
        Appodeal.show(Appodeal.INTERSTITIAL);
        return true;
    }

    #region IInterstitialAdListener implementation

    public void onInterstitialLoaded(bool isPrecache)
    {
    }

    public void onInterstitialFailedToLoad()
    {
    }

    public void onInterstitialShown()
    {
    }

    public void onInterstitialClosed()
    {
        // The close event is the only interstitial event that completes a fullscreen show. The
        // load, shown and click events are ignored.
        CallExternalFSCallback();
    }

    public void onInterstitialClicked()
    {
    }

    #endregion

    #endregion

    #region Rewarded Video Ads
    public void ShowVideoAd(Action<bool, bool> callback)
    {
        externalVideoCallback = callback;
        // When nothing is loaded, the callback still goes through the delayed path with (false,
        // false), so the answer arrives asynchronously here as well.
        if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        else
            CallExternalVideoCallback(false, false);
    }

    #region IRewardedVideoAdListener implementation

    public void onRewardedVideoLoaded()
    {
    }

    public void onRewardedVideoFailedToLoad()
    {
    }

    public void onRewardedVideoShown()
    {
    }

    public void onRewardedVideoFinished(int amount, string name)
    {
    }

    public void onRewardedVideoClosed(bool finished)
    {
        // Reports (true, finished): the ad did load, and success means it was watched to the end.
        // For example, closing early yields (true, false).
        if (finished)
            CallExternalVideoCallback(true, true);
        else
            CallExternalVideoCallback(true, false);
    }

    #endregion

    #endregion

    //Appodeal vidoead delegates sometimes getting called as soon as we load or show ads so we have to delay it
    private void CallExternalVideoCallback(bool loaded, bool success)
    {
        // The field is cleared after the callback runs, so a stored callback fires at most once.
        // If two delayed calls are queued, the second finds null and does nothing.
        if(externalVideoCallback == null)
            return;
        LeanTween.delayedCall(0.1f, ()=>
        {
            if (externalVideoCallback != null)
                externalVideoCallback(loaded, success);
            externalVideoCallback = null;
        });
    }

    private void CallExternalFSCallback()
    {
        if(externalFSCallback == null)
            return;
        LeanTween.delayedCall(0.1f, ()=>
        {
            if (externalFSCallback != null)
                externalFSCallback();
            externalFSCallback = null;
        });
    }

    #region IPermissionGrantedListener implementation

    public void writeExternalStorageResponse(int result)
    {
    }

    public void accessCoarseLocationResponse(int result)
    {
    }

    #endregion

}
