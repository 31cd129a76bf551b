/*
 * Picks one platform configuration per process and exposes it through Instance, which is created
 * lazily under a lock. The platform subclasses run the base constructor, which creates the four
 * settings groups with Google Play defaults, and then overwrite selected fields. The build type
 * comes from BuildTypeSettings on the first access to Instance.
 */
using UnityEngine;

public class BuildConfigurator
{
    public enum BuildType { GooglePlay, AppleStore, Amazon }
    
    #region Singleton

    static object _lock = new object();
    private static BuildConfigurator instance = null;
    /// <summary>
    /// Protected, so only the platform subclasses construct it; the settings objects exist before
    /// any subclass constructor body runs.
    /// </summary>
    protected BuildConfigurator()
    {
        Common = new CommonSettings();
        Ads = new AdsSettings();
        Hints = new HintsSettings();
        StartValues = new StartValuesSettings();
    }
    public static BuildConfigurator Instance
    {
        get
        {
            lock (_lock)
            {
                if (instance == null)
                {
                    instance = createConfigurator();
                }
                return instance;
            }
        }
    }

    #endregion

    public BuildType CurrentBuildType { get; protected set; }

    /// <summary>
    /// The base version returns an empty string; each platform subclass returns its own BundleId
    /// constant.
    /// </summary>
    public virtual string GetBundleId()
    {
        return string.Empty;
    }

    private static BuildConfigurator createConfigurator()
    {
        BuildType type = Singleton<BuildTypeSettings>.inst.BuildType;
        // Without the override flag, every build type except Amazon is forced to Google Play, e.g.
        // AppleStore with OverridePlatfrom off yields GooglePlayConfig.
        if (!Singleton<BuildTypeSettings>.inst.OverridePlatfrom && type != BuildType.Amazon)
        {
            type = BuildType.GooglePlay;
        }

        switch (type)
        {
            case BuildType.AppleStore:
                return new AppleStoreConfig();
            case BuildType.Amazon:
                return new AmazonConfig();
            case BuildType.GooglePlay:
            default:
                return new GooglePlayConfig();
        }
    }

    #region Settings

    /// <summary>
    /// These defaults are the Google Play values; subclass constructors change only the fields that
    /// differ.
    /// </summary>
    public class CommonSettings
    {
        public string PlatformId = "2";
        public string ServerConfigUrl = "https://games.example/services/projects/hex-gm/data/v200/config/gp/config.json";
        public bool OffersDisabled = false;
        public bool NotificationsDisabled = false;
        public bool PlayGamesDisabled = false;
        public bool GoogleAnalyticsEnabled = true;
        public bool UnityAnalyticsEnabled = true;
        public string GoogleAnalyticsApiKey = "YOUR_GOOGLE_PLAY_GA_TRACKING_ID";
        public bool PrivacyPolicyDisabled = false;
        public bool RestorePurchasesDisabled = false;
        public string RateUri = "market://details?id=com.privito.gm";
        public bool ShowRatePopup = true;
        public bool SynchronizationDisabled = true;
    }

    public class AdsSettings
    {
        public bool AdsEnabled = true;
    }

    public class HintsSettings
    {
        public int StartHints = 5;
    }

    public class StartValuesSettings
    {
        public int StartCoins = 20;
        public int StartEnergy = 7;
    }

    public CommonSettings Common { get; protected set; }
    public AdsSettings Ads { get; protected set; }
    public HintsSettings Hints { get; protected set; }
    public StartValuesSettings StartValues { get; protected set; }

    #endregion

}
