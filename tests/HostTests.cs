/*
 * Starts the host on default and tablet-sized screens and checks which view and which panels are
 * active.
 */
using UnityEngine;
using Xunit;

public class HostTests
{
	[Fact]
	public void SceneStartsOnTheMainMenu()
	{
		using (var run = HostRunner.Run("wait 1", "show"))
		{
			Assert.Same(MainMenu.inst, ViewManager.inst.CurrentView);
			Assert.True(MainMenu.inst.gameObject.activeSelf);
			Assert.Contains("view: MainMenu", run.Output);
		}
	}

	[Fact]
	public void PadScreenTakesThePadPanels()
	{
		// A 768 by 1024 screen replaces the default 1080 by 1920. The taps solve 1-1, which brings
		// up the finish panel whose pad variant is checked.
		using (var run = new HostRunner { Width = 768, Height = 1024, SeedPrefs = () => PlayerPrefs.SetInt("policy_popup_shown_", 1) }
			.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[0].ShowPack", "wait 1", "tap LevelView[0].OpenLevel", "wait 1",
				"tap StartLevelPopup.StartLevel", "wait 2", "tap TutorialPopup.Close", "wait 1", "tap GameBoard.cellsList[1].boardHex.OnClick", "wait 0.5",
				"tap GameBoard.cellsList[6].boardHex.OnClick", "wait 0.5", "tap GameBoard.cellsList[6].boardHex.OnClick", "wait 1"))
		{
			Assert.True(GameView.inst.topPanel.topPanelPad.activeSelf);
			Assert.False(GameView.inst.topPanel.topPanelNormal.activeSelf);
			Assert.True(GameView.inst.finishPanelPad.isActive());
			Assert.False(GameView.inst.finishPanelNormal.isActive());
		}
	}
}
