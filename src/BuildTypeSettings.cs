/*
 * Public build switches: the platform choice and override read by BuildConfigurator, plus the
 * statistics flag that analytics checks.
 */
using UnityEngine;

public class BuildTypeSettings : Singleton<BuildTypeSettings>
{
    public BuildConfigurator.BuildType BuildType;
    public bool OverridePlatfrom;
    public bool LevelsUnlocked;
    public bool TestButtonEnabled;
    public bool StatisticsCollection = true;
    public int LevelsAvailable = 1;
    public int SyncDeltaHints = 2;
}
