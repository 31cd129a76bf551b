/// <summary>
/// Operations for showing, hiding and stopping banner ads.
/// </summary>
public interface IBannerAdsPovider
{
	void ShowBannerAd();
	void HideBannerAd();
	void StopBannerAd();
}
