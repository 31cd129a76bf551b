/*
 * Callbacks for the non-skippable video ad lifecycle, from load or load failure through shown,
 * finished and closed.
 */
namespace AppodealAds.Unity.Common
{
	public interface INonSkippableVideoAdListener
	{
		void onNonSkippableVideoLoaded();
        void onNonSkippableVideoFailedToLoad();
		void onNonSkippableVideoShown();
		void onNonSkippableVideoFinished();
        void onNonSkippableVideoClosed(bool finished);
	}
}
