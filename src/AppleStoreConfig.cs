/// <summary>
/// App Store build settings: platform id "1", its own server config address, analytics key and
/// store rating link, with Play Games, privacy policy and restore purchases switched off;
/// GetBundleId returns this class's BundleId.
/// </summary>
public class AppleStoreConfig : BuildConfigurator
{
    public const string BundleId = "com.privito.gm";

    public AppleStoreConfig() : base()
    {
        CurrentBuildType = BuildType.AppleStore;
        Common.PlatformId = "1";
        Common.ServerConfigUrl = "https://games.example/services/projects/hex-gm/data/v200/config/ios/config.json";
        Common.GoogleAnalyticsApiKey = "YOUR_APPSTORE_GA_TRACKING_ID";
        Common.RateUri = "itms-apps://itunes.apple.com/app/idYOUR_APPLE_APP_ID";
        Common.PlayGamesDisabled = true;
        Common.PrivacyPolicyDisabled = true;
        Common.RestorePurchasesDisabled = true;
    }

    public override string GetBundleId()
    {
        return BundleId;
    }
}
