/*
 * Tracks a daily reward streak in PlayerPrefs, using the day and month of server time. SetStart
 * activates rewards, refreshes NowDay and NowMonth, and records the start and last-claim dates the
 * first time. ShowRewardsPanel decides whether a new day has come and sets MissedDays when it
 * finds a gap. SaveNowDay records the claim and advances RewardDay.
 */
using UnityEngine;

public class RewardsController : MonoBehaviour
{
    public static RewardsController Instance;
    public int NowDay;
    public int NowMonth;

    public int SaveDay
    {
        get { return PlayerPrefs.GetInt("save_day", 0); }
        set { PlayerPrefs.SetInt("save_day", value); }
    }

    public int SaveMonth
    {
        get { return PlayerPrefs.GetInt("save_month", 0); }
        set { PlayerPrefs.SetInt("save_month", value); }
    }

    public int StartDay
    {
        get { return PlayerPrefs.GetInt("start_day", 0); }
        set { PlayerPrefs.SetInt("start_day", value); }
    }

    public int StartMonth
    {
        get { return PlayerPrefs.GetInt("start_month", 0); }
        set { PlayerPrefs.SetInt("start_month", value); }
    }

    public int RewardDay
    {
        get { return PlayerPrefs.GetInt("rew_day", 0); }
        set { PlayerPrefs.SetInt("rew_day", value); }
    }
    public int MissedDays
    {
        get { return PlayerPrefs.GetInt("no_rew_day", 0); }
        set { PlayerPrefs.SetInt("no_rew_day", value); }
    }

    private void Start()
    {
        Instance = this;
        // Reset on every launch; only ShowRewardsPanel sets it again.
        MissedDays = 0;
        if (PlayerPrefs.GetInt("ActivatedRewards", 0) > 0)
            SetStart();
    }

    public void OnApplicationPause(bool pause)
    {
        if (pause == false && PlayerPrefs.GetInt("ActivatedRewards", 0) > 0)
            SetStart();
    }

    public void SetStart()
    {
        PlayerPrefs.SetInt("ActivatedRewards", 1);
        var t = Singleton<Bravinor.ConsoleUtils>.inst.ServerTime;
        NowDay = t.Day;
        NowMonth = t.Month;

        // StartDay 0 means never started, because real day numbers begin at 1.
        if (StartDay == 0)
        {
            SaveDay = NowDay;
            SaveMonth = NowMonth;
            StartDay = NowDay;
            StartMonth = NowMonth;
        }

        if (RewardDay < 1)
            RewardDay = 1;
    }

    public bool ShowRewardsPanel()
    {
        if (PlayerPrefs.GetInt("ActivatedRewards", 0) == 0)
            return false;
        // No panel is shown on the activation day itself.
        if (StartDay == NowDay && StartMonth == NowMonth)
            return false;
        // The same day number in a different month means a month or more has passed, for example 5
        // March and then 5 April.
        if (SaveDay == NowDay && SaveMonth != NowMonth)
        {
            MissedDays = 1;
            return true;
        }
        if (SaveDay != NowDay)
        {
            // Gaps: 3 then 6 in the same month; 3 May then 4 June; 30 May then 2 June, where the
            // difference is negative. 31 May then 1 June counts as the next day.
            if (NowDay - SaveDay > 1 && SaveMonth == NowMonth)
                MissedDays = 1;
            if (NowDay - SaveDay == 1 && SaveMonth != NowMonth)
                MissedDays = 1;
            if (NowDay - SaveDay < 0 && SaveMonth != NowMonth && NowDay > 1)
                MissedDays = 1;
            return true;
        }
        return false;
    }

    public void SaveNowDay()
    {
        SaveDay = NowDay;
        SaveMonth = NowMonth;
        // Cycles through 1 to 5; the claim after day 5 goes back to 1.
        RewardDay++;
        if (RewardDay > 5)
            RewardDay = 1;
        MissedDays = 0;
    }
}
