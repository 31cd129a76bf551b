/*
 * Checks the daily goal by driving the game through HostRunner: each test seeds prefs with
 * SeedGoal (sometimes adding keys), runs a script of taps, waits and drags, then asserts on prefs
 * and singletons such as DailyGoal.inst before the run is disposed. Play1_4 passes one more level,
 * so a seed of 4 makes it the fifth pass.
 */
using System;
using System.Linq;
using Bravinor;
using BraviNor.PlatformUtils;
using UnityEngine;
using Xunit;

public class DailyGoalTests
{
	static void SeedGoal(int passed, DateTime start)
	{
		PlayerPrefs.SetInt("policy_popup_shown_", 1);
		HostRunner.SeedCompleted(1, 3);
		PlayerPrefs.SetInt("DGPassedLevs", passed);
		PlayerPrefsUtils.SetDateTime("DGStart", start);
	}

	// 1-4 from the start, solved by two drags: 2 onto 6, then 0 onto 5.
	static readonly string[] Play1_4 = new[] { "wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[0].ShowPack", "wait 1",
		"tap LevelView[3].OpenLevel", "wait 1", "tap StartLevelPopup.StartLevel", "wait 2", "tap TutorialPopup.Close", "wait 1" }
		.Concat(HostRunner.Drag(2, 6)).Concat(HostRunner.Drag(0, 5)).Append("wait 1.5").ToArray();

	[Fact]
	public void FifthPassEarnsACrownAndShowsThePopup()
	{
		using (var run = new HostRunner { SeedPrefs = () => SeedGoal(4, DateTime.Now) }.Begin(Play1_4))
		{
			Assert.Equal(1, PlayerPrefs.GetInt("level_completed_1-4"));
			Assert.Same(DailyGoalPopup.inst, ViewManager.inst.CurrentPopup);
			Assert.Equal(1, PlayerPrefs.GetInt("DGCrownsForPackpack1"));
		}
	}

	[Fact]
	public void ExpiredGoalResetsAtStart()
	{
		// The start lies two days back, past the goal's day, so the 3 seeded passes must read 0
		// both in memory and in prefs after one second.
		using (var run = new HostRunner { SeedPrefs = () => SeedGoal(3, DateTime.Now.AddDays(-2)) }.Begin("wait 1"))
		{
			Assert.Equal(0, DailyGoal.inst.PassedLevels);
			Assert.Equal(0, PlayerPrefs.GetInt("DGPassedLevs"));
		}
	}

	[Fact]
	public void ThirdCrownPaysThirtyCoins()
	{
		using (var run = new HostRunner { SeedPrefs = () => { SeedGoal(4, DateTime.Now); PlayerPrefs.SetInt("DGCrownsForPackpack1", 2); PlayerPrefs.SetInt("coins", 5); } }.Begin(Play1_4))
		{
			// Five more seconds of play before checking: 2 seeded crowns plus this one make 3, and
			// 5 seeded coins plus the reward of 30 make 35.
			run.Do("wait 5");
			Assert.Equal(3, PlayerPrefs.GetInt("DGCrownsForPackpack1"));
			Assert.Equal(35, PlayerProgressManager.inst.Coins);
		}
	}

	[Fact]
	public void PauseWithAGoalInProgressSchedulesTheCrownReminder()
	{
		// Begun an hour ago: the reminder comes an hour before the day's end.
		using (var run = new HostRunner { SeedPrefs = () => { SeedGoal(2, DateTime.Now.AddHours(-1)); PlayerPrefs.SetInt("notifications", 1); } }.Begin("wait 1", "pause"))
		{
			// The 7200 is the hour already gone plus the hour before the end, so 86399 - 7200 =
			// 79199 is the upper bound; the 5 below it allow for time passing during the run.
			Assert.InRange(Notifications.Scheduled[2000].Seconds, 86399 - 7200 - 5, 86399 - 7200);
		}
	}
}
