/*
 * Holds the game's remote configuration (prices, shop packs, fullscreen-ad levels, energy and
 * daily-goal settings) and refreshes it once at startup. Start launches a coroutine that downloads
 * the JSON, falls back to the copy cached in PlayerPrefs, and finally falls back to built-in
 * defaults. It then sets ConfigUpdated and raises OnConfigUpdated. Until then Config holds a
 * default ServerConfigDO, so IsLevelWithFS and GetCoinsCount answer from defaults before the
 * download finishes. The nested DO classes define the JSON shape and carry their defaults in field
 * initializers.
 */
using System;
using UnityEngine;
using JsonFx.Json;
using System.Collections;
using System.Collections.Generic;

public class ServerConfig : Singleton<ServerConfig>
{
	/// <summary>
	/// Starts as defaults, so readers get a usable object before the coroutine completes.
	/// </summary>
	private ServerConfigDO _config = new ServerConfigDO();

	public ServerConfigDO Config
	{
		get
		{
			return _config;
		}
		private set
		{ 
			_config = value;
		}
	}

	/// <summary>
	/// Stays false until the first refresh attempt completes, whatever its outcome. Components that
	/// start later can check it instead of waiting for the event.
	/// </summary>
	public bool ConfigUpdated { get; private set; }

	/// <summary>
	/// Raised at the end of UpdateConfigFromServer, after Config has been replaced.
	/// </summary>
	public event System.Action OnConfigUpdated;

	private void Start()
	{
		ConfigUpdated = false;
		StartCoroutine(UpdateConfigFromServer());
	}
    
    public bool IsLevelWithFS(string levelTitle)
    {
        // Exact, case-sensitive membership test. With the default list, "2-5" returns true and
        // "2-6" returns false.
        return Config.Ads.FullscreenLevels.Contains(levelTitle);
    }

	IEnumerator UpdateConfigFromServer()
	{
		// Appending the current tick count as a query parameter makes each request URL distinct,
		// so an HTTP cache cannot return an older config.
		WWW www = new WWW(BuildConfigurator.Instance.Common.ServerConfigUrl+"?p="+DateTime.Now.Ticks);
		yield return www;
     
		// With no download and no cached copy, this stays empty and the parse below decides the
		// outcome. The null check afterwards restores defaults if nothing usable comes out.
		string configString = string.Empty;
		if (string.IsNullOrEmpty(www.error))
		{
			configString = www.text;
		} else if (PlayerPrefs.HasKey("server_config"))
		{
			configString = PlayerPrefs.GetString("server_config");
		}
        
		try
		{
			Config = JsonReader.Deserialize<ServerConfigDO> (configString);
			// The cache is written only after a successful parse, so PlayerPrefs keeps the last
			// text that deserialized.
			PlayerPrefs.SetString("server_config", configString);
		} catch(Exception e)
		{
			// Downloaded text that fails to parse falls back to the cached copy, which parsed when saved.
			Debug.Log("Server config not parsed: " + e.Message);
			// After a failed download, the cached text is what just failed, so it is not parsed
			// again.
			if (string.IsNullOrEmpty(www.error) && PlayerPrefs.HasKey("server_config"))
				Config = JsonReader.Deserialize<ServerConfigDO> (PlayerPrefs.GetString("server_config"));
		}
		// Catches a null result from either deserialize call. The previous Config is not kept; it
		// is replaced with fresh defaults.
		if (Config == null)
		{
			Config = new ServerConfigDO();
		}
		// Reached after success, a download error and a parse failure alike, so listeners are
		// notified whatever happened.
		ConfigUpdated = true;
		if (OnConfigUpdated != null)
			OnConfigUpdated();
	}

	/// <summary>
	/// Maps a purchasable item to its coin count in the current shop settings. Any item without a
	/// case here returns 0.
	/// </summary>
	public int GetCoinsCount(InAppController.InAppItem item)
	{
		ShopSettingsDO shpSettings = Config.Shop;
		switch (item)
		{
		case InAppController.InAppItem.CoinsPack1:
			return shpSettings.CoinsPack1;
		case InAppController.InAppItem.CoinsPack2:
			return shpSettings.CoinsPack2;
		case InAppController.InAppItem.CoinsPack3:
			return shpSettings.CoinsPack3;
		case InAppController.InAppItem.CoinsPack4:
			return shpSettings.CoinsPack4;
		case InAppController.InAppItem.CoinsPack5:
			return shpSettings.CoinsPack5;
		case InAppController.InAppItem.OfferPack1:
			return shpSettings.OfferPack1;
		}
		return 0;
	}

	private void DebugDefaultConfig()
	{
		// Logs the default config as JSON, which shows the field names and nesting the server file
		// is read with.
		Debug.Log(JsonWriter.Serialize(new ServerConfigDO()));
	}

	/// <summary>
	/// Generic string-keyed id/value pair, used by the price and per-level lists below.
	/// </summary>
	public class IDValueItemDO
	{
		public string id;
		public int value;
	}

	public class PriceSettingsDO
	{
		public int HintPrice = 10;
		public int ContinuePrice = 20;
		public int[] EnergyPrices = new[]{ 2, 50, 100 };
		public List<IDValueItemDO> PackPrices = new List<IDValueItemDO>() {new IDValueItemDO() {id = "pack10", value = 30}};
	}

	public class ShopSettingsDO
	{
		public int CoinsPack1 = 30;
		public int CoinsPack2 = 70;
		public int CoinsPack3 = 200;
		public int CoinsPack4 = 450;
		public int CoinsPack5 = 1500;
		public int OfferPack1 = 100;
		public int[] PurchaseBonuses = new[]{ 10, 30, 100 };
	}

	public class AdsSettingsDO
	{
		/// <summary>
		/// Titles of levels where AdsController may cache and show a fullscreen ad. It checks
		/// membership through IsLevelWithFS before doing either.
		/// </summary>
		public List<string> FullscreenLevels = new List<string>()
		{
			"1-10", "1-13", "1-16", "1-19", 
			"2-2", "2-5", "2-8", "2-11", "2-14", "2-17", "2-20", 
			"3-5", "3-8", "3-11", "3-14", "3-17", "3-20", 
			"4-2", "4-5", "4-8", "4-11", "4-14", "4-17", "4-20", 
			"5-2", "5-5", "5-8", "5-11", "5-14", "5-17", "5-20", 
			"6-2", "6-5", "6-8", "6-11", "6-14", "6-17", "6-20", 
			"7-2", "7-5", "7-8", "7-11", "7-14", "7-17", "7-20", 
			"8-2", "8-5", "8-8", "8-11", "8-14", "8-17", "8-20", 
			"9-2", "9-5", "9-8", "9-11", "9-14", "9-17", "9-20", 
		};
	}

	public class CommonSettingsDO
	{
		public int NominalEnergy = 7;
		public int OneEnergyTime = 1800;
		public int ContinueTime = 30;
		public bool HintForVideoEnabled = true;
		/// <summary>
		/// Each entry pairs a level-style id with a value. Ids not listed have no entry at all, so
		/// readers must handle a missing id.
		/// </summary>
		public List<IDValueItemDO> LevelEnergy = new List<IDValueItemDO>()
		{
			new IDValueItemDO() {id = "1-1", value = 1},new IDValueItemDO() {id = "1-2", value = 1}, new IDValueItemDO() {id = "1-3", value = 1}, new IDValueItemDO() {id = "1-4", value = 1}, new IDValueItemDO() {id = "1-5", value = 1}, new IDValueItemDO() {id = "1-6", value = 1}, new IDValueItemDO() {id = "1-7", value = 1}, new IDValueItemDO() {id = "1-8", value = 1}, new IDValueItemDO() {id = "1-9", value = 1}, new IDValueItemDO() {id = "1-10", value = 1}, new IDValueItemDO() {id = "1-11", value = 1}, new IDValueItemDO() {id = "1-12", value = 1}, new IDValueItemDO() {id = "1-13", value = 1}, new IDValueItemDO() {id = "1-14", value = 1}, new IDValueItemDO() {id = "1-15", value = 1}, new IDValueItemDO() {id = "1-16", value = 1}, new IDValueItemDO() {id = "1-17", value = 1}, new IDValueItemDO() {id = "1-18", value = 1}, new IDValueItemDO() {id = "1-19", value = 1}, new IDValueItemDO() {id = "1-20", value = 1},
			new IDValueItemDO() {id = "2-1", value = 1},new IDValueItemDO() {id = "2-2", value = 1}, new IDValueItemDO() {id = "2-3", value = 1}, new IDValueItemDO() {id = "2-4", value = 1}, new IDValueItemDO() {id = "2-5", value = 1},
			new IDValueItemDO() {id = "3-1", value = 1},new IDValueItemDO() {id = "3-2", value = 1}, new IDValueItemDO() {id = "3-3", value = 1}, new IDValueItemDO() {id = "3-4", value = 1}, new IDValueItemDO() {id = "3-5", value = 1},
			new IDValueItemDO() {id = "4-5", value = 3}, new IDValueItemDO() {id = "4-8", value = 3}, new IDValueItemDO() {id = "4-14", value = 3},
			new IDValueItemDO() {id = "5-6", value = 3}, new IDValueItemDO() {id = "5-11", value = 3}, new IDValueItemDO() {id = "5-18", value = 3},
			new IDValueItemDO() {id = "6-1", value = 1},new IDValueItemDO() {id = "6-2", value = 1}, new IDValueItemDO() {id = "6-3", value = 1}, new IDValueItemDO() {id = "6-4", value = 1}, new IDValueItemDO() {id = "6-5", value = 1},new IDValueItemDO() {id = "6-16", value = 3}, new IDValueItemDO() {id = "6-20", value = 3},
			new IDValueItemDO() {id = "7-9", value = 3}, new IDValueItemDO() {id = "7-13", value = 3}, new IDValueItemDO() {id = "7-18", value = 3}, new IDValueItemDO() {id = "7-20", value = 3},
			new IDValueItemDO() {id = "8-6", value = 3}, new IDValueItemDO() {id = "8-9", value = 3}, new IDValueItemDO() {id = "8-15", value = 3}, new IDValueItemDO() {id = "8-20", value = 3},
			new IDValueItemDO() {id = "9-5", value = 3}, new IDValueItemDO() {id = "9-8", value = 3}, new IDValueItemDO() {id = "9-12", value = 3}, new IDValueItemDO() {id = "9-18", value = 3},
			new IDValueItemDO() {id = "10-8", value = 3}, new IDValueItemDO() {id = "10-12", value = 3}, new IDValueItemDO() {id = "10-20", value = 3},
		};
		/// <summary>
		/// Same id/value layout as LevelEnergy. Only the listed levels have an entry.
		/// </summary>
		public List<IDValueItemDO> LevelTime = new List<IDValueItemDO>()
		{
			new IDValueItemDO() {id = "2-11", value = 30},
			new IDValueItemDO() {id = "3-6", value = 45}, new IDValueItemDO() {id = "3-17", value = 100},
			new IDValueItemDO() {id = "4-8", value = 135}, new IDValueItemDO() {id = "4-20", value = 90},
			new IDValueItemDO() {id = "5-9", value = 150},
			new IDValueItemDO() {id = "6-9", value = 210}, new IDValueItemDO() {id = "6-20", value = 180},
			new IDValueItemDO() {id = "7-8", value = 150}, new IDValueItemDO() {id = "7-19", value = 240},
			new IDValueItemDO() {id = "8-7", value = 120}, new IDValueItemDO() {id = "8-20", value = 120},
			new IDValueItemDO() {id = "9-11", value = 90}, new IDValueItemDO() {id = "9-17", value = 120},
			new IDValueItemDO() {id = "10-5", value = 120}, new IDValueItemDO() {id = "10-14", value = 180},
		};
		public List<IDValueItemDO> LevelCoinsReward = new List<IDValueItemDO>()
		{
			new IDValueItemDO() {id = "1-7", value = 30},
		};
		public List<IDValueItemDO> LevelEnergyReward = new List<IDValueItemDO>()
		{
			new IDValueItemDO() {id = "1-5", value = 7},new IDValueItemDO() {id = "1-10", value = 7}, new IDValueItemDO() {id = "1-15", value = 5},
		};
		public int[] UnlimitedEnergyTime = new[]{ 0, 43200, 259200 }; //energy for 12 hours/3 days
		public bool DailyRewardEnabled = true;
		public int[] DailyRewardAmount = new[]{ 10, 5, 20, 30, 10800 }; // 3 hours of unlimited energy
	}

	public class DailyGoalDo
	{
		public int Duration = 86399; //1 day
		public int LevelsToPass = 5;
		public int GapBetween = 1;
		public int ThreeCrownsReward = 30;
	}

	/// <summary>
	/// Root object of the config JSON. Every section is created with its defaults, so new
	/// ServerConfigDO() is already a complete config.
	/// </summary>
	public class ServerConfigDO
	{
		public PriceSettingsDO Prices = new PriceSettingsDO();
		public ShopSettingsDO Shop = new ShopSettingsDO();
		public AdsSettingsDO Ads = new AdsSettingsDO();
		public CommonSettingsDO Common = new CommonSettingsDO();
		public DailyGoalDo DailyGoal = new DailyGoalDo();
	}

	public class ServerConfigDescrDO
	{
		public string loc;
		public string text;
	}

}
