// Stands in for the Appodeal ad network SDK (AppodealAds.Unity.Api.Appodeal). No ad is ever loaded:
// isLoaded is false and prints "[ads] no <type> loaded", show prints "[ads] show <type>" and returns false, hide prints "[ads] hide <type>".
// The listeners given to setXxxCallbacks are kept (never called, as no ad loads) until EngineRuntime.Reset.
using System;
using System.Collections.Generic;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		public const int INTERSTITIAL = 1;
		public const int BANNER = 4;
		public const int BANNER_BOTTOM = 8;
		public const int BANNER_TOP = 16;
		public const int REWARDED_VIDEO = 128;

		private static IInterstitialAdListener interstitialListener;
		private static IRewardedVideoAdListener rewardedVideoListener;

		static Appodeal()
		{
			EngineRuntime.OnReset += () =>
			{
				interstitialListener = null;
				rewardedVideoListener = null;
			};
		}

		public static void initialize(string appKey, int adTypes)
		{
			Console.WriteLine("[ads] initialize " + TypeName(adTypes));
		}

		public static bool isLoaded(int adTypes)
		{
			Console.WriteLine("[ads] no " + TypeName(adTypes) + " loaded");
			return false;
		}

		/// <summary>Nothing is ever loaded, so nothing is shown.</summary>
		public static bool show(int adTypes)
		{
			Console.WriteLine("[ads] show " + TypeName(adTypes));
			return false;
		}

		public static void hide(int adTypes)
		{
			Console.WriteLine("[ads] hide " + TypeName(adTypes));
		}

		public static void setInterstitialCallbacks(IInterstitialAdListener listener)
		{
			interstitialListener = listener;
		}

		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
		{
			rewardedVideoListener = listener;
		}

		public static void disableNetwork(string network)
		{
		}

		public static void disableLocationPermissionCheck()
		{
		}

		public static void disableWriteExternalStoragePermissionCheck()
		{
		}

		public static void setTabletBanners(bool value)
		{
		}

		public static void onResume()
		{
		}

		/// <summary>The names of the ad types in a mask, e.g. "INTERSTITIAL|BANNER_BOTTOM".</summary>
		private static string TypeName(int adTypes)
		{
			var names = new List<string>();
			if ((adTypes & INTERSTITIAL) != 0) names.Add("INTERSTITIAL");
			if ((adTypes & BANNER) != 0) names.Add("BANNER");
			if ((adTypes & BANNER_BOTTOM) != 0) names.Add("BANNER_BOTTOM");
			if ((adTypes & BANNER_TOP) != 0) names.Add("BANNER_TOP");
			if ((adTypes & REWARDED_VIDEO) != 0) names.Add("REWARDED_VIDEO");
			return names.Count == 0 ? "NONE" : string.Join("|", names);
		}
	}
}
