/*
 * Runs a single level session. StartGame either resumes a saved unfinished game or loads a fresh
 * level file, sets the countdown from server config, shuffles fresh timed layouts, and builds the
 * board and header before showing the view. Update advances both clocks each frame unless a pause,
 * tutorial or level-time popup is up, and the countdown raises the level-time popup when it
 * reaches zero. Finishing, losing, pausing and leaving hand progress to PlayerProgressManager and
 * control to the levels or packs menu. A coroutine started in OnEnable sweeps the header highlight
 * after each quiet interval, held back while hint mode or the pause is on.
 */
using System.Collections;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameView : Singleton<GameView>, IView
{
    public GameBoard board;
    public GamePausePanel pausePanel;

    public FinishPanel finishPanelNormal;
    public FinishPanel finishPanelPad;
    
    public TopPanelFacade topPanel;
    
    public LevelListItemInfo currentLevel;
    public LevelInfo currentLevelInfo;
    public RectTransform background;
    public RectTransform hintCanvas;
    
    public GameObject trailPrefab;
    public GameObject explosionPrefab;
    
    /// <summary>
    /// Local x of both header highlight images at rest; the sweep moves them to the mirrored +116
    /// and then snaps them back here.
    /// </summary>
    private float startPos = -116.0f;
    /// <summary>
    /// Seconds each highlight sweep takes.
    /// </summary>
    private float animTime = 0.7f;
    /// <summary>
    /// Seconds of unpaused time between highlight sweeps; ResetHighlightTimer reloads timeLeft from
    /// it.
    /// </summary>
    private float delay = 10f;

    public GameObject finishBtnCont;
    
    public bool GameInProgress;
    public bool userMakedFirstTurn; //first move on game board after timer reset/start

    /// <summary>
    /// Seconds played on this level, counting up even on untimed levels; it is restored from a
    /// saved game and sent to analytics as whole seconds on completion.
    /// </summary>
    public float realGameTimer;
    /// <summary>
    /// Seconds left on a timed level; Update lowers it on untimed levels too, but only timed levels
    /// display it or act on it.
    /// </summary>
    public float gameCountdown;
    /// <summary>
    /// Time limit from server config, or -1 when the level has no entry; -1 marks the level as
    /// untimed throughout this class.
    /// </summary>
    public float levelTime;

    public bool hintMode;
    private bool highlightPaused;
    /// <summary>
    /// Seconds until the next highlight sweep, counted down by HighlightTimer.
    /// </summary>
    private float timeLeft;

    /// <summary>
    /// Pad devices get their own finish panel layout; every use goes through this choice, so Awake
    /// initializes only the panel in use.
    /// </summary>
    private FinishPanel finishPanel
    {
        get
        {
            if (ApplicationController.inst.IsPad)
            {
                return finishPanelPad;
            }

            return finishPanelNormal;
        }
    }
    /// <summary>
    /// Set by FinishGame when SaveLevelCompleted returns true and cleared on every StartGame;
    /// StartNextGame uses it to queue the next level's unlock animation.
    /// </summary>
    public bool FirstTimePassed { get; private set; }
    
    public void Awake()
    {
        finishPanel.Initialize();
        finishBtnCont.SetActive(BuildTypeSettings.inst.TestButtonEnabled);
    }

    /// <summary>
    /// Unity stops this component's coroutines when the object is deactivated, so each re-show
    /// through Show restarts the highlight loop here.
    /// </summary>
    public void OnEnable()
    {
        StartHighlightTimer();
    }
    
    public void StartGame(LevelListItemInfo level)
    {
        currentLevel = level;
        FirstTimePassed = false;
        // The limit must be loaded before InitGameTimer, which copies it into the countdown on a
        // fresh start.
        LoadLevelTime();
        // True when no saved unfinished game exists and the level came from its file.
        bool freshStart = LoadLevelInfo();
        InitGameTimer(freshStart);
        InternalStartGame(freshStart);
        SetupHeader();
        AdsController.inst.CacheFSAd(level.title);
        LeanTween.delayedCall(1.0f, () => TutorialPopup.inst.CheckAndShow(level.title));
		AdsController.inst.ShowBannerAd();
        AnalyticsController.inst.RegisterScreenView("Game", currentLevel.title);
    }

    private void LoadLevelTime() {
        ServerConfig.IDValueItemDO res = Singleton<ServerConfig>.inst.Config.Common.LevelTime.FirstOrDefault(lt => lt.id == currentLevel.title); 
        // Example: an entry with value 90 gives a 90-second limit; no entry for the title gives
        // -1.
        levelTime = (res != null) ? res.value : -1;
    }

    private bool LoadLevelInfo()
    {
        // A saved unfinished game takes priority, so the player resumes the stored board.
        currentLevelInfo = PlayerProgressManager.inst.LoadUncompletedGame(currentLevel.fileName);
        if (currentLevelInfo == null)
        {
            currentLevelInfo = Singleton<LevelSerialization>.inst.LoadFromFile(currentLevel.fileName);
            // A start is recorded only for levels not completed before, so replays are not
            // counted.
            if (!PlayerProgressManager.inst.IsLevelCompleted(currentLevel.title)) {
                AnalyticsController.inst.RegisterLevelStarted(currentLevel.title);
            }
            return true;
        }

        return false;
    }

    private void InitGameTimer(bool freshStart) {
        if (freshStart) {
            realGameTimer = 0;
            gameCountdown = levelTime;
        } else {
            // Resumed games continue both clocks from the values saved with the unfinished game,
            // so the countdown does not refill.
            realGameTimer = PlayerProgressManager.inst.LoadUncompletedGameRealTime(currentLevel.fileName);
            gameCountdown = PlayerProgressManager.inst.LoadUncompletedGameCountdown(currentLevel.fileName);
        }
    }

    private void InternalStartGame(bool freshStart)
    {
        ViewManager.inst.HidePopup(pausePanel);
        ViewManager.inst.ShowView(this, false);
        finishPanel.Close();
        GameInProgress = true;
        userMakedFirstTurn = false;

        // Only fresh timed levels are shuffled, and the shuffle runs before InitBoard so the board
        // is built from the shuffled cell list; resumed games keep their stored layout.
        if (freshStart && levelTime != -1) {
            ShuffleBoard();
        }
        
        board.InitBoard(currentLevelInfo);
        // This also clears any highlight pause left set by hint mode or an earlier pause.
        ResetHighlightTimer(); 
    }

    public void SetupHeader()
	{
        // levelTime is -1 when untimed, so any non-negative limit selects the timed header and its
        // timer text.
        bool isTimed = (levelTime >= 0);
        topPanel.HeaderText.font = ApplicationController.inst.ActualFont;
        topPanel.HeaderTimedText.font = ApplicationController.inst.ActualFont;

        if (isTimed) {
            topPanel.HeaderTimedText.gameObject.SetActive(true);
            topPanel.HeaderText.gameObject.SetActive(false);
            topPanel.TimerText.gameObject.SetActive(true);
            // The number shown is the part of the title after the first dash: "3-12" gives "12".
            // With no dash, IndexOf returns -1, so Substring(0) keeps the whole title.
            topPanel.HeaderTimedText.text = Localization.GetText("game_level") + currentLevel.title.Substring(currentLevel.title.IndexOf('-') + 1);
        } else {
            topPanel.HeaderTimedText.gameObject.SetActive(false);
            topPanel.HeaderText.gameObject.SetActive(true);
            topPanel.TimerText.gameObject.SetActive(false);
            topPanel.HeaderText.text = Localization.GetText("game_level") + currentLevel.title.Substring(currentLevel.title.IndexOf('-') + 1);
        }
        // Hint buttons stay hidden for the first six levels of pack1 (list indexes 0 to 5).
        if (currentLevel.pack.packId == "pack1" && currentLevel.pack.levels.IndexOf(currentLevel) < 6) {
            topPanel.HintBtnsContainer.SetActive(false);
        } else {
            topPanel.HintBtnsContainer.SetActive(true);
        }
        
        topPanel.HintPriceText.text = PlayerProgressManager.inst.ActualHintPrice.ToString();
        // The video hint button appears only when the config enables it and this level's video
        // hint has not been taken yet.
        topPanel.VideoHintBtn.gameObject.SetActive(Singleton<ServerConfig>.inst.Config.Common.HintForVideoEnabled && !PlayerProgressManager.inst.IsVideoHintTaked(currentLevel.title));
        // Redraws the timer text at once; the call does nothing on untimed levels.
        UpdateGameTimer();
    }

    public void OnShopClick()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);
        OpenShop();
    }

    public void OnVideoHintClick()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);
        // Callback cases: loaded and succeeded grants a hint; loaded but not succeeded grants
        // nothing; not loaded while offline shows the no-internet notice; not loaded while online
        // still grants a hint.
        AdsController.inst.ShowVideoAd((loaded, success) =>
        {
            if (loaded)
            {
                if (success)
                    UseRandomHint(true);
            }
            else
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                    PopUp.inst.PopupInfo(Localization.inst["util_noInternet"], null, null);
                else
                    UseRandomHint(false);
            }
        });
    }

    public void OnHintPress()
    {
        // The button toggles hint mode, so a second press turns it off.
        if (hintMode)
        {
            AudioController.inst.PlaySound(SoundType.ButtonClick);
            DisableHint();
        }
        else
        {
            // Entering hint mode needs at least the current hint price in coins, otherwise the
            // press opens the shop; coins are only compared here, not deducted.
            if (PlayerProgressManager.inst.Coins < PlayerProgressManager.inst.ActualHintPrice)
            {
                OnShopClick();
            }
            else
            {
                AudioController.inst.PlaySound(SoundType.ButtonClick);
                hintMode = true;
                topPanel.HintBtnAnim.gameObject.SetActive(true);
                // Holds the highlight countdown while hint mode is on; DisableHint releases it.
                highlightPaused = true;
                // The ping-pong fade starts only when no tween runs on the object, so repeated
                // entries do not stack loops.
                if (!LeanTween.isTweening(topPanel.HintBtnAnim.gameObject)) 
                {
                    LeanTween.alpha(topPanel.HintBtnAnim, 0.3f, 0.7f).setLoopPingPong();
                }
            }           
        }
    }
    
    public void ShuffleBoard()
    {
        // Performs as many counted swaps as there are entries in startCellsInfo, drawing two
        // random indexes each try. A try with an empty slot, a fixed hex or a rotate-in-place cell
        // is retried without counting. i and j may be equal, which counts as a swap that changes
        // nothing.
        int cellCount = currentLevelInfo.startCellsInfo.Count;
        int shuffleStep = cellCount;
        bool hasFixed = false;
        while(shuffleStep > 0)
        {
            int i = Random.Range(0, cellCount);
            int j = Random.Range(0, cellCount);
            hasFixed = false;
            if (currentLevelInfo.startCellsInfo[i] == null || currentLevelInfo.startCellsInfo[j] == null)
            {
                continue;
            }
            
            if (currentLevelInfo.startCellsInfo[i].hexInfo.@fixed || currentLevelInfo.startCellsInfo[j].hexInfo.@fixed)
            {
                continue;
            }
            
            // Both cells get a random rotation before the pair is judged, so a rejected pair can
            // still come out rotated.
            if(!CanReplaceRotatedCell(currentLevelInfo.startCellsInfo[i]))
                hasFixed = true;
            if(!CanReplaceRotatedCell(currentLevelInfo.startCellsInfo[j]))
                hasFixed = true;
            
            if (hasFixed)
            {
                continue;
            }
            
            CellInfo tmp = currentLevelInfo.startCellsInfo[i];
            currentLevelInfo.startCellsInfo[i] = currentLevelInfo.startCellsInfo[j];
            currentLevelInfo.startCellsInfo[j] = tmp;
            shuffleStep--;
        }
    }

    /// <summary>
    /// Rotates a rotatable hex by a random number of RotateNext steps, then reports whether the
    /// cell may change place. It returns false only for RotateNoMove and true for NoRotate and
    /// every other type. The bound Random.Range(0,6) is drawn anew on each loop test, so no more
    /// than 5 steps are taken.
    /// </summary>
    private bool CanReplaceRotatedCell(CellInfo cellInfo)
    {
        if (cellInfo.hexInfo.rotationType != RotationType.NoRotate)
        {
            for (int i = 0; i < Random.Range(0,6); i++)
            {
                cellInfo.hexInfo.RotateNext();
            }

            if (cellInfo.hexInfo.rotationType == RotationType.RotateNoMove)
                return false;
        }

        return true;
    }

    void Update()
    {
        if (!GameInProgress)
        {
            return;
        }
        // Both clocks stand still while the pause panel, the tutorial or the level-time popup is
        // showing; the last of these keeps the countdown from running on after it reaches zero.
        if (!pausePanel.isActiveAndEnabled && !TutorialPopup.inst.isActiveAndEnabled && !LevelTimePopup.inst.isActiveAndEnabled)
        {
            realGameTimer += Time.deltaTime;
            gameCountdown -= Time.deltaTime;
	        if (levelTime != -1) {
            	UpdateGameTimer();
	        }
        }
    }

    void UpdateGameTimer() {
        if (levelTime == -1) {
            return;
        }

		// Clamping lets the check below match exactly zero once the countdown has run out.
		if (gameCountdown < 0) {
			gameCountdown = 0;
		}
			
		// Shows whole seconds as mm:ss, so 125.7 becomes 125 and is shown as "02:05".
		topPanel.TimerText.text = string.Format("{0:00}:{1:00}", (int)gameCountdown / 60, ((int)gameCountdown % 60));
		if (gameCountdown == 0) {
			// Once shown, the active popup stops Update from calling this again, so the popup is
			// raised once per run-out; AddLevelTime can lift the countdown above zero again.
			LevelTimePopup.inst.ShowPopup();
		}
    }
    
    public void ResetLevel()
    {
        // Deleting the saved game makes StartGame load the level file afresh, so the clocks
        // restart and timed levels are reshuffled.
        PlayerProgressManager.inst.RemoveUncompletedGame(currentLevel.fileName, currentLevel.title);
        
        userMakedFirstTurn = false;
        StartGame(currentLevel);
    }
    
    public void StartNextGame()
    {
        // Leaving the last level of a pack goes to the packs menu in three cases: there is no next
        // pack, the next pack is still locked (a paid pack also gets its purchase popup), or its
        // unlock has not been animated yet. CheckNextPackToAnimate may have set
        // PackIdToOpenAnimate for that last case.
        if (currentLevel.pack.levels.Last() == currentLevel)
        {
            if(currentLevel.pack.nextPackInfo==null)
            {
                ViewManager.inst.ShowView(PacksMenuView.inst, false);
                return;
            }
            if (Singleton<LevelSerialization>.inst.IsPackLocked(currentLevel.pack.nextPackInfo.packId))
            {
                ViewManager.inst.ShowView(PacksMenuView.inst, false);
                if(currentLevel.pack.nextPackInfo.IsPaidPack)
                    PaidPackPopup.inst.ShowPopup(currentLevel.pack.nextPackInfo);
                return;
            }

            if (!PlayerProgressManager.inst.IsPackUnlockAnimated(currentLevel.pack.nextPackInfo.packId))
            {
                ViewManager.inst.ShowView(PacksMenuView.inst, false);
                return;
            }
        }
        
        // Otherwise the next level's pack opens with that level's start popup queued, and after a
        // first completion it is also queued for the unlock animation; with no next level the
        // current pack reopens.
        LevelListItemInfo level = Singleton<LevelSerialization>.inst.FindNextLevelTo(currentLevel, false);
        if (level != null)
        {
            if(FirstTimePassed)
                LevelsMenuView.inst.LevelInfoAnimation = level;
            LevelsMenuView.inst.LevelInfoStartPopup = level;
            LevelsMenuView.inst.OpenPack(level.pack);
        }else
            LevelsMenuView.inst.OpenPack(currentLevel.pack);
    }

    public bool CanStartNextGame()
    {
        // False only on the final level of the final pack.
        return !(currentLevel.pack.levels.Last() == currentLevel && currentLevel.pack == Singleton<LevelSerialization>.inst.Packs.Last());
    }

    [UsedImplicitly] 
	public void FinishGame() {
		// Hint and continue counts are read from per-title PlayerPrefs keys, defaulting to 0, and
		// sent to analytics with the fail count.
		int hintsUsed = PlayerPrefs.GetInt("hints_use_" + currentLevel.title, 0);
		int continues = PlayerPrefs.GetInt("continue_use_" + currentLevel.title, 0);
		int failated = PlayerProgressManager.inst.GetLevelFails(currentLevel.title);
		
		// The completion branch (sync, analytics, available levels, daily goal, next-pack
		// animation) runs only when SaveLevelCompleted returns true; fails are reset either way.
		if (PlayerProgressManager.inst.SaveLevelCompleted(currentLevel.title)) {
			FirstTimePassed = true;
			SyncController.inst.SendLevelCompleted(currentLevel.title, null);
			AnalyticsController.inst.RegisterLevelCompleted(currentLevel.title, failated, hintsUsed, continues, (int)realGameTimer);

			PlayerProgressManager.inst.RefreshAvailableLevels(currentLevel.pack);
			
			Singleton<DailyGoal>.inst.PassLevel(currentLevel);
			CheckNextPackToAnimate();
		}
		GameInProgress = false;
		PlayerProgressManager.inst.ResetLevelFails(currentLevel.title);

		if (currentLevel.pack == Singleton<LevelSerialization>.inst.FirstPack) {
			AudioController.inst.PlaySound(SoundType.LevelCompleted1);
		} else {
			AudioController.inst.PlaySound(SoundType.LevelCompleted2);
		}

		AdsController.inst.StopBannerAd();
		finishPanel.ShowFinish(currentLevel);
    }

    private void CheckNextPackToAnimate()
    {
        // Flags the next pack for the packs menu unlock animation, but only when this level closes
        // its pack and the next pack is unlocked and not yet animated.
        if (currentLevel.pack.levels.Last() != currentLevel)
            return;

        if (currentLevel.pack.nextPackInfo != null 
            && !Singleton<LevelSerialization>.inst.IsPackLocked(currentLevel.pack.nextPackInfo.packId)
            && !PlayerProgressManager.inst.IsPackUnlockAnimated(currentLevel.pack.nextPackInfo.packId))
        {
            PacksMenuView.inst.PackIdToOpenAnimate = currentLevel.pack.nextPackInfo.packId;
        }
    }

    [UsedImplicitly]
    public void GamePause(bool sound) {
        if (sound) AudioController.inst.PlaySound(SoundType.ButtonClick);

        AdsController.inst.HideBannerAd();
        ViewManager.inst.ShowPopup(pausePanel);
        DisableHint();

        // An untimed level the player has not touched is not saved; timed levels are saved at any
        // point so their countdown is kept.
        if (userMakedFirstTurn || levelTime != -1) {
            PlayerProgressManager.inst.SaveCurrentUncompletedGame();
        }

        SyncController.inst.SendHints();
        PauseHighlightTimer(true);
    }
    
    public void DropToLevels()
    {
        AdsController.inst.HideBannerAd();
        DisableHint();
        LevelsMenuView.inst.OpenPack(currentLevel.pack);
    }
    public void DisableHint()
    {
        // Returns early when hint mode is off, so a highlight pause set by GamePause is not
        // cleared here.
        if (!hintMode)
            return;
        hintMode = false;
        highlightPaused = false;
        topPanel.HintBtnAnim.gameObject.SetActive(false);
    }

    private void UseRandomHint(bool showed)
    {
        // Picks random non-fixed cells that have a full chain down to hexInfo and asks each to
        // apply a video hint. It stops at the first cell that accepts or after 10 tries. The video
        // hint is marked taken either way, and SetupHeader then hides the video button.
        var availCells = board.cellsList.Where(c => (c != null && c.boardHex != null && c.boardHex.cellInfo != null 
                && c.boardHex.cellInfo.hexInfo != null && !c.boardHex.cellInfo.hexInfo.@fixed))
            .ToList();
        bool hintUsed = false;
        int count = 0;
        do
        {
            int randId = Random.Range(0, availCells.Count());
            hintUsed = availCells[randId].boardHex.UseVideoHint();
            count++;
        } while (!hintUsed && count < 10);
        PlayerProgressManager.inst.SetVideoHintTaked(currentLevel.title);
        SetupHeader();
    }

    [UsedImplicitly]
    public void AddLevelTime() {
        // Adds the server's continue time to the countdown.
        gameCountdown += Singleton<ServerConfig>.inst.Config.Common.ContinueTime;
    }

    public void LoseLevel() {
        GameInProgress = false;
        // The saved game is removed so the next attempt starts fresh, and the start popup is
        // queued so the levels menu offers this level again.
        PlayerProgressManager.inst.RemoveUncompletedGame(currentLevel.fileName, currentLevel.title);
        PlayerProgressManager.inst.RegisterLevelFail(currentLevel.title);
        LevelsMenuView.inst.LevelInfoStartPopup = currentLevel;
        DropToLevels();
    }

    public void OpenShop() {
        // Clearing the flag halts Update's clocks while the shop is open.
        GameInProgress = false;
        ViewManager.inst.ShowView(ShopView.inst, false);
    }

    public void ResetHighlightTimer()  //call on close fullscreen adv, reset board
    {
        timeLeft = delay;
        highlightPaused = false;
    }

    public void PauseHighlightTimer(bool state)
    {
        highlightPaused = state;
    }
    
    private void StartHighlightTimer()
    {
        StartCoroutine(HighlightTimer());
    }

    private IEnumerator HighlightTimer()
    {
        // Counts timeLeft down by frame time after each end-of-frame wait, skipping frames while
        // paused, and at zero plays the sweep and reloads the delay. The reload makes timeLeft
        // positive again, so the next pass yields instead of looping without a wait.
        while (true)
        {
            if (timeLeft > 0)
            {
                yield return new WaitForEndOfFrame();
                if (!highlightPaused)
                {
                    timeLeft -= Time.deltaTime;
                }
            }
            else
            {
                AnimHintHighligth();
                ResetHighlightTimer(); 
            }
        }
    }

    private void AnimHintHighligth()
    {
        // Both highlights travel from startPos to its mirror; the center one starts 0.02 seconds
        // later, and its completion snaps both back to startPos with y and z unchanged.
        LeanTween.moveLocalX(topPanel.BorderHighlight, -startPos, animTime);
        LeanTween.moveLocalX(topPanel.CenterHighlight, -startPos, animTime).setDelay(0.02f)
            .setOnComplete(ResetHighlight);
    }

    private void ResetHighlight()
    {
        topPanel.BorderHighlight.transform.localPosition = new Vector3(startPos,
            topPanel.BorderHighlight.transform.localPosition.y, topPanel.BorderHighlight.transform.localPosition.z);
        topPanel.CenterHighlight.transform.localPosition = new Vector3(startPos,
            topPanel.CenterHighlight.transform.localPosition.y, topPanel.CenterHighlight.transform.localPosition.z);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Showing resumes the clocks and redraws the timer text at once.
        GameInProgress = true;
        UpdateGameTimer();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        // Hiding stops the clocks, drops hint mode and stops the banner ad; deactivation also
        // stops the highlight coroutine.
        GameInProgress = false;
        hintMode = false;
        AdsController.inst.StopBannerAd();
    }

    public bool isActive()
    {
        return gameObject.activeSelf;
    }

    public void Back()
    {
        // Back closes the topmost panel first, the pause panel and then the finish panel; with
        // neither open it pauses the game without a click sound.
        if (pausePanel.isActive())
        {
            pausePanel.Back();
        }
        else if (finishPanel.isActive())
        {
            finishPanel.Back();
        }
        else
        {
            GamePause(false);
        }
    }

    public void RefreshContent()
    {

    }
}
