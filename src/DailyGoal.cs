/*
 * Tracks a timed daily goal: pass a set number of levels in a pack within a server-configured
 * duration to earn a crown for that pack. Progress is kept in PlayerPrefs and mirrored into
 * PassedLevels and GapLevels. CheckState, run from Awake and PassLevel, resets the goal when no
 * start time exists or the duration has run out.
 */
using UnityEngine;
using Bravinor;

public class DailyGoal : Singleton<DailyGoal>
{

    void Awake()
    {
        CheckState();
    }

    #region properties

    public int PassedLevels
    {
        get;
        private set;
    }

    public int GapLevels
    {
        get;
        private set;
    }

    #endregion

    #region private methods

    private void CheckState()
    {
        if (!PlayerPrefsUtils.HasDateTime("DGStart")
            || (Singleton<ConsoleUtils>.inst.ServerTime - PlayerPrefsUtils.GetDateTime("DGStart")).TotalSeconds > Singleton<ServerConfig>.inst.Config.DailyGoal.Duration)
        {
            ResetDailyGoal();
        }
        else
        {
            SetInternalValues();
        }
    }

    public void ResetDailyGoal()
    {
        PlayerPrefs.SetInt("DGPassedLevs", 0);
        // A GapLevels value of -1 means no crown has been earned in the current run; it becomes 0
        // on the pass that awards the crown.
        PlayerPrefs.SetInt("DGGapLevs", -1);
        SetInternalValues();
    }

    private void SetInternalValues()
    {
        PassedLevels = PlayerPrefs.GetInt("DGPassedLevs", 0);
        GapLevels = PlayerPrefs.GetInt("DGGapLevs", -1);
    }

    #endregion

    #region public methods

    public void PassLevel(LevelListItemInfo level)
    {
        // A pack that already has three crowns ends the goal for that pack, and any run in
        // progress is reset.
        if (GetCrownsForPack(level.pack.packId) == 3)
        {
            if (PassedLevels > 0)
            {
                ResetDailyGoal();
            }
            return;
        }
        // A new run is not started when the pack has fewer uncompleted levels than LevelsToPass -
        // 1, e.g. with LevelsToPass 3 the pack needs at least 2 left.
        if (PassedLevels == 0 && Singleton<PlayerProgressManager>.inst.UncompletedLevelCountInPack(level.pack) < ((Singleton<ServerConfig>.inst.Config.DailyGoal.LevelsToPass - 1)))
        {
            return;
        }

        CheckState();

        if (GetCrownsForPack(level.pack.packId) < 3 && PassedLevels == 0 && GapLevels < 0)// Start Daily goal
        {
            PlayerPrefsUtils.SetDateTime("DGStart", Singleton<ConsoleUtils>.inst.ServerTime);
        }

        PassedLevels++;

        // With LevelsToPass 3 and GapBetween 2: passes 1 and 2 only count, pass 3 awards the crown
        // and sets GapLevels to 0, pass 4 sets 1, and pass 5 reaches 2 and resets.
        if (PassedLevels >= Singleton<ServerConfig>.inst.Config.DailyGoal.LevelsToPass)
        {
            if (PassedLevels == Singleton<ServerConfig>.inst.Config.DailyGoal.LevelsToPass)
            {
                IncreaseCrownsForPack(level.pack.packId);
            }

            GapLevels++;
            if (GapLevels == Singleton<ServerConfig>.inst.Config.DailyGoal.GapBetween)
            {
                ResetDailyGoal();
            }
        }

        Save();
    }

    private void Save()
    {
        PlayerPrefs.SetInt("DGPassedLevs", PassedLevels);
        PlayerPrefs.SetInt("DGGapLevs", GapLevels);
    }

    #endregion

    //>>>>>>LOCAL_STORE>>>>>>>
    public int GetCrownsForPack(string packId)
    {
        return PlayerPrefs.GetInt("DGCrownsForPack" + packId, 0);
    }

    public void IncreaseCrownsForPack(string packId)
    {
        PlayerPrefs.SetInt("DGCrownsForPack" + packId, GetCrownsForPack(packId) + 1);
    }
    //<<<<<<<LOCAL_STORE<<<<<<<<<

    public int GetDailyGoalTime()
    {
        // Seconds left before the goal expires, measured from the stored DGStart; the result is
        // negative once Duration has passed.
        return Singleton<ServerConfig>.inst.Config.DailyGoal.Duration - (int)(Singleton<ConsoleUtils>.inst.ServerTime - PlayerPrefsUtils.GetDateTime("DGStart")).TotalSeconds;
    }
}
