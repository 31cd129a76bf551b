/*
 * Drives level 2-11 into its time-out and checks the LevelTimePopup choices. TimeOut seeds
 * completions and a coin count, starts the level and waits 31 seconds, one past the 30-second
 * limit, so the popup is up when each test begins. Continue pays the price, records a continue_use
 * pref and restarts the countdown. Close records a fail, drops the level's save and returns to the
 * levels menu.
 */
using UnityEngine;
using Xunit;

public class TimedLevelTests
{
	// Pack1 and 2-1 … 2-10 completed, that many coins; starts 2-11 (timed, 30 s) and lets the time run out.
	static HostRunner TimeOut(int coins = 20)
	{
		return new HostRunner
		{
			SeedPrefs = () =>
			{
				PlayerPrefs.SetInt("policy_popup_shown_", 1);
				PlayerPrefs.SetInt("coins", coins);
				HostRunner.SeedCompleted(1, 12);
				HostRunner.SeedCompleted(2, 10);
			}
		}.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[1].ShowPack", "wait 1",
			"tap LevelView[10].OpenLevel", "wait 1", "tap StartLevelPopup.StartLevel", "wait 31");
	}

	[Fact]
	public void TimeOutContinueTakesCoinsAndAddsTime()
	{
		using (var run = TimeOut())
		{
			Assert.Same(LevelTimePopup.inst, ViewManager.inst.CurrentPopup);
			// The price shown is 20, equal to the default seed, so a paid continue leaves exactly
			// 0 coins.
			Assert.Contains("LevelTimePopup/priceText: 20", run.Do("show"));
			run.Do("tap LevelTimePopup.Continue", "wait 1");
			Assert.Equal(0, PlayerProgressManager.inst.Coins);
			Assert.Equal(1, PlayerPrefs.GetInt("continue_use_2-11", 0));
			// One second after continuing, the countdown sits between 28 and 30, so about 30 s
			// were added back.
			Assert.InRange(GameView.inst.gameCountdown, 28f, 30f);
			Assert.Null(ViewManager.inst.CurrentPopup);
			Assert.True(GameView.inst.GameInProgress);
		}
	}

	[Fact]
	public void TimeOutCloseLosesTheLevel()
	{
		using (var run = TimeOut())
		{
			// Leaving the app saves the timed level; losing it drops the save.
			run.Do("pause", "resume");
			// level_progress_l23 is the key these tests use for 2-11.
			Assert.True(PlayerPrefs.HasKey("level_progress_l23"));
			run.Do("tap LevelTimePopup.Close", "wait 2");
			Assert.Equal(1, PlayerPrefs.GetInt("level_fails_2-11", 0));
			Assert.False(PlayerPrefs.HasKey("level_progress_l23"));
			Assert.Same(LevelsMenuView.inst, ViewManager.inst.CurrentView);
			// After the loss the levels menu is showing with the StartLevelPopup open.
			Assert.Same(StartLevelPopup.inst, ViewManager.inst.CurrentPopup);
		}
	}
	[Fact]
	public void TimeOutContinueWithoutCoinsOpensTheShop()
	{
		using (var run = TimeOut(0))
		{
			// With 0 coins, Continue opens the shop instead. No continue or fail is recorded, and
			// the countdown stays at or below zero.
			run.Do("tap LevelTimePopup.Continue", "wait 1");
			Assert.Same(ShopView.inst, ViewManager.inst.CurrentView);
			Assert.Equal(0, PlayerPrefs.GetInt("continue_use_2-11", 0));
			Assert.Equal(0, PlayerPrefs.GetInt("level_fails_2-11", 0));
			Assert.True(GameView.inst.gameCountdown <= 0f);
		}
	}
}
