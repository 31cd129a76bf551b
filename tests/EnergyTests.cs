/*
 * Checks energy regeneration, the energy store and the full-energy reminder. Each test seeds the
 * saved count, coins and regeneration start time, then runs the host. ToLevel1_1 is shared by the
 * tests that need the store to appear because starting a level has no units. The last test wraps
 * Seeded's action to add an unlimited-energy window on top of the same prefs.
 */
using System;
using Bravinor;
using BraviNor.PlatformUtils;
using UnityEngine;
using Xunit;

public class EnergyTests
{
	// 1-1 opened from its pack; with no energy its start leads to the energy store.
	static readonly string[] ToLevel1_1 = { "wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[0].ShowPack", "wait 1",
		"tap LevelView[0].OpenLevel", "wait 1", "tap StartLevelPopup.StartLevel", "wait 1" };

	// Saved energy with its regeneration interval begun the given seconds ago; reminders on.
	static HostRunner Seeded(int energy, int secondsAgo, int coins)
	{
		return new HostRunner { SeedPrefs = () =>
		{
			PlayerPrefs.SetInt("policy_popup_shown_", 1);
			PlayerPrefs.SetInt("energy_available", energy);
			PlayerPrefs.SetInt("coins", coins);
			PlayerPrefs.SetInt("notifications", 1);
			PlayerPrefsUtils.SetDateTime("EnergyStartTime", DateTime.Now.AddSeconds(-secondsAgo));
		} };
	}

	[Fact]
	public void NoEnergyOpensTheStoreWhoseRefillCostsFourteenAndFillsToSeven()
	{
		using (var run = Seeded(0, 0, 20).Begin(ToLevel1_1))
		{
			Assert.Same(EnergyStorePopup.inst, ViewManager.inst.CurrentPopup);
			Assert.Equal("14", EnergyStorePopup.inst.restorePriceText.text);
			run.Do("tap EnergyStorePopup.BuyPack1", "wait 2");
			// The refill price of 14, taken from 20 seeded coins, leaves 6.
			Assert.Equal(6, PlayerProgressManager.inst.Coins);
			Assert.Equal(7, EnergyController.inst.EnergyCount);
			Assert.Same(StartLevelPopup.inst, ViewManager.inst.CurrentPopup);
		}
	}

	[Fact]
	public void FortyMinutesAwayGiveOneUnitWithTheNextDueInTwenty()
	{
		// With the 30-minute interval stated in the reminder test, 40 minutes gain one unit at the
		// 30th minute. The next unit is 30 − 10 = 20 minutes away, which is 1200 seconds.
		using (var run = Seeded(5, 40 * 60, 20).Begin("wait 1"))
		{
			Assert.Equal(6, EnergyController.inst.EnergyCount);
			Assert.InRange(EnergyController.inst.NextEnergyTimer, 1190, 1200);
		}
	}

	[Fact]
	public void UnlimitedEnergyBoughtInTheStoreMakesALevelFree()
	{
		using (var run = Seeded(0, 0, 60).Begin(ToLevel1_1))
		{
			run.Do("tap EnergyStorePopup.BuyPack2", "wait 2", "tap StartLevelPopup.StartLevel", "wait 2");
			// Sixty coins with 10 left means the unlimited pack took 50.
			Assert.Equal(10, PlayerProgressManager.inst.Coins);
			Assert.Same(GameView.inst, ViewManager.inst.CurrentView);
			Assert.True(EnergyController.inst.IsEnergyUnlimited);
			Assert.Equal(7, EnergyController.inst.EnergyCount);
			Assert.Contains("∞", run.Do("show"));
		}
	}

	[Fact]
	public void PauseWithNoEnergySchedulesTheFullEnergyReminderAndResumeCancelsIt()
	{
		// The next unit is due in 20 minutes, the other six take 30 each.
		using (var run = Seeded(0, 600, 0).Begin("wait 1", "pause"))
		{
			// Twenty minutes plus six times 30 is 200 minutes, or 12000 seconds. The reminder is
			// looked up under id 1000.
			Assert.InRange(Notifications.Scheduled[1000].Seconds, 11990, 12000);
			run.Do("resume");
			// Resuming removes the reminder from the scheduled set altogether.
			Assert.False(Notifications.Scheduled.ContainsKey(1000));
		}
	}

	[Fact]
	public void UnlimitedEnergyStartsALevelEvenWithNoUnitsLeft()
	{
		var run = Seeded(0, 0, 0);
		// Seeded's action is kept so the replacement can run it first and then add the unlimited
		// window. Assigning SeedPrefs outright would drop the base prefs.
		var seed = run.SeedPrefs;
		run.SeedPrefs = () =>
		{
			seed();
			PlayerPrefsUtils.SetDateTime("UnlimitedEnergyStartTime", DateTime.Now);
			PlayerPrefs.SetInt("UnlimitedEnergySeconds", 3600);
		};
		// Begin hands back this same runner, so disposing its result quits the host that run
		// started.
		using (run.Begin(ToLevel1_1))
		{
			Assert.True(EnergyController.inst.IsEnergyUnlimited);
			Assert.Same(GameView.inst, ViewManager.inst.CurrentView);
			Assert.Equal("1-1", GameView.inst.currentLevel.title);
		}
	}
}
