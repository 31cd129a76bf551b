/*
 * Runs the end-of-level panel. ShowFinish shows the decorations and fades in the board shadows,
 * then reveals the buttons, text and daily-goal progress after 0.2 s. After a one-second screen
 * lock it starts a popup chain: the rewards popup on the first pass of level "1-12", the level
 * reward popup when an unclaimed reward exists, or otherwise the crown check directly. The crown
 * check then leads to the offer popup. Next may go through a fullscreen ad, and Menu and Back open
 * a level pack. Close turns everything off again and stops the goal timer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FinishPanel : MonoBehaviour, IOverlay, IPopup
{	
    public Text headerText;

    public Button NextGameBtn;
    public Button MenuBtn;

    public GameObject blocker;

    public GameObject topLeafsContainer;
    public GameObject bottomLeafsContainer;
    public GameObject buttonsContainer;
    public GameObject textContainer;

    public GameObject goalContainer;
    public Text goalProgressText;
    public Text goalTimerText;

    /// <summary>
    /// Handle kept so Close can stop the coroutine. It stays null until ShowDailyGoalProgress
    /// starts one.
    /// </summary>
    Coroutine dailyGoalTimer;

    private bool FirstTimePassed
    {
        get { return GameView.inst.FirstTimePassed; }
    }

	
	/// <summary>
	/// On wider screens the leaf decorations are moved to fixed offsets. For example, 1536x2048
	/// gives a ratio of 0.75 and moves them, while 1080x1920 gives 0.5625 and keeps the scene
	/// layout.
	/// </summary>
	void Start () {
        float ratio = (float)Screen.width / Screen.height;
        if (ratio >= 0.65f)
        {
            topLeafsContainer.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 70f, 0f);
            bottomLeafsContainer.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, -60f, 0f);
        }
	}

    public void Initialize()
    {
        headerText.font = ApplicationController.inst.ActualFont;
        headerText.text = Localization.GetText("game_congratulations");
        
        goalProgressText.font = ApplicationController.inst.ActualFont;
        goalTimerText.font = ApplicationController.inst.ActualFont;
    }

    public void OnMenuClick()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);
        ToPack();
    }

    public void OnNextClick()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);
        // With ads on, the next level starts from the ad's completion callback; otherwise it
        // starts immediately.
        if (AdsController.inst.AdsEnabled)
        {
            AdsController.inst.ShowFSAd(GameView.inst.currentLevel.title, StartNextLevel);
        }
        else
        {
            StartNextLevel();
        }
    }

    void StartNextLevel()
    {
        GameView.inst.StartNextGame();
    }
		
    public void ShowFinish(LevelListItemInfo currentLevel)
    {
        ViewManager.inst.ShowPopup(this);
        NextGameBtn.gameObject.SetActive(GameView.inst.CanStartNextGame());
        blocker.SetActive(true);

        topLeafsContainer.SetActive(true);
        bottomLeafsContainer.SetActive(true);

        EnableShadows();

        // Buttons and text appear 0.2 s after the panel, with the daily-goal progress set up in
        // the same callback.
        LeanTween.delayedCall(0.2f, () =>
        {
            buttonsContainer.SetActive(true);
            textContainer.SetActive(true);
            ShowDailyGoalProgress();
        });

        // On the first pass of level "1-12", the general rewards popup replaces the per-level
        // reward. Every branch locks the screen during its one-second delay, so input cannot act
        // before the next popup opens.
        if (FirstTimePassed && currentLevel.title == "1-12")
        {
            RewardsController.Instance.SetStart();
            ScreenLock.Instance.Activate(false);
            LeanTween.delayedCall(1f, () =>
            {
                ScreenLock.Instance.Deactivate(false);
                RewardsPopup.inst.ShowPopup(CheckAndShowCrownGet);
            });
        }
        else
        {
            // Shows the level reward popup only when the level grants coins or energy that has not
            // been claimed yet.
            if ((currentLevel.ActualCoinsReward > 0 || currentLevel.ActualEnergyReward > 0)
                && !PlayerProgressManager.inst.IsLevelRewardGot(currentLevel.title))
            {
                var tempLevel = currentLevel;
                ScreenLock.Instance.Activate(false);
                LeanTween.delayedCall(1f, () =>
                {
                    ScreenLock.Instance.Deactivate(false);
                    LevelRewardPopup.inst.ShowPopup(tempLevel, CheckAndShowCrownGet);
                });
            }
            else
            {
                ScreenLock.Instance.Activate(false);
                LeanTween.delayedCall(1f, () =>
                {
                    ScreenLock.Instance.Deactivate(false);
                    CheckAndShowCrownGet();
                });
            }
        }
    }

    void EnableShadows()
    {
        foreach (var cell in GameView.inst.board.cellsList)
        {
            // Only cells with an active hex and a visible background get a shadow, which fades to
            // full alpha over one second.
            if (cell.boardHex.gameObject.activeSelf && cell.boardHex.background.enabled)
            {
                EnableShadow(cell.boardHex.shadow.gameObject);
            }
        }
    }

    void EnableShadow(GameObject maskGO)
    {
        maskGO.SetActive(true);
        LeanTween.alpha(maskGO.GetComponent<RectTransform>(), 1f, 1f);
    }

    void DisableShadow(GameObject maskGO)
    {
        maskGO.SetActive(false);
        LeanTween.alpha(maskGO.GetComponent<RectTransform>(), 0f, 0f);
    }
		
    /// <summary>
    /// Turns off the pieces ShowFinish turned on and stops the goal timer if it was started.
    /// </summary>
    public void Close()
    {
        blocker.SetActive(false);
        ViewManager.inst.HidePopup(this);

        topLeafsContainer.SetActive(false);
        bottomLeafsContainer.SetActive(false);

        buttonsContainer.SetActive(false);
        textContainer.SetActive(false);
        goalContainer.SetActive(false);

        if (dailyGoalTimer != null)
            StopCoroutine(dailyGoalTimer);
    }
    /// <summary>
    /// If there is no next level, or it belongs to another pack, this opens the current pack.
    /// Otherwise it opens the shared pack and, on a first pass, marks the next level for the info
    /// animation.
    /// </summary>
    void ToPack()
    {
        var current = GameView.inst.currentLevel;
        var next = LevelSerialization.inst.FindNextLevelTo(current, false);
        if (next == null || next.pack != GameView.inst.currentLevel.pack)
        {
            LevelsMenuView.inst.OpenPack(current.pack);
        }
        else
        {
            if (FirstTimePassed)
            {
                LevelsMenuView.inst.LevelInfoAnimation = next;
            }
            
            LevelsMenuView.inst.OpenPack(next.pack);
        }
    }

    void ShowDailyGoalProgress()
    {
        // Progress appears only after a first pass with at least one level counted. It stays
        // hidden once the goal is already reached, which the crown check handles instead. For
        // example, LevelsToPass 3 and PassedLevels 1 use the key "game_dailyGoalProgress_2".
        if (FirstTimePassed && DailyGoal.inst.PassedLevels > 0)
        {
            if (DailyGoal.inst.PassedLevels >= ServerConfig.inst.Config.DailyGoal.LevelsToPass)
                return;

            var levelsLeft = ServerConfig.inst.Config.DailyGoal.LevelsToPass - DailyGoal.inst.PassedLevels;
            var progressText = Localization.GetText("game_dailyGoalProgress_" + levelsLeft);
            // On pad layouts the localized line breaks become spaces.
            if (ApplicationController.inst.IsPad)
                progressText = progressText.Replace('\n', ' ');
            goalProgressText.text = progressText;

            dailyGoalTimer = StartCoroutine(DailyGoalTimer());

            // Because this runs inside the 0.2 s callback, the goal container appears about 0.9 s
            // after ShowFinish.
            LeanTween.delayedCall(0.7f, () => goalContainer.SetActive(true));
        }
    }

    void CheckAndShowCrownGet()
    {
        // Equality means the daily goal popup appears only when the goal count is exactly reached.
        // The offer popup follows in either case.
        if (FirstTimePassed && DailyGoal.inst.PassedLevels == ServerConfig.inst.Config.DailyGoal.LevelsToPass)
        {
            DailyGoalPopup.inst.LevelTitle = GameView.inst.currentLevel.title;
            DailyGoalPopup.inst.ShowPopup(() =>
            {
                OfferPopup.inst.ShowPopupWithCheckFirstTime();
            });
        }
        else
        {
            OfferPopup.inst.ShowPopupWithCheckFirstTime();
        }
    }

    /// <summary>
    /// Refreshes the remaining daily-goal time every 0.2 s until Close stops the coroutine or the
    /// object is deactivated.
    /// </summary>
    IEnumerator DailyGoalTimer()
    {
        while (true)
        {
            goalTimerText.text = TimeFormatter.GetLongFormatedTime(DailyGoal.inst.GetDailyGoalTime());
            yield return new WaitForSeconds(0.2f);
        }
    }
		
    /// <summary>
    /// Show and Hide only toggle the object, without the appear animation the other popups use.
    /// </summary>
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

    /// <summary>
    /// Same as the menu button, without the click sound.
    /// </summary>
    public void Back()
    {
        ToPack();
    }
}
