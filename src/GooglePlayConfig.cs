/// <summary>
/// Google Play build: keeps the CommonSettings defaults, sets the build type, reassigns the rating
/// link and returns its BundleId.
/// </summary>
public class GooglePlayConfig : BuildConfigurator
{
    public const string BundleId = "com.privito.gm";

    public GooglePlayConfig() : base()
    {
        CurrentBuildType = BuildType.GooglePlay;
        Common.RateUri = "market://details?id=com.privito.gm";
    }

    public override string GetBundleId()
    {
        return BundleId;
    }
}
