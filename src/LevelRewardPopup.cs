/*
 * Shows the reward for finishing a level and grants it as the popup opens, either coins or energy
 * but not both. ShowPopup picks the block by whether the coin reward is positive, credits the
 * player, records the reward as received, keeps the chosen canvas in prizeCanvas and hands the
 * popup to ViewManager. Show passes a fade-in of that canvas to the shared appear helper, and Back
 * hands AfterClose to the disappear helper so the caller's callback runs from there.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class LevelRewardPopup : Singleton<LevelRewardPopup>, IPopup
{
	public RectTransform background;
	public RectTransform tint;
	public RectTransform body;
	public Text headerText;
	public Text messageText;
	public Text okText;
    public GameObject coinsBlock;
	public Text coinsText;
    public GameObject energyBlock;
    public Text energyText;
	public CanvasGroup coinsCanvas;
	public CanvasGroup energyCanvas;
    /// <summary>
    /// Set by ShowPopup to whichever reward canvas is visible; Show fades this field, so ShowPopup
    /// has to run first.
    /// </summary>
    private CanvasGroup prizeCanvas;

	private Action onClose;

    #region Mono

    void Awake()
    {
        headerText.font = Singleton<ApplicationController>.inst.ActualFont;
        headerText.text = Localization.GetText("game_congratulations");

        messageText.font = Singleton<ApplicationController>.inst.ActualFont;
        messageText.text = Localization.GetText("common_levelReward");

        okText.font = Singleton<ApplicationController>.inst.ActualFont;
        okText.text = Localization.GetText("util_ok");
    }

    #endregion

    public void ShowPopup(LevelListItemInfo level, Action callback)
	{
		onClose = callback;
		// A zero or negative coin reward falls through to energy: coins 0 and energy 5 shows and
		// grants +5 energy.
		if (level.ActualCoinsReward > 0)
		{
            coinsBlock.SetActive(true);
            energyBlock.SetActive(false);
			coinsText.text = level.ActualCoinsReward.ToString();		
			// Coins are credited here, before the popup is shown, so how the popup is closed does
			// not affect the grant.
			Singleton<PlayerProgressManager>.inst.Coins += level.ActualCoinsReward;
			prizeCanvas = coinsCanvas;
		}
		else 
		{
            coinsBlock.SetActive(false);
            energyBlock.SetActive(true);
			energyText.text = level.ActualEnergyReward.ToString();		
			Singleton<EnergyController>.inst.IncreaseEnergy(level.ActualEnergyReward);
			prizeCanvas = energyCanvas;
		}
		
		// Hidden up front so the prize does not flash before the fade in AnimatePrizeImage.
		SetPrizeAlpha(prizeCanvas, 0);
		Singleton<ViewManager>.inst.ShowPopup(this);
		// The reward is recorded as taken under the level's title right after crediting it.
		Singleton<PlayerProgressManager>.inst.SetLevelRewardGot(level.title);
		Singleton<AnalyticsController>.inst.RegisterPopupView("LevelRewardPopup." + level.title);
	}

    private void AnimatePrizeImage(CanvasGroup prizeCanvas)
    {
        SetPrizeAlpha(prizeCanvas, 0);
		 // One-second fade from 0 to 1 on the canvas passed in, which Show supplies from the
		 // field.
		 LeanTween.value(gameObject, 
		                 value => SetPrizeAlpha(prizeCanvas, value), 
		                 0f, 
		                 1f, 
		                 1f);
    }

    private void SetPrizeAlpha(CanvasGroup prizeCanvas, float value)
    {
        prizeCanvas.alpha = value;
    }

    public void Close()
    {
        Singleton<AudioController>.inst.PlaySound(SoundType.ButtonClick);
        Back();
    }

    private void AfterClose()
    {
        if (onClose != null)
        {
            // Cleared before the call, so a popup opened by it keeps its own callback.
            Action callback = onClose;
			onClose = null;
            callback();
        }
    }

    public void Show()
    {
        PopupBaseUtils.Appear(gameObject, background, tint, body, null, () => AnimatePrizeImage(prizeCanvas));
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
        PopupBaseUtils.Disappear(gameObject, background, tint, AfterClose);
    }
}
