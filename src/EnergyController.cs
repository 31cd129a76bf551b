/*
 * Keeps a persisted energy count that regenerates one unit every OneEnergyTime seconds up to
 * NominalEnergy, plus a time-limited unlimited mode. State lives in PlayerPrefs: the count,
 * "EnergyStartTime" for the running regeneration interval (DateTime.MinValue meaning none), and
 * the unlimited start time and duration. Regaining focus runs UpdateState, which catches up on
 * elapsed server time and starts the 0.2 s EnergyCountdown coroutine. Count changes made through
 * IncrementEnergy and the public methods go through OnEnergyChange, which raises
 * EnergyCountUpdated and opens a new interval when none is stored.
 */
using System;
using System.Collections;
using UnityEngine;
using Bravinor;

public class EnergyController : Singleton<EnergyController>
{
    /// <summary>
    /// Tells listeners why the count changed. NoEvent is used for a plain refresh after catching
    /// up.
    /// </summary>
    public enum EnergyCountUpdateType
    {
        NoEvent,
        AddedEnergy,
        AddedEnergyMult,
        RemovedEnergy,
        UnlimitedEnabled,
        UnlimitedDisabled,
        RestoredEnergy
    }

    public Action<EnergyCountUpdateType> EnergyCountUpdated;

    private int energyCount;
    public int EnergyCount
    {
        get => energyCount;
        // Every write is saved at once. Awake sets the backing field directly, so loading does not
        // write back.
        private set
        {
            energyCount = value;
            PlayerPrefs.SetInt("energy_available", energyCount);
            PlayerPrefs.Save();
        }
    }

    public int NextEnergyTimer { get; private set; }

    public bool IsEnergyUnlimited { get; private set; }
    public int UnlimitedEnergyTimer { get; private set; }

    /// <summary>
    /// Read once in Awake. RefillEnergyRoutine reads the config value directly instead.
    /// </summary>
    private int cachedNominalEnergy;

    private void Awake()
    {
        cachedNominalEnergy = Singleton<ServerConfig>.inst.Config.Common.NominalEnergy;

        // The build's start energy is used only when no count was ever saved.
        energyCount = PlayerPrefs.GetInt("energy_available",
            BuildConfigurator.Instance.StartValues.StartEnergy);
    }

    /// <summary>
    /// Regeneration is caught up only when unlimited mode is not active. Listeners are notified
    /// either way.
    /// </summary>
    private void UpdateState()
    {
        CheckEnergyUnlimited();
        if (!IsEnergyUnlimited)
            CheckEnergyTimerOnStart();

        CallUpdateEnergyEvent(EnergyCountUpdateType.NoEvent);
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
            return;

        UpdateState();
    }

    private void CallUpdateEnergyEvent(EnergyCountUpdateType updateType)
    {
        EnergyCountUpdated?.Invoke(updateType);
    }

    private void CheckEnergyUnlimited()
    {
        var time = PlayerPrefsUtils.GetDateTime("UnlimitedEnergyStartTime");
        if (time == DateTime.MinValue)
        {
            IsEnergyUnlimited = false;
            return;
        }

        UpdateUnlimitedTimer();

        // Unlimited time that ran out while away is turned off here, which clears its keys and
        // raises UnlimitedDisabled.
        if (UnlimitedEnergyTimer <= 0)
        {
            DisableUnlimitedEnergy();
            return;
        }

        IsEnergyUnlimited = true;
        StartCoroutine(EnergyCountdown());
    }

    private void CheckEnergyTimerOnStart()
    {
        // At or above nominal, no interval should be pending, so any stored start is cleared.
        if (EnergyCount >= cachedNominalEnergy)
        {
            PlayerPrefsUtils.SetDateTime("EnergyStartTime", DateTime.MinValue);
            return;
        }

        var startTime = PlayerPrefsUtils.GetDateTime("EnergyStartTime");
        // With no stored start (e.g. a first launch below nominal) the interval starts now.
        if (startTime == DateTime.MinValue)
            startTime = Singleton<ConsoleUtils>.inst.ServerTime;
        var dif = (int) (Singleton<ConsoleUtils>.inst.ServerTime - startTime).TotalSeconds;

        // Cleared first so each branch below writes its own fresh value.
        PlayerPrefsUtils.SetDateTime("EnergyStartTime", DateTime.MinValue);

        var serverConfig = Singleton<ServerConfig>.inst.Config.Common;
        // Integer division gives whole units earned. With OneEnergyTime 600 and dif 1500: count 2,
        // rest 300, and the new start is now minus 300 s, so the next unit arrives in 300 s. A
        // negative dif (start later than server time) returns with the start cleared and no
        // countdown.
        var count = dif / serverConfig.OneEnergyTime;
        if (count < 0)
            return;

        var newCount = EnergyCount + count;
        // Partial progress is kept only while still below nominal. Otherwise the count is clamped
        // to nominal and no interval remains.
        if (newCount < cachedNominalEnergy)
        {
            EnergyCount = newCount;
            var rest = TimeSpan.FromSeconds(dif - (serverConfig.OneEnergyTime * count));
            PlayerPrefsUtils.SetDateTime("EnergyStartTime", Singleton<ConsoleUtils>.inst.ServerTime - rest);
            StartCoroutine(EnergyCountdown());
        }
        else
        {
            EnergyCount = cachedNominalEnergy;
            PlayerPrefsUtils.SetDateTime("EnergyStartTime", DateTime.MinValue);
        }
    }

    /// <summary>
    /// Polls every 0.2 s. In unlimited mode it ends when the time expires; otherwise it ends after
    /// one regeneration interval completes.
    /// </summary>
    private IEnumerator EnergyCountdown()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.2f);

            if (IsEnergyUnlimited == true)
            {
                UpdateUnlimitedTimer();
                if (UnlimitedEnergyTimer <= 0)
                {
                    DisableUnlimitedEnergy();
                    yield break;
                }
            }
            else
            {
                UpdateEnergyTimer();
                if (NextEnergyTimer <= 0)
                {
                    // Cleared before IncrementEnergy so that OnEnergyChange finds no interval and
                    // opens the next one.
                    PlayerPrefsUtils.SetDateTime("EnergyStartTime", DateTime.MinValue);
                    if (EnergyCount < cachedNominalEnergy)
                        IncrementEnergy();
                    yield break;
                }
            }
        }
    }

    /// <summary>
    /// Remaining unlimited seconds equal the stored duration minus seconds since the stored start.
    /// The result goes negative once expired.
    /// </summary>
    private void UpdateUnlimitedTimer()
    {
        var maxSeconds = PlayerPrefs.GetInt("UnlimitedEnergySeconds");
        var startdate = PlayerPrefsUtils.GetDateTime("UnlimitedEnergyStartTime");
        var dif = (int) (Singleton<ConsoleUtils>.inst.ServerTime - startdate).TotalSeconds;
        UnlimitedEnergyTimer = maxSeconds - dif;
    }

    private void UpdateEnergyTimer()
    {
        var startdate = PlayerPrefsUtils.GetDateTime("EnergyStartTime");
        var dif = (int) (Singleton<ConsoleUtils>.inst.ServerTime - startdate).TotalSeconds;
        // With OneEnergyTime 600 and an interval started 450 s ago, this gives 150.
        NextEnergyTimer = Singleton<ServerConfig>.inst.Config.Common.OneEnergyTime - dif;
    }

    private void IncrementEnergy()
    {
        EnergyCount++;
        OnEnergyChange(EnergyCountUpdateType.AddedEnergy);
    }

    /// <summary>
    /// Clears the interval, then adds one unit every 0.1 s until nominal. Each step raises
    /// AddedEnergy.
    /// </summary>
    public void RefillEnergy()
    {
        PlayerPrefsUtils.SetDateTime("EnergyStartTime", DateTime.MinValue);
        StartCoroutine(RefillEnergyRoutine());
    }

    private IEnumerator RefillEnergyRoutine()
    {
        while (Singleton<EnergyController>.inst.EnergyCount <
               Singleton<ServerConfig>.inst.Config.Common.NominalEnergy)
        {
            IncrementEnergy();
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void IncreaseEnergy(int amount)
    {
        // No upper clamp is applied, so the count can rise above NominalEnergy.
        if (amount == 0)
            return;
        EnergyCount = EnergyCount + amount;
        OnEnergyChange(EnergyCountUpdateType.RestoredEnergy);
    }

    public void DecreaseEnergy(int count)
    {
        // Spending is ignored in unlimited mode. There is no lower clamp.
        if (IsEnergyUnlimited)
            return;
        EnergyCount = EnergyCount - count;
        OnEnergyChange(EnergyCountUpdateType.RemovedEnergy);
    }

    public void DeveloperSetEnergy(int amount)
    {
        EnergyCount = amount;
        OnEnergyChange(EnergyCountUpdateType.AddedEnergyMult);
    }

    private void OnEnergyChange(EnergyCountUpdateType updateType)
    {
        // Listeners hear first. A stored interval start is left alone, so an interval that is
        // already running keeps its timing.
        CallUpdateEnergyEvent(updateType);

        if (IsEnergyUnlimited == true)
        {
            StartCoroutine(EnergyCountdown());
            return;
        }

        var time = PlayerPrefsUtils.GetDateTime("EnergyStartTime");
        if (time == DateTime.MinValue)
        {
            PlayerPrefsUtils.SetDateTime("EnergyStartTime", Singleton<ConsoleUtils>.inst.ServerTime);
            StartCoroutine(EnergyCountdown());
        }
    }

    public void EnableUnlimitedEnergy(int seconds)
    {
        // Extending adds to the stored duration and keeps the original start. For example, 3600
        // stored plus 1800 gives 5400 counted from the first start.
        if (IsEnergyUnlimited)
        {
            var previousSeconds = PlayerPrefs.GetInt("UnlimitedEnergySeconds");
            PlayerPrefs.SetInt("UnlimitedEnergySeconds", previousSeconds + seconds);
            UpdateUnlimitedTimer();
            return;
        }

        IsEnergyUnlimited = true;
        // Fills energy to nominal and drops any regeneration interval, since none is needed while
        // unlimited.
        EnergyCount = cachedNominalEnergy;

        PlayerPrefsUtils.SetDateTime("EnergyStartTime", DateTime.MinValue);
        var currentDate = Singleton<ConsoleUtils>.inst.ServerTime;
        PlayerPrefsUtils.SetDateTime("UnlimitedEnergyStartTime", currentDate);
        PlayerPrefs.SetInt("UnlimitedEnergySeconds", seconds);
        UpdateUnlimitedTimer();

        OnEnergyChange(EnergyCountUpdateType.UnlimitedEnabled);
    }

    private void DisableUnlimitedEnergy()
    {
        IsEnergyUnlimited = false;
        PlayerPrefsUtils.DeleteDateTime("UnlimitedEnergyStartTime");
        // Set to -1 so readers see an expired timer. OnEnergyChange then opens a regeneration
        // interval if none is stored.
        UnlimitedEnergyTimer = -1;
        PlayerPrefs.DeleteKey("UnlimitedEnergySeconds");
        OnEnergyChange(EnergyCountUpdateType.UnlimitedDisabled);
    }
}
