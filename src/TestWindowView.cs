/*
 * Debug screen whose buttons grant coins and cache or show test ads through the ads controller. It
 * navigates back through the view manager like the other views.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestWindowView : Singleton<TestWindowView>, IView
{
    public Button offerBtn;
    public Button packUnavailBtn;
    public Button packAvailBtn;
    public Button gameCompleteBtn;

    public void AddCoins()
    {
        // Adds a flat 1000 coins directly to the player's balance.
        PlayerProgressManager.inst.Coins += 1000;
    }

    public void CacheFS()
    {
        // The ad calls on this screen use the placement name "test".
        AdsController.inst.CacheFSAd("test");
    }

    public void ShowFS_Appodeal()
    {
        AdsController.inst.AppodealController.ShowFSAd("test", null);
    }

    public void ShowVideo_Appodeal()
    {
        AdsController.inst.AppodealController.ShowVideoAd(null);
    }
    
    public void ToMainMenu()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);
        Back();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool isActive()
    {
        return gameObject.activeSelf;
    }

    public void Back()
    {
        ViewManager.inst.Back();
    }

    public void RefreshContent()
    {
    }
}
