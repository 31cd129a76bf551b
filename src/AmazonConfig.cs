/// <summary>
/// Amazon build settings: platform id "3", its own server config address, analytics key and rating
/// link, Unity Analytics turned off and synchronization kept off; GetBundleId returns this class's
/// BundleId.
/// </summary>
public class AmazonConfig : BuildConfigurator
{
    public const string BundleId = "com.privito.gm.amazon";

    public AmazonConfig() : base()
    {
        CurrentBuildType = BuildType.Amazon;
        Common.PlatformId = "3";
        Common.ServerConfigUrl = "https://games.example/services/projects/hex-gm/data/v1/config/amazon/config.json";
        Common.UnityAnalyticsEnabled = false;
        Common.GoogleAnalyticsApiKey = "YOUR_AMAZON_GA_TRACKING_ID";
        Common.RateUri = "amzn://apps/android?asin=YOUR_AMAZON_ASIN";
        Common.SynchronizationDisabled = true;
    }

    public override string GetBundleId()
    {
        return BundleId;
    }
}
