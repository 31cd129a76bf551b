using System;
using Bravinor;
using UnityEngine;
using Xunit;

public class DailyGoalTests
{
	static void SeedGoal(int passed, DateTime start)
	{
		PlayerPrefs.SetInt("policy_popup_shown_", 1);
		for (int i = 1; i <= 3; i++)
		{
			PlayerPrefs.SetInt("level_completed_1-" + i, 1);
		}
		PlayerPrefs.SetInt("DGPassedLevs", passed);
		PlayerPrefsUtils.SetDateTime("DGStart", start);
	}

	[Fact]
	public void FifthPassEarnsACrownAndShowsThePopup()
	{
		// 1-4 is solved by two drags: 2 onto 6, then 0 onto 5.
		using (var run = new HostRunner { SeedPrefs = () => SeedGoal(4, DateTime.Now) }.Begin(
			"wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[0].ShowPack", "wait 1",
			"tap LevelView[3].OpenLevel", "wait 1", "tap StartLevelPopup.StartLevel", "wait 2", "tap TutorialPopup.Close", "wait 1",
			"tap GameBoard.cellsList[2].boardHex.OnBeginDrag", "tap GameBoard.cellsList[6].OnDrop", "tap GameBoard.cellsList[2].boardHex.OnEndDrag", "wait 0.5",
			"tap GameBoard.cellsList[0].boardHex.OnBeginDrag", "tap GameBoard.cellsList[5].OnDrop", "tap GameBoard.cellsList[0].boardHex.OnEndDrag", "wait 2"))
		{
			Assert.Equal(1, PlayerPrefs.GetInt("level_completed_1-4"));
			Assert.Same(DailyGoalPopup.inst, ViewManager.inst.CurrentPopup);
			Assert.Equal(1, PlayerPrefs.GetInt("DGCrownsForPackpack1"));
		}
	}

	[Fact]
	public void ExpiredGoalResetsAtStart()
	{
		using (var run = new HostRunner { SeedPrefs = () => SeedGoal(3, DateTime.Now.AddDays(-2)) }.Begin("wait 1"))
		{
			Assert.Equal(0, DailyGoal.inst.PassedLevels);
			Assert.Equal(0, PlayerPrefs.GetInt("DGPassedLevs"));
		}
	}
}
