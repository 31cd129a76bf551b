/*
 * Checks the one-time rewards for first finishes of 1-5 and 1-7. Done marks the levels before the
 * target completed and opens pack 1's level list. Play builds the commands that open a level,
 * apply extra moves and tap each given cell twice, ending with a wait for the finish.
 */
using UnityEngine;
using Xunit;

public class LevelRewardTests
{
	// A level from its pack's menu: the given commands, then each cell tapped twice.
	static string[] Play(int view, int[] cells, params string[] moves)
	{
		var c = new System.Collections.Generic.List<string> { "tap LevelView[" + view + "].OpenLevel", "wait 1", "tap StartLevelPopup.StartLevel", "wait 2", "tap TutorialPopup.Close", "wait 1" };
		c.AddRange(moves);
		foreach (int cell in cells)
		{
			c.AddRange(HostRunner.Tap(cell, 2));
		}
		c.Add("wait 2");
		return c.ToArray();
	}

	// 1-7: drag 0 onto 6, turn 2, 3 and 4 twice each.
	static string[] Play1_7()
	{
		// LevelView[6] is 1-7, played with the same moves as its entry in the level data
		// solutions.
		return Play(6, new[] { 2, 3, 4 }, HostRunner.Drag(0, 6));
	}

	// Pack 1's menu with its first levels done.
	static HostRunner Done(int levels)
	{
		return new HostRunner { SeedPrefs = () =>
		{
			PlayerPrefs.SetInt("policy_popup_shown_", 1);
			HostRunner.SeedCompleted(1, levels);
		} }.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[0].ShowPack", "wait 1");
	}

	[Fact]
	public void Level1_7PaysThirtyCoinsOnceNotOnReplay()
	{
		using (var run = Done(6))
		{
			// This is the baseline after launch, so only the level's reward is measured.
			int coins = PlayerProgressManager.inst.Coins;
			run.Do(Play1_7());
			Assert.Same(LevelRewardPopup.inst, ViewManager.inst.CurrentPopup);
			Assert.Equal("30", LevelRewardPopup.inst.coinsText.text);
			Assert.Equal(coins + 30, PlayerProgressManager.inst.Coins);
			Assert.Equal(1, PlayerPrefs.GetInt("level_reward_got_1-7"));

			// Going back to the pack menu lets the second Play start from the level list again.
			run.Do("tap LevelRewardPopup.Close", "wait 1", "tap FinishPanel.OnMenuClick", "wait 2");
			run.Do(Play1_7());
			Assert.True(GameView.inst.finishPanelNormal.isActive());
			// The replay reaches the finish panel with no reward popup and no further coins.
			Assert.NotSame(LevelRewardPopup.inst, ViewManager.inst.CurrentPopup);
			Assert.Equal(coins + 30, PlayerProgressManager.inst.Coins);
		}
	}

	[Fact]
	public void Level1_5PaysSevenEnergyOnItsFirstFinish()
	{
		using (var run = Done(4))
		{
			int energy = EnergyController.inst.EnergyCount;
			run.Do(Play(4, new[] { 3, 4, 5 }));
			Assert.Same(LevelRewardPopup.inst, ViewManager.inst.CurrentPopup);
			Assert.Equal("7", LevelRewardPopup.inst.energyText.text);
			// Starting the level spends one unit and the reward adds seven.
			Assert.Equal(energy - 1 + 7, EnergyController.inst.EnergyCount);
			Assert.Equal(1, PlayerPrefs.GetInt("level_reward_got_1-5"));
		}
	}
}
