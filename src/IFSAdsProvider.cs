/*
 * Caches and shows full-screen ads per level title. Show returns a bool and takes a completion
 * callback.
 */
using System;

public interface IFSAdsProvider
{
	void CacheFSAd(string levelTitle);
	bool ShowFSAd (string levelTitle, Action callback);
}
