/*
 * Stores player progress in PlayerPrefs: per-level flags and counters keyed by level title, coins,
 * hints, purchases and unlocks. Boards left unfinished are kept in memory, keyed by level file
 * name, and mirrored to PlayerPrefs. On pause or quit, GameBoard's serialized state is saved into
 * that store. The continue popup restores the most recently saved board by laying its cell states
 * over the level file. availableLevels must be filled by RefreshAvailableLevels before
 * IsLevelAvalible, whose dictionary lookup throws for an unknown pack.
 */
using System;

using UnityEngine;

using JsonFx.Json;
using System.Collections.Generic;
using System.Linq;
using Bravinor;

public class PlayerProgressManager : Singleton<PlayerProgressManager> {

    /// <summary>
    /// Stored in "hints" to mean unlimited; IsUnlimitedHints compares against it and
    /// ActualHintPrice becomes 0.
    /// </summary>
    public const int UnlimitedHintsNumber = -999;

    private Dictionary<string, string> uncompletedGames = new Dictionary<string, string>();
    public Dictionary<string, string> UncompletedGames
    {
        get
        {
            return uncompletedGames;
        }
    }

    private Dictionary<string, List<string>> availableLevels = new Dictionary<string, List<string>>();

    /// <summary>
    /// The empty delegate lets Coins invoke the event without checking for subscribers.
    /// </summary>
    public event Action CoinsCountChanged = delegate { };

    public bool IsUnlimitedHints
    {
        get
        {
            return GetHintsAvalible() == PlayerProgressManager.UnlimitedHintsNumber;
        }
    }

    public bool IsRemovedAds
    {
        get
        {
            return (PlayerPrefs.GetInt("removed_ads", 0) > 0);
        }
    }

    public int CompletedLevelsCount
    {
        get
        {
            int result = 0;
            foreach (var pack in LevelSerialization.inst.Packs)
            {
                result += PlayerProgressManager.inst.LevelsCompletedInPack(pack).Count;
            }
            return result;
        }
    }

    public bool AllLevelsCompleted
    {
        get
        {
            foreach (var pack in LevelSerialization.inst.Packs)
            {
                if (LevelsCompletedInPack(pack).Count != pack.levels.Count)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public string UserId
    {
        get
        {
            if (!PlayerPrefs.HasKey("user_id"))
            {
                // Falls back to the device id until a user id has been set.
                return DeviceId;
            }
            return PlayerPrefs.GetString("user_id");
        }

        set
        {
            PlayerPrefs.SetString("user_id", value);
            AnalyticsController.inst.RefreshUserId();
        }
    }

    public string DeviceId{
        get
        {
            if (!PlayerPrefs.HasKey("device_id"))
            {
                // Created on first access as a lower-case GUID, then reused.
                PlayerPrefs.SetString("device_id", Guid.NewGuid().ToString().ToLower());
            }
            return PlayerPrefs.GetString("device_id");
        }
    }

    public int DaysFromFirstLaunch
    {
        get
        {
            var firstLaunchDate = PlayerPrefsUtils.GetDateTime(ConsoleUtils.inst.firstLaunchDatePrefsKey);
            var currentDate = ConsoleUtils.inst.ServerTime;
            // Dropping the time of day counts calendar days: first launch at 23:50 and now 00:10
            // the next day gives 1.
            return (int)(new DateTime(currentDate.Year, currentDate.Month, currentDate.Day) - 
                new DateTime(firstLaunchDate.Year, firstLaunchDate.Month, firstLaunchDate.Day)).TotalDays;
        }
    }

    public int Coins
    {
        // Without a stored value, the build's starting coins are returned.
        get { return PlayerPrefs.GetInt("coins", BuildConfigurator.Instance.StartValues.StartCoins); }
        set {
            PlayerPrefs.SetInt("coins", value);
            CoinsCountChanged();
        }
    }

    public int ActualHintPrice
    {
        get
        {
            return IsUnlimitedHints ? 0 : ServerConfig.inst.Config.Prices.HintPrice;
        }
    }

    public int PurchasesCount
    {
        get
        {
            return PlayerPrefs.GetInt("purchases_count", 0);
        }

        set
        {
            PlayerPrefs.SetInt("purchases_count", value);
        }
    }

    public int AllPurchasesCount
    {
        get
        {
            // Until set, it reports PurchasesCount.
            return PlayerPrefs.GetInt("all_purchases_count", PurchasesCount);
        }

        set
        {
            PlayerPrefs.SetInt("all_purchases_count", value);
        }
    }

    void Start()
    {
        LoadUncompletedGames();
        AnalyticsController.inst.Init();
    }

    protected void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (GameView.inst.GameInProgress)
            {
                // A board is saved only once the player has moved or levelTime is no longer −1;
                // sync and the PlayerPrefs flush happen on every pause.
                if (GameView.inst.userMakedFirstTurn || GameView.inst.levelTime != -1)
                {
                    PlayerProgressManager.inst.SaveCurrentUncompletedGame();
                }
            }
            SyncController.inst.SendUncompletedGame();
            PlayerPrefs.Save();
        }
    }

    protected void OnApplicationQuit()
    {
        if (GameView.inst.GameInProgress)
        {
            if (GameView.inst.userMakedFirstTurn || GameView.inst.levelTime != -1)
            {
                PlayerProgressManager.inst.SaveCurrentUncompletedGame();
            }
        }
    }

    public void ShowContinuePopup(Action noCallback)
    {
        // The popup is offered only with a saved board and no previous view; otherwise noCallback
        // runs if given.
        if (PlayerProgressManager.inst.HasUncompletedGames() && ViewManager.inst.PreviousView == null)
        {
            PopUp.inst.Popup(Localization.GetText("common_savedGame"), () =>
            {
                var lastunCompleted = PlayerProgressManager.inst.LoadUncompletedGame();
                LevelListItemInfo levelInfo = LevelSerialization.inst.FindLevelListItemInfoByName(lastunCompleted.fileName);
                GameView.inst.StartGame(levelInfo);
                LevelsMenuView.inst.InitByPack(GameView.inst.currentLevel.pack);
            }, noCallback);
        }
        else if(noCallback != null)
        {
            noCallback();
        }
    }

    public void SetUnlimitedHints()
    {
        PlayerPrefs.SetInt("hints", UnlimitedHintsNumber);
    }

    public void SetRemovedAds()
    {
        PlayerPrefs.SetInt("removed_ads", 1);
    }

    public bool IsPaidPackUnlocked(string packId)
    {
        return PlayerPrefs.GetInt("paid_pack_unlocked_" + packId, 0) == 1;
    }

    public void SetPaidPackUnlocked(string packId)
    {
        PlayerPrefs.SetInt("paid_pack_unlocked_" + packId, 1);
    }

    public bool IsPackUnlockAnimated(string packId)
    {
        return PlayerPrefs.GetInt("pack_unlock_animated_" + packId, 0) == 1;
    }

    public void SetPackUnlockAnimated(string packId)
    {
        PlayerPrefs.SetInt("pack_unlock_animated_" + packId, 1);
    }

    public bool IsLevelRewardGot(string levelTitle)
    {
        return PlayerPrefs.GetInt("level_reward_got_" + levelTitle, 0) == 1;
    }

    public void SetLevelRewardGot(string levelTitle)
    {
        PlayerPrefs.SetInt("level_reward_got_" + levelTitle, 1);
    }

    public bool IsVideoHintTaked(string levelTitle)
    {
        return PlayerPrefs.GetInt("video_hint_" + levelTitle, 0) == 1;
    }

    public void SetVideoHintTaked(string levelTitle)
    {
        PlayerPrefs.SetInt("video_hint_" + levelTitle, 1);
    }

    public void ResetVideoHintTaked(string levelTitle)
    {
        PlayerPrefs.SetInt("video_hint_" + levelTitle, 0);
    }

    public bool SaveLevelCompleted(string levelTitle)
    {
        // Returns true only the first time the title is marked, and clears any saved board and
        // per-level counters for it.
        bool isNew = !IsLevelCompleted(levelTitle);
        PlayerPrefs.SetInt("level_completed_" + levelTitle, 1);

        RemoveUncompletedGame(LevelSerialization.inst.FindLevelListItemInfoByTitle(levelTitle).fileName, levelTitle);
        return isNew;
    }

    public bool IsLevelCompleted(string levelTitle)
    {
        return PlayerPrefs.HasKey("level_completed_" + levelTitle) && PlayerPrefs.GetInt("level_completed_" + levelTitle) == 1;
    }

    public bool IsLevelAvalible(string levelTitle, PackInfo pack)
    {
        return availableLevels[pack.packId].Contains(levelTitle);
    }

    public List<string> LevelsCompletedInPack(PackInfo pack)
    {
        List<string> result = new List<string>();

        if (pack == null || pack.levels == null || pack.levels.Count == 0)
        {
            return result;
        }

        foreach (LevelListItemInfo level in pack.levels)
        {
            if (IsLevelCompleted(level.title))
            {
                result.Add(level.title);
            }
        }
        return result;
    }

    public List<string> LevelsAvailableInPack(PackInfo pack)
    {
        // The budget counts only uncompleted levels: completed ones are listed free. Example:
        // budget 2 with A completed and B, C, D not gives A, B, C; the loop stops at D once the
        // budget reaches 0.
        int availableLevelsCount = BuildTypeSettings.inst.LevelsAvailable;
        List<string> result = new List<string>();

        foreach (LevelListItemInfo level in pack.levels)
        {
            if (availableLevelsCount < 1)
            {
                return result;
            }
            if (!IsLevelCompleted(level.title))
            {
                availableLevelsCount--;
            }
            result.Add(level.title);
        }
        return result;
    }

    public void RefreshAvailableLevels()
    {
        foreach (PackInfo pack in LevelSerialization.inst.Packs)
        {
            RefreshAvailableLevels(pack);
        }
    }

    public void RefreshAvailableLevels(PackInfo pack)
    {
        // Replaces the pack's cached list.
        if (availableLevels.ContainsKey(pack.packId))
        {
            availableLevels.Remove(pack.packId);
        }
        availableLevels.Add(pack.packId, LevelsAvailableInPack(pack));
    }

    public int UncompletedLevelCountInPack(PackInfo pack)
    {
        if (pack == null || pack.levels == null)
        {
            return 0;
        }

        int result = pack.levels.Count;
        foreach (LevelListItemInfo level in pack.levels)
        {
            if (IsLevelCompleted(level.title))
            {
                --result;
            }
        }
        return result;
    }

    public int GetLevelFails(string levelTitle)
    {
        return PlayerPrefs.GetInt("level_fails_" + levelTitle, 0);
    }

    public void RegisterLevelFail(string levelTitle)
    {
        PlayerPrefs.SetInt("level_fails_" + levelTitle, GetLevelFails(levelTitle) + 1);
    }
    
    public void ResetLevelFails(string levelTitle)
    {
        // Deleting the key makes GetLevelFails return 0.
        PlayerPrefs.DeleteKey("level_fails_" + levelTitle);
    }

    public int GetHintsAvalible()
    {
        if(PlayerPrefs.HasKey("hints"))
        {
            return PlayerPrefs.GetInt("hints");
        }

        return BuildConfigurator.Instance.Hints.StartHints;
    }

    public void ZeroHintsAvailable()
    {
        PlayerPrefs.SetInt("hints", 0);
    }

    public void UseOneHintAvailible()
    {
        // Only coins are charged, and nothing when hints are unlimited; the stored hint count is
        // left unchanged.
        Coins -= ActualHintPrice;
        AnalyticsController.inst.RegisterCoinsSpent("Hint");
    }

    public void RegisterHintUse(string levelTitle)
    {
        PlayerPrefs.SetInt("hints_use_" + levelTitle, PlayerPrefs.GetInt("hints_use_" + levelTitle, 0) + 1);
    }

    public void RegisterContinueUse(string levelTitle)
    {
        PlayerPrefs.SetInt("continue_use_" + levelTitle, PlayerPrefs.GetInt("continue_use_" + levelTitle, 0) + 1);
    }

    public  bool HasUncompletedGameForTitle(string title)
    {
        string fileName = LevelSerialization.inst.FindLevelFilenameByTitle(title);
        return uncompletedGames.ContainsKey(fileName);
    }

    public LevelInfo LoadUncompletedGame(string fileName)
    {
        if(!uncompletedGames.ContainsKey(fileName))
        {
            return null;
        }

        LevelInfo info = LevelSerialization.inst.LoadFromFile(fileName);

        // The saved list is in GameBoard's column-major order, so it replaces the level's start
        // cells one to one.
        info.startCellsInfo = (List<CellInfo>)JsonParser.ParseJson(uncompletedGames[fileName], typeof(List<CellInfo>));
        info.fileName = fileName;
        return info;
    }

    public float LoadUncompletedGameRealTime(string fileName)
    {
        return PlayerPrefs.GetFloat("level_time_" + fileName, 0f);
    }

    public float LoadUncompletedGameCountdown(string fileName)
    {
        return PlayerPrefs.GetFloat("level_time_fake_" + fileName, 0f);
    }

    public void SaveCurrentUncompletedGame()
    {
        string gameState = GameBoard.inst.GetSerializedGameState();
        SaveUncompletedGame(GameView.inst.currentLevelInfo.fileName, gameState);
        SaveUncompletedGameTime(GameView.inst.currentLevelInfo.fileName, GameView.inst.realGameTimer, GameView.inst.gameCountdown);
    }

    public void RemoveUncompletedGame(string fileName, string title)
    {
        // Only the per-file entries and the in-memory record go; the name list is rewritten from
        // the remaining keys on the next save.
        PlayerPrefs.DeleteKey("level_progress_" + fileName);
        uncompletedGames.Remove(fileName);
        PlayerPrefs.DeleteKey("level_time_" + fileName);
        PlayerPrefs.DeleteKey("level_time_fake_" + fileName);

        ResetVideoHintTaked(title);
        PlayerPrefs.DeleteKey("hints_use_" + title);
        PlayerPrefs.DeleteKey("continue_use_" + title);
    }

    bool HasUncompletedGames()
    {
        return uncompletedGames.Count > 0;
    }

    LevelInfo LoadUncompletedGame()
    {
        if (!HasUncompletedGames())
        {
            return null;
        }
        // Last() picks the most recently saved board because SaveUncompletedGame keeps keys in
        // save order.
        var lastGame = uncompletedGames.Keys.Last();
        return LoadUncompletedGame(lastGame);
    }

    void SaveUncompletedGame(string fileName, string savedState)
    {
        // The other saves are copied into a new dictionary and this one is added last, so the key
        // order stays the order of saving: an overwritten key would keep its old place, and a new
        // key could take the slot of a removed one.
        uncompletedGames = uncompletedGames.Where(g => g.Key != fileName).ToDictionary(g => g.Key, g => g.Value);
        uncompletedGames.Add(fileName, savedState);
        SaveUncompletedGames();
    }

    void SaveUncompletedGameTime(string fileName, float realTime, float countdown)
    {
        PlayerPrefs.SetFloat("level_time_" + fileName, realTime);
        PlayerPrefs.SetFloat("level_time_fake_" + fileName, countdown);
    }

    void LoadUncompletedGames()
    {
        uncompletedGames.Clear();

        string names = PlayerPrefs.GetString("uncompleted_level_names", null);
        if (string.IsNullOrEmpty(names))
        {
            return;
        }

        List<string> fileNames = JsonReader.Deserialize<string[]>(names).ToList();
        foreach (string file in fileNames)
        {
            string gameSerialized = PlayerPrefs.GetString("level_progress_" + file, null);
            // Names whose progress entry is missing or empty are skipped, so removed boards drop
            // out on load.
            if (!string.IsNullOrEmpty(gameSerialized))
            {
                uncompletedGames.Add(file, gameSerialized);
            }
        }
    }

    void SaveUncompletedGames()
    {
        foreach (string fileName in uncompletedGames.Keys)
        {
            PlayerPrefs.SetString("level_progress_" + fileName, uncompletedGames[fileName]);
        }
        // The JSON name list keeps the dictionary's key order, which LoadUncompletedGames
        // restores.
        PlayerPrefs.SetString("uncompleted_level_names", JsonWriter.Serialize(uncompletedGames.Keys.ToArray()));
        PlayerPrefs.Save();
    }
}
