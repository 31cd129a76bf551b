/*
 * Offers extra time when a level's timer runs out, priced in coins from the server config.
 * ShowPopup reads the price and the time once and fills the texts. Continue pays and adds time if
 * the player can afford it, otherwise closes and opens the shop, while Back or Close dismisses the
 * popup and loses the level.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class LevelTimePopup : Singleton<LevelTimePopup>, IPopup
{
    public RectTransform background;
    public RectTransform tint;
    public RectTransform body;
    public Text headerText;
    public Text messageText;
    public Text priceText;
    public Text timeText;

    private String continueTime;
    /// <summary>
    /// Cached by ShowPopup and charged by Continue, so ShowPopup has to run first for the charged
    /// price to match the shown one.
    /// </summary>
    private Int32 continuePrice;

    #region Mono

    void Awake()
	{
        headerText.font = Singleton<ApplicationController>.inst.ActualFont;
        headerText.text = Localization.GetText("game_timeIsOut");
        messageText.font = Singleton<ApplicationController>.inst.ActualFont;
        timeText.font = Singleton<ApplicationController>.inst.ActualFont;
    }

    #endregion

    public void ShowPopup()
    {   
		continuePrice = Singleton<ServerConfig>.inst.Config.Prices.ContinuePrice;
		// Time value with the localized seconds suffix appended, reused by the time label and the
		// message format.
		continueTime = Singleton<ServerConfig>.inst.Config.Common.ContinueTime.ToString() + Localization.GetText("util_TimeSeconds");
		priceText.text = continuePrice.ToString();
		timeText.text = "+" + continueTime;
		messageText.text = String.Format(Localization.GetText("game_addTime"), continueTime);
		
		Singleton<ViewManager>.inst.ShowPopup(this);
		Singleton<AnalyticsController>.inst.RegisterPopupView("LevelTimePopup." + Singleton<GameView>.inst.currentLevel.title);
    }

    public void Continue()
    {
        Singleton<AudioController>.inst.PlaySound(SoundType.ButtonClick);
		// An equal balance is enough: 50 coins against a price of 50 leaves 0.
		if (Singleton<PlayerProgressManager>.inst.Coins >= continuePrice)
		{
		    Singleton<PlayerProgressManager>.inst.Coins -= continuePrice;
		    Singleton<PlayerProgressManager>.inst.RegisterContinueUse(Singleton<GameView>.inst.currentLevel.title);
			Singleton<ViewManager>.inst.HidePopup(this);
			Singleton<GameView>.inst.AddLevelTime();
			Singleton<AnalyticsController>.inst.RegisterCoinsSpent("Continue");
			// No close callback here: the game carries on through AddLevelTime rather than
			// LoseLevel.
			PopupBaseUtils.Disappear(gameObject, background, tint, null);
		}
		else 
		{
			Singleton<ViewManager>.inst.HidePopup(this);
			// Too few coins closes the offer without losing the level and opens the shop from the
			// disappear callback.
			PopupBaseUtils.Disappear(gameObject, background, tint, OpenShop);
		}
    }

    private void LoseLevel()
    {
        Singleton<GameView>.inst.LoseLevel();
    }

    private void OpenShop()
    {
        Singleton<GameView>.inst.OpenShop();
    }

    public void Close()
    {
        Singleton<AudioController>.inst.PlaySound(SoundType.ButtonClick);
        Back();
    }

    public void Show()
    {
        PopupBaseUtils.Appear(gameObject, background, tint, body, null, null);
    }

    public void Hide()
    {

    }

    public bool isActive()
    {
        return gameObject.activeSelf;
    }

    public void Back()
    {
        Singleton<ViewManager>.inst.HidePopup(this);
        // Dismissing the offer loses the level, through the disappear callback.
        PopupBaseUtils.Disappear(gameObject, background, tint, LoseLevel);
    }
}
