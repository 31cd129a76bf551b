/*
 * Daily reward popup driven by RewardsController. Showing it marks earlier days as received, sets
 * the prize, and binds the button to claim, or to reset after missed days. Once the popup has
 * appeared, RewardAnimation fills the progress bar up to today and animates today's icon. Claiming
 * grants coins, energy or unlimited energy by day, saves the day and closes; the ShowPopup
 * callback runs after the close animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardsPopup : Singleton<RewardsPopup>, IPopup
{
	public RectTransform background;
	public RectTransform tint;
	public RectTransform body;

	public Text headerText;
	public Text messageText;

	public Text prizeAmounText;
	public Text daysText;
	public Text buttonText;

	public Button button;
	public Image prizeImage;
	public Image fillImage;

	public RewardIcon[] rewards;
	public Sprite[] rewardSprites;

	public CanvasGroup prizeCanvas;

	System.Action onClose;

	void Awake()
	{
		headerText.font = ApplicationController.inst.ActualFont;
		messageText.font = ApplicationController.inst.ActualFont;
		daysText.font = ApplicationController.inst.ActualFont;
		buttonText.font = ApplicationController.inst.ActualFont;

		headerText.text = Localization.GetText ("rewards_header");
		messageText.text = Localization.GetText ("rewards_message");
		daysText.text = Localization.GetText ("rewards_days");
	}

	public void ShowPopup (System.Action callback = null)
	{
		// With daily rewards disabled the popup isn't shown and the callback runs at once.
		if (!ServerConfig.inst.Config.Common.DailyRewardEnabled) {
			if (callback != null) {
				callback.Invoke ();
			}
			return;
		}

		onClose = callback;

		SetRewardState ();

		ViewManager.inst.ShowPopup (this);

		AnalyticsController.inst.RegisterPopupView ("DailyRewardPopup");
	}

	private void SetRewardState ()
	{
		button.onClick.RemoveAllListeners();
		// RewardDay is one-based; this zero-based index picks today's icon, sprite and configured
		// amount.
		int rewardDay = RewardsController.Instance.RewardDay - 1;
		int missedDays = RewardsController.Instance.MissedDays;

		for (int i = 0; i < rewards.Length; i++)
		{
			// Slots from today onward keep their current state here; only ResetRewards sets them
			// back to plain numbers.
			if (i < rewardDay)
			{
				rewards [i].SetReceived ();
			}
		}

		// Any missed day turns the button into a reset instead of a claim.
		if (missedDays > 0)
		{
			buttonText.text = Localization.GetText ("rewards_reset");
			button.onClick.AddListener (ResetRewards);
		}
		else
		{
			buttonText.text = Localization.GetText ("rewards_claim");
			button.onClick.AddListener (GetReward);
		}

		SetRewardImage ();
		if (rewardDay > 0)
		{
			// Each day adds a quarter of the bar: on RewardDay 3 the index is 2, so the bar starts
			// at 0.25 and RewardAnimation fills it to 0.5. On the first day the fill is left as it
			// is.
			SetFillProgress (0.25f * (rewardDay - 1));
		}
	}

	private void SetFillProgress (float value)
	{
		fillImage.fillAmount = value;
	}

	private void SetPrizeAlpha (float value)
	{
		prizeCanvas.alpha = value;
	}

	private void RewardAnimation ()
	{
		int rewardDay = RewardsController.Instance.RewardDay - 1;
		int missedDays = RewardsController.Instance.MissedDays;
		ScreenLock.Instance.Activate ();

		if (missedDays <= 0)
		{
			// The fill tweens from its current value to today's quarter step over 0.5 s; only then
			// do today's icon and the prize appear.
			LeanTween.value (gameObject, (float value) => SetFillProgress (value), fillImage.fillAmount, 0.25f * rewardDay, 0.5f).setOnComplete (delegate {
				rewards [rewardDay].AnimateReceived ();
				AnimatePrizeImage ();
				ScreenLock.Instance.Deactivate ();
			});
		}
		else
		{
			// With missed days, today's slot plays the missed animation and the bar doesn't move.
			rewards [rewardDay].AnimateMissed ();
			ScreenLock.Instance.Deactivate ();
		}
	}

	private void SetRewardImage ()
	{
		SetPrizeAlpha (0f);
		int rewardDay = RewardsController.Instance.RewardDay - 1;
		prizeImage.sprite = rewardSprites [rewardDay];
		// Index 4 is the unlimited-energy day, so its amount is shown as a duration; other amounts
		// are plain numbers.
		if (rewardDay == 4) {
			prizeAmounText.text = TimeFormatter.GetShortFormattedTime (ServerConfig.inst.Config.Common.DailyRewardAmount [rewardDay]);
		} else {
			prizeAmounText.text = ServerConfig.inst.Config.Common.DailyRewardAmount [rewardDay].ToString ();
		}
	}

	private void AnimatePrizeImage ()
	{
		SetPrizeAlpha (0);
		LeanTween.value (gameObject, (float value) => SetPrizeAlpha (value), 0f, 1f, 1f);
	}

	private void ResetRewards ()
	{
		ScreenLock.Instance.Activate ();
		// After the bar empties, every slot is reset and the controller goes back to day 1 with no
		// missed days. SetRewardState then rebinds the button to claiming, and RewardAnimation
		// plays day 1.
		LeanTween.value (gameObject, (float value) => SetFillProgress (value), fillImage.fillAmount, 0f, 0.3f).setOnComplete (delegate {
			for (int i = 0; i < rewards.Length; i++) {
				rewards [i].SetOriginal ();
			}
			RewardsController.Instance.RewardDay = 1;
			RewardsController.Instance.MissedDays = 0;

			SetRewardState ();
			RewardAnimation ();
			ScreenLock.Instance.Deactivate ();
		});
	}

	private void GetReward ()
	{
		int rewardDay = RewardsController.Instance.RewardDay - 1;
		int amount = ServerConfig.inst.Config.Common.DailyRewardAmount [rewardDay];

		// Days 0, 2 and 3 give coins, day 1 gives energy and day 4 gives unlimited energy for the
		// amount. Any other index grants nothing but still saves the day.
		switch (rewardDay)
		{
			case 0:
			case 2:
			case 3:
				PlayerProgressManager.inst.Coins += amount;
				break;
			case 1:
				EnergyController.inst.IncreaseEnergy (amount);
				break;
			case 4:
				EnergyController.inst.EnableUnlimitedEnergy (amount);
				break;
		}

		RewardsController.Instance.SaveNowDay ();
		AnalyticsController.inst.RegisterDailyReward (rewardDay);
		Close ();
	}
	
	public void Close ()
	{
		AudioController.inst.PlaySound (SoundType.ButtonClick);
		Back ();
	}

	private void AfterClose()
	{
		// onClose is cleared after it runs, so it fires once per ShowPopup.
		if (onClose != null) {
			onClose.Invoke ();
			onClose = null;
		}
	}

	public void AnimateShake()
	{
		// The body shrinks to 95% and tweens back to the scale it had, e.g. 0.9 drops to 0.855 and
		// returns to 0.9.
		Vector3 defaultScale = body.localScale;
		body.localScale = new Vector3 (defaultScale.x * 0.95f, defaultScale.y * 0.95f, 1f);
		LeanTween.scale (body, defaultScale, 0.3f);
	}
	
	public void Show ()
	{
		// RewardAnimation is passed as the after-appear callback, so it starts once the tint
		// fade-in ends.
		PopupBaseUtils.Appear (gameObject, background, tint, body, null, RewardAnimation);
	}
	
	public void Hide ()
	{
	}
	
	public bool isActive ()
	{
		return gameObject.activeSelf;
	}
	
	public void Back ()
	{
		ViewManager.inst.HidePopup (this);
		PopupBaseUtils.Disappear (gameObject, background, tint, AfterClose);
	}
}
