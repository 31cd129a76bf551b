/*
 * Shows a video ad and reports two bool flags through a callback.
 */
using System;

public interface IVideoAdsProvider
{
	void ShowVideoAd(Action<bool, bool> callback);
}
