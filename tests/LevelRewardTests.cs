using UnityEngine;
using Xunit;

public class LevelRewardTests
{
	// Level 1-7 from its pack's menu: drag 0 onto 6, turn 2, 3 and 4 twice each.
	static string[] Play1_7()
	{
		var c = new System.Collections.Generic.List<string> { "tap LevelView[6].OpenLevel", "wait 1", "tap StartLevelPopup.StartLevel", "wait 2", "tap TutorialPopup.Close", "wait 1",
			"tap GameBoard.cellsList[0].boardHex.OnBeginDrag", "tap GameBoard.cellsList[6].OnDrop", "tap BoardHex.draggingHex.OnEndDrag", "wait 1" };
		foreach (int cell in new[] { 2, 2, 3, 3, 4, 4 })
		{
			c.Add("tap GameBoard.cellsList[" + cell + "].boardHex.OnClick");
			c.Add("wait 0.5");
		}
		c.Add("wait 2");
		return c.ToArray();
	}

	[Fact]
	public void Level1_7PaysThirtyCoinsOnceNotOnReplay()
	{
		var seed = new HostRunner { SeedPrefs = () =>
		{
			PlayerPrefs.SetInt("policy_popup_shown_", 1);
			for (int i = 1; i <= 6; i++)
				PlayerPrefs.SetInt("level_completed_1-" + i, 1);
		} };
		using (var run = seed.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[0].ShowPack", "wait 1"))
		{
			int coins = PlayerProgressManager.inst.Coins;
			run.Do(Play1_7());
			Assert.Same(LevelRewardPopup.inst, ViewManager.inst.CurrentPopup);
			Assert.Equal("30", LevelRewardPopup.inst.coinsText.text);
			Assert.Equal(coins + 30, PlayerProgressManager.inst.Coins);
			Assert.Equal(1, PlayerPrefs.GetInt("level_reward_got_1-7"));

			run.Do("tap LevelRewardPopup.Close", "wait 1", "tap FinishPanel.OnMenuClick", "wait 2");
			run.Do(Play1_7());
			Assert.True(GameView.inst.finishPanelNormal.isActive());
			Assert.NotSame(LevelRewardPopup.inst, ViewManager.inst.CurrentPopup);
			Assert.Equal(coins + 30, PlayerProgressManager.inst.Coins);
		}
	}
}
