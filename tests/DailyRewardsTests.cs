/*
 * Drives the daily rewards popup through the in-process host. Seeded writes prefs before the scene
 * is built: rewards active since yesterday, the reward day, the last claim's day and month, and
 * two energy units with regeneration just begun. Each test then waits for the popup, taps its
 * button, and reads the energy controller, the popup's widgets and the prefs.
 */
using System;
using UnityEngine;
using Xunit;

public class DailyRewardsTests
{
	// Daily rewards on since yesterday, the given day next to claim, the last claim on `saved`.
	static HostRunner Seeded(DateTime saved, int rewardDay)
	{
		var yesterday = DateTime.Now.AddDays(-1);
		return new HostRunner { SeedPrefs = () =>
		{
			PlayerPrefs.SetInt("policy_popup_shown_", 1);
			PlayerPrefs.SetInt("ActivatedRewards", 1);
			// Only day and month are written here and for the claim, so none of these dates
			// carries a year.
			PlayerPrefs.SetInt("start_day", yesterday.Day);
			PlayerPrefs.SetInt("start_month", yesterday.Month);
			PlayerPrefs.SetInt("save_day", saved.Day);
			PlayerPrefs.SetInt("save_month", saved.Month);
			PlayerPrefs.SetInt("rew_day", rewardDay);
			PlayerPrefs.SetInt("energy_available", 2);
			Bravinor.PlayerPrefsUtils.SetDateTime("EnergyStartTime", DateTime.Now);
		} };
	}

	[Fact]
	public void ClaimingDayTwoAtTheStartAddsFiveEnergy()
	{
		using (var run = Seeded(DateTime.Now.AddDays(-1), 2).Begin("wait 2"))
		{
			Assert.Same(RewardsPopup.inst, ViewManager.inst.CurrentPopup);
			run.Do("tap RewardsPopup.button.onClick.Invoke", "wait 2");
			// The two seeded units plus the five from day two give seven.
			Assert.Equal(7, EnergyController.inst.EnergyCount);
			// Claiming moves rew_day from 2 to 3.
			Assert.Equal(3, PlayerPrefs.GetInt("rew_day"));
		}
	}

	[Fact]
	public void AMissedDayResetsTheSeriesToDayOne()
	{
		// The game sees no missed day on the 1st of a month unless the last claim fell on the same day number.
		var now = DateTime.Now;
		using (var run = Seeded(now.Day == 1 ? now.AddMonths(-1) : now.AddDays(-2), 3).Begin("wait 2"))
		{
			Assert.Equal("Start again", RewardsPopup.inst.buttonText.text);
			run.Do("tap RewardsPopup.button.onClick.Invoke", "wait 2");
			// After a missed day, the restart claim leaves the series on day one with an empty
			// fill bar.
			Assert.Equal(1, PlayerPrefs.GetInt("rew_day"));
			Assert.Equal(0f, RewardsPopup.inst.fillImage.fillAmount);
			Assert.Equal("Claim", RewardsPopup.inst.buttonText.text);
		}
	}

	[Fact]
	public void ClaimingDayFiveTurnsOnThreeHoursOfUnlimitedEnergy()
	{
		using (var run = Seeded(DateTime.Now.AddDays(-1), 5).Begin("wait 2", "tap RewardsPopup.button.onClick.Invoke", "wait 2"))
		{
			Assert.True(EnergyController.inst.IsEnergyUnlimited);
			// Three hours is 10800 seconds, and the lower bound leaves room for the frames run
			// during the waits.
			Assert.InRange(EnergyController.inst.UnlimitedEnergyTimer, 10790, 10800);
			Assert.Equal(7, EnergyController.inst.EnergyCount);
		}
	}
}
