using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ServerConfigTests
{
	/// <summary>
	/// The seeded cache has a HintPrice of 12, unlike the 15 in the override test, so the asserted
	/// price shows which source won.
	/// </summary>
	const string Cached = "{\"Prices\": {\"HintPrice\": 12}}";

	// A config file in a temp folder, read through --config-url file://.
	static string ConfigFile(string text)
	{
		// A new GUID for each call keeps repeated or parallel runs from sharing one file.
		string path = Path.Combine(Path.GetTempPath(), "config-" + Guid.NewGuid().ToString("N") + ".json");
		File.WriteAllText(path, text);
		return "file://" + path;
	}

	[Fact]
	public void FileOverridesOneValueAndKeepsTheRest()
	{
		string text = "{\"Prices\": {\"HintPrice\": 15}}";
		var seed = (Action)(() =>
		{
			PlayerPrefs.SetInt("policy_popup_shown_", 1);
			// Seeds 1-1 through 1-6 as completed before LevelView[6] is opened.
			HostRunner.SeedCompleted(1, 6);
		});
		using (var run = new HostRunner { ConfigUrl = ConfigFile(text), SeedPrefs = seed }.Begin(
			"wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[0].ShowPack", "wait 1",
			"tap LevelView[6].OpenLevel", "wait 1", "tap StartLevelPopup.StartLevel", "wait 2", "show"))
		{
			// The show command writes UI texts into Output. The hint label carries the file's 15,
			// while the energy and continue prices keep values the file never mentions.
			Assert.Contains("hintPriceTextNormal: 15", run.Output);
			Assert.Equal(new[] { 2, 50, 100 }, ServerConfig.inst.Config.Prices.EnergyPrices);
			Assert.Equal(20, ServerConfig.inst.Config.Prices.ContinuePrice);
			Assert.Equal(text, PlayerPrefs.GetString("server_config"));
		}
	}

	[Fact]
	public void BadTextFallsBackToTheCachedConfigAndKeepsIt()
	{
		using (var run = new HostRunner { ConfigUrl = ConfigFile("not json {"), SeedPrefs = () => PlayerPrefs.SetString("server_config", Cached) }.Begin("wait 1"))
		{
			Assert.Equal(12, ServerConfig.inst.Config.Prices.HintPrice);
			Assert.Equal(Cached, PlayerPrefs.GetString("server_config"));
		}
	}

	[Fact]
	public void UnreadableUrlFallsBackToTheCachedText()
	{
		// The path is built the way ConfigFile builds one but is never written, so the URL points
		// at no file.
		string missing = "file://" + Path.Combine(Path.GetTempPath(), "config-" + Guid.NewGuid().ToString("N") + ".json");
		using (var run = new HostRunner { ConfigUrl = missing, SeedPrefs = () => PlayerPrefs.SetString("server_config", Cached) }.Begin("wait 1"))
		{
			Assert.Equal(12, ServerConfig.inst.Config.Prices.HintPrice);
		}
	}
}
