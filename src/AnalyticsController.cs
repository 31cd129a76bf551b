/*
 * Sends game telemetry to a Google Analytics tracker and, when the build allows it, Unity
 * Analytics. Init configures the tracker from BuildConfigurator and player progress and logs
 * launch events. Each Register method first checks the statistics switch from BuildTypeSettings,
 * then sends its event through RegisterGAEvent, which drops it when Google Analytics is off for
 * the build. SetGADimensions reapplies custom dimensions on init, on user-id changes, on clicks
 * and on purchases. RegisterPurchase validates receipts asynchronously and raises a flag that the
 * next RegisterCoinsSpent consumes.
 */
using UnityEngine;
using System;
using UnityEngine.Analytics;
using Bravinor;
using BraviNor.PlatformUtils;

public class AnalyticsController : Singleton<AnalyticsController> {

	public GoogleAnalyticsV4 gaTracker;

    public bool IsStatisticsDisabled
    {
        // True when the BuildTypeSettings switch is off; Register methods other than
        // RegisterPurchase return at once in that case.
        get { return !Singleton<BuildTypeSettings>.inst.StatisticsCollection; }
    }

	public void Init() {
        // With statistics off nothing below runs: the tracker is left unconfigured and no launch
        // events are sent.
        if (IsStatisticsDisabled)
        {
            return;
        }

		gaTracker.trackingCode = BuildConfigurator.Instance.Common.GoogleAnalyticsApiKey;
		gaTracker.bundleIdentifier = BuildConfigurator.Instance.GetBundleId();
		gaTracker.bundleVersion = Common.GetAppVersionString();
        // When Google Analytics is disabled for the build, the tracker is put in dry-run mode,
        // which also covers calls made to it directly, as RefreshUserId and SetGADimensions do.
        gaTracker.SetDryRun(!BuildConfigurator.Instance.Common.GoogleAnalyticsEnabled);
        gaTracker.SetUserIDOverride(Singleton<PlayerProgressManager>.inst.UserId);

        SetGADimensions();

        if (BuildConfigurator.Instance.Common.UnityAnalyticsEnabled)
        {
            Analytics.SetUserId(Singleton<PlayerProgressManager>.inst.UserId);
        }

        // The first-launch event is sent before the regular launch event; its label is fixed at
        // "0", while GameLaunch carries the day count since first launch.
        if (Singleton<ConsoleUtils>.inst.IsFirstLaunch)
		{
			RegisterGAEvent("GameFirstLaunch", "0", "0");
		}
		RegisterGAEvent("GameLaunch", "0", Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString ());
	}

    public void RefreshUserId()
    {
        // Unlike Init, this checks no statistics switch; the GA user id is only overridden when GA
        // is enabled, and dimensions are reapplied for the new user.
        if (BuildConfigurator.Instance.Common.GoogleAnalyticsEnabled)
        {
            gaTracker.SetUserIDOverride(Singleton<PlayerProgressManager>.inst.UserId);
        }
        if (BuildConfigurator.Instance.Common.UnityAnalyticsEnabled)
        {
            Analytics.SetUserId(Singleton<PlayerProgressManager>.inst.UserId);
        }
        SetGADimensions();
    }

    /// <summary>
    /// Dimensions 1 and 2 are only ever set to "1" here and this method never clears them; each
    /// name is the CUSTOM_DIMENSION field name plus an index, e.g. index 4 for days since first
    /// launch.
    /// </summary>
    public void SetGADimensions()
    {
        if (Singleton<PlayerProgressManager>.inst.PurchasesCount > 0)
        {
            gaTracker.SetOnTracker(Fields.CUSTOM_DIMENSION.ToString() + "1", "1");
        }

        if (Singleton<PlayerProgressManager>.inst.IsUnlimitedHints)
        {
            gaTracker.SetOnTracker(Fields.CUSTOM_DIMENSION.ToString() + "2", "1");
        }

        //number of days since the first connection of the user
        gaTracker.SetOnTracker(Fields.CUSTOM_DIMENSION.ToString() + "4", Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());

        //for new users:
        if (Singleton<ConsoleUtils>.inst.IsFirstLaunch)
        {
            gaTracker.SetOnTracker(Fields.CUSTOM_DIMENSION.ToString() + "5", "1");
        }
    }

	public void RegisterScreenView(string screenTitle) {
        RegisterScreenView(screenTitle, null);
    }

	/// <summary>
	/// A non-null level is appended after a dot, e.g. title "Game" with level "12" logs "Game.12";
	/// a null level logs the title alone.
	/// </summary>
	public void RegisterScreenView(string screenTitle, string level) {
        if (IsStatisticsDisabled)
        {
            return;
        }

        if (BuildConfigurator.Instance.Common.GoogleAnalyticsEnabled)
        {
			gaTracker.LogScreen(level == null ? screenTitle : screenTitle + "." + level);
        }
	}

	public void RegisterPopupView(string popupTitle) {
        if (IsStatisticsDisabled)
        {
            return;
        }

        if (BuildConfigurator.Instance.Common.GoogleAnalyticsEnabled)
        {
			gaTracker.LogScreen(popupTitle);
        }
	}

    #region Events

    public void RegisterTutorialCompleted(string tutorialId) {
        if (IsStatisticsDisabled)
        {
            return;
        }

        RegisterGAEvent("TutorialCompleted", tutorialId, Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
	}

    public void RegisterLevelStarted(string level) {
        if (IsStatisticsDisabled)
        {
            return;
        }

        RegisterGAEvent("LevelStarted", level, Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
    }

    /// <summary>
    /// Sends up to six events per completion: day and attempts always, then time, hints and
    /// continues only when positive, then the coin balance at the moment of completion.
    /// </summary>
    public void RegisterLevelCompleted(string level, int attempts, int hintsUsed, int continueUsed, int timeForLevel)
    {
        if (IsStatisticsDisabled)
        {
            return;
        }

        RegisterGAEvent("LevelCompletedDay", level, Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
        RegisterGAEvent("LevelCompletedAtempts", level, attempts.ToString());
        if (timeForLevel > 0)
        {
            RegisterGAEvent("LevelTime", level, timeForLevel.ToString());
        }
        if (hintsUsed > 0)
        {
            RegisterGAEvent("LevelHintsUsed", level, hintsUsed.ToString());
        }
        if (continueUsed > 0)
        {
            RegisterGAEvent("LevelContinueUsed", level, continueUsed.ToString());
        }

        RegisterGAEvent("LevelCoinsLeft", level, Singleton<PlayerProgressManager>.inst.Coins.ToString());
    }

    public void RegisterPackUnlocked(string pack)
    {
        if (IsStatisticsDisabled)
        {
            return;
        }

        RegisterGAEvent("PackUnlocked", pack, Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
    }

    public void RegisterPaidPackPopupShowed(string pack)
    {
        if (IsStatisticsDisabled)
        {
            return;
        }

        RegisterGAEvent("PaidPackPopupShowed", pack, Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
    }

    public void RegisterShopOpened()
    {
        if (IsStatisticsDisabled)
        {
            return;
        }

        // Shop events record the view the player came from, while RegisterOfferOpened records the
        // current view; a null view is logged as "None".
        string prevView = Singleton<ViewManager>.inst.PreviousView == null ? "None" : Singleton<ViewManager>.inst.PreviousView.ToString();
        RegisterGAEvent("ShopOpened", prevView, Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
    }

    public void RegisterOfferOpened()
    {
        if (IsStatisticsDisabled)
        {
            return;
        }

        string curView = Singleton<ViewManager>.inst.CurrentView == null ? "None" : Singleton<ViewManager>.inst.CurrentView.ToString();
        RegisterGAEvent("OfferOpened", curView, Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
    }

    public void RegisterEnergyShopOpened(string level)
    {
        if (IsStatisticsDisabled)
        {
            return;
        }

        // A null level becomes "Unknown", so the event title is never null.
        level = level == null ? "Unknown" : level;
        RegisterGAEvent("EnergyShopOpened", level, Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
    }

    public void RegisterNoEnergy(string level)
    {
        if (IsStatisticsDisabled)
        {
            return;
        }

        level = level == null ? "Unknown" : level;
        RegisterGAEvent("NoEnergy", level, Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
    }

    public void RegisterUnlimitedEnergyPurchased(int pack, string level)
    {
        if (IsStatisticsDisabled)
        {
            return;
        }

        level = level == null ? "Unknown" : level;
        // The pack number is folded into the event category, e.g. pack 2 gives
        // "UnlimitedEnergyPurchased_2".
        RegisterGAEvent("UnlimitedEnergyPurchased_" + pack, level, Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
    }

    public void RegisterVideoHintUse(string level)
    {
        if (IsStatisticsDisabled)
        {
            return;
        }

        // Logs a screen view for the video as well as the event.
        RegisterScreenView("VideoForHint");
        RegisterGAEvent("VideoHintUsed", level, Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
    }

    public void RegisterCrownReceived(string level)
    {
        if (IsStatisticsDisabled)
        {
            return;
        }

        RegisterGAEvent("CrownReceived", level, Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
    }

    /// <summary>
    /// Full-screen ad attempt and result events carry a fixed "0" label instead of the day count.
    /// </summary>
    public void RegisterFSTry(string levelTitle)
    {
        if (IsStatisticsDisabled)
        {
            return;
        }

        RegisterGAEvent("FSAdTry", levelTitle, "0");
    }

    public void RegisterFSResult(string levelTitle, bool success)
    {
        if (IsStatisticsDisabled)
        {
            return;
        }

        if (success)
        {
            RegisterGAEvent("FSAdShowed", levelTitle, "0");
        }
        else
        {
            RegisterGAEvent("FSAdFailed", levelTitle, "0");
        }
    }

    public void RegisterNotifications(bool enabled)
    {
        if (IsStatisticsDisabled)
        {
            return;
        }

        if (enabled)
        {
            RegisterGAEvent("NotificationsON", "0", Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
        }
        else
        {
            RegisterGAEvent("NotificationsOFF", "0", Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
        }
    }

    public void RegisterCoinsSpent(string itemId)
    {
        if (IsStatisticsDisabled)
        {
            return;
        }

        RegisterGAEvent("CoinsSpent", itemId, Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
        // Only the first coin spend after a validated purchase is also reported as a spend after
        // purchase; the flag is then cleared.
        if (RelatedWithPurchase)
        {
            RegisterGAEvent("CoinsSpentAfterPurchase", itemId, Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
            RelatedWithPurchase = false;
        }
    }

    public void RegisterDailyReward(int day)
    {
        if (IsStatisticsDisabled)
        {
            return;
        }

        RegisterGAEvent("DailyReward", day.ToString(), "0");
    }

    public void RegisterPurchaseClick(string itemId)
    {
        if (IsStatisticsDisabled)
        {
            return;
        }

        // Dimensions are refreshed before the click event, so it carries the current purchase and
        // hint state.
        if (BuildConfigurator.Instance.Common.GoogleAnalyticsEnabled)
        {
            SetGADimensions();
            RegisterGAEvent("ItemClicked", itemId, Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
        }
    }

    /// <summary>
    /// Raised after each validated purchase while statistics are on, and consumed by
    /// RegisterCoinsSpent.
    /// </summary>
    private bool RelatedWithPurchase { get; set; }

    /// <summary>
    /// Registers the purchase with ConsoleUtils and adds it to AllPurchasesCount before any
    /// validation or statistics check; PurchasesCount, which drives dimension 1, grows only inside
    /// the validation callback.
    /// </summary>
    public void RegisterPurchase(InAppController.PurchaseResultData result)
    {
        string itemId = result.Item.ToString();

        Singleton<ConsoleUtils>.inst.RegisterInApp(itemId, result.Info.DefaultPriceInt, result.Receipt, result.Signature);

        Singleton<PlayerProgressManager>.inst.AllPurchasesCount++;

        StartCoroutine(Singleton<ConsoleUtils>.inst.ValidatePurchase(result.Receipt, result.Signature, delegate(bool valid)
        {
            if (!valid)
            {
                return;
            }

            // Counted before the statistics check, so validated purchases are tallied even when
            // statistics are off.
            Singleton<PlayerProgressManager>.inst.PurchasesCount++;

            if (IsStatisticsDisabled)
            {
                return;
            }

            string transactionId = result.TransactionId;
            // A missing store transaction id is replaced by a fresh lowercase GUID, so the
            // transaction and its item line still share one id.
            if (string.IsNullOrEmpty(transactionId))
            {
                transactionId = System.Guid.NewGuid().ToString().ToLower();
            }

            LevelListItemInfo currentLevel = Singleton<GameView>.inst.currentLevel;
            string levelTitle = currentLevel == null ? "Unknown" : currentLevel.title;

            if (BuildConfigurator.Instance.Common.GoogleAnalyticsEnabled)
            {
                SetGADimensions();
                // Revenue is the localized price cast to float, in the localized currency, with
                // zero for the two further amounts; the item line reuses the item id as both id
                // and name, with quantity 1.
                gaTracker.LogTransaction(transactionId, "Store", (float)result.Info.LocalizedPrice, 0, 0, result.Info.LocalizedCurrency);
                gaTracker.LogItem(transactionId, itemId, itemId, string.Empty, (float)result.Info.LocalizedPrice, 1, result.Info.LocalizedCurrency);
                RegisterGAEvent("ItemPurchased", itemId, Singleton<PlayerProgressManager>.inst.DaysFromFirstLaunch.ToString());
                RegisterGAEvent("ItemPurchasedProgress", itemId, Singleton<PlayerProgressManager>.inst.CompletedLevelsCount.ToString());
                RegisterGAEvent("ItemPurchasedLevel", itemId, levelTitle);
            }

            // Set even when GA is disabled, as long as statistics are on.
            RelatedWithPurchase = true;
        }));
    }

    #endregion

    #region Private methods

    /// <summary>
    /// All events leave through here: the method returns when GA is disabled for the build and
    /// always sends a value of 0.
    /// </summary>
    private void RegisterGAEvent(string eventGroup, string eventTitle, string eventLabel) {
        if (!BuildConfigurator.Instance.Common.GoogleAnalyticsEnabled)
        {
            return;
        }

		gaTracker.LogEvent (eventGroup, eventTitle, eventLabel, 0L);
	}

    #endregion

}
