using System;
using System.Collections;
using UnityEngine;

namespace Bravinor
{
	/// <summary>
	/// The maker's console services. Its time server can't be had, so the device clock stands in;
	/// in-app registrations are printed, and purchase validation answers not valid, as billing's
	/// stand-in has no receipts.
	/// </summary>
	public class ConsoleUtils : Singleton<ConsoleUtils>
	{
		public string appId = "hex-gm";
		public string firstLaunchDatePrefsKey = "first_launch_date";

		private bool firstLaunchChecked;
		private bool isFirstLaunch;

		public DateTime ServerTime
		{
			get { return DateTime.Now; }
		}

		/// <summary>
		/// True for the whole run in which no first-launch date was stored yet; that date is
		/// stored then, once.
		/// </summary>
		public bool IsFirstLaunch
		{
			get
			{
				CheckFirstLaunch();
				return isFirstLaunch;
			}
		}

		void Awake()
		{
			CheckFirstLaunch();
		}

		private void CheckFirstLaunch()
		{
			if (firstLaunchChecked)
			{
				return;
			}
			firstLaunchChecked = true;
			isFirstLaunch = !PlayerPrefsUtils.HasDateTime(firstLaunchDatePrefsKey);
			if (isFirstLaunch)
			{
				PlayerPrefsUtils.SetDateTime(firstLaunchDatePrefsKey, ServerTime);
				PlayerPrefs.Save();
			}
		}

		public void RegisterInApp(string itemId, int price, string receipt, string signature)
		{
			Console.WriteLine("[console] register in-app " + itemId + " price " + price);
		}

		public IEnumerator ValidatePurchase(string receipt, string signature, Action<bool> callback)
		{
			// One frame stands for the server's round trip.
			yield return null;
			Console.WriteLine("[console] validate purchase: not valid");
			if (callback != null)
			{
				callback(false);
			}
		}
	}
}
