using System;
using Bravinor;
using UnityEngine;
using Xunit;

public class EnergyTests
{
	// Saved energy with its regeneration interval begun the given seconds ago.
	static HostRunner Seeded(int energy, int secondsAgo, int coins)
	{
		return new HostRunner { SeedPrefs = () =>
		{
			PlayerPrefs.SetInt("policy_popup_shown_", 1);
			PlayerPrefs.SetInt("energy_available", energy);
			PlayerPrefs.SetInt("coins", coins);
			PlayerPrefsUtils.SetDateTime("EnergyStartTime", DateTime.Now.AddSeconds(-secondsAgo));
		} };
	}

	[Fact]
	public void NoEnergyOpensTheStoreWhoseRefillCostsFourteenAndFillsToSeven()
	{
		using (var run = Seeded(0, 0, 20).Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[0].ShowPack", "wait 1",
			"tap LevelView[0].OpenLevel", "wait 1", "tap StartLevelPopup.StartLevel", "wait 1"))
		{
			Assert.Same(EnergyStorePopup.inst, ViewManager.inst.CurrentPopup);
			Assert.Equal("14", EnergyStorePopup.inst.restorePriceText.text);
			run.Do("tap EnergyStorePopup.BuyPack1", "wait 2");
			Assert.Equal(6, PlayerProgressManager.inst.Coins);
			Assert.Equal(7, EnergyController.inst.EnergyCount);
			Assert.Same(StartLevelPopup.inst, ViewManager.inst.CurrentPopup);
		}
	}

	[Fact]
	public void FortyMinutesAwayGiveOneUnitWithTheNextDueInTwenty()
	{
		using (var run = Seeded(5, 40 * 60, 20).Begin("wait 1"))
		{
			Assert.Equal(6, EnergyController.inst.EnergyCount);
			Assert.InRange(EnergyController.inst.NextEnergyTimer, 1190, 1200);
		}
	}
}
