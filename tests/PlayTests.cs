using UnityEngine;
using Xunit;

public class PlayTests
{
	// Opens the levels of pack1 and starts the level at that index; its tutorial is closed.
	static HostRunner StartLevel(int index, int completed)
	{
		return new HostRunner
		{
			SeedPrefs = () =>
			{
				PlayerPrefs.SetInt("policy_popup_shown_", 1);
				for (int i = 1; i <= completed; i++)
				{
					PlayerPrefs.SetInt("level_completed_1-" + i, 1);
				}
			}
		}.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[0].ShowPack", "wait 1",
			"tap LevelView[" + index + "].OpenLevel", "wait 1", "tap StartLevelPopup.StartLevel", "wait 2",
			"tap TutorialPopup.Close", "wait 1");
	}

	static string[] Drag(int from, int to)
	{
		return new[] { "tap GameBoard.cellsList[" + from + "].boardHex.OnBeginDrag", "tap GameBoard.cellsList[" + to + "].OnDrop",
			"tap GameBoard.cellsList[" + from + "].boardHex.OnEndDrag", "wait 0.5" };
	}

	[Fact]
	public void Level1_1PlayedByTapsEndsOnTheFinishPanel()
	{
		using (var run = StartLevel(0, 0))
		{
			run.Do("tap GameBoard.cellsList[1].boardHex.OnClick", "wait 0.5", "tap GameBoard.cellsList[6].boardHex.OnClick", "wait 0.5");
			Assert.Equal(0, PlayerPrefs.GetInt("level_completed_1-1", 0));
			run.Do("tap GameBoard.cellsList[6].boardHex.OnClick", "wait 1", "show");
			Assert.Equal(1, PlayerPrefs.GetInt("level_completed_1-1", 0));
			Assert.Equal(6, EnergyController.inst.EnergyCount);
			Assert.True(GameView.inst.finishPanelNormal.isActive());
			Assert.Contains("headerText: Congratulations!", run.Output);
		}
	}

	[Fact]
	public void DragSwapsTwoTilesAndADropOnAFixedTileIsRefused()
	{
		using (var run = StartLevel(3, 3))
		{
			var cells = GameBoard.inst.cellsList;
			BoardHex two = cells[2].boardHex, three = cells[3].boardHex, six = cells[6].boardHex;
			run.Do(Drag(2, 3));
			Assert.Same(two, cells[2].boardHex);
			Assert.Same(three, cells[3].boardHex);
			run.Do(Drag(2, 6));
			Assert.Same(two, cells[6].boardHex);
			Assert.Same(six, cells[2].boardHex);
			Assert.DoesNotContain(true, two.crystalStates.Values);
			run.Do(Drag(0, 5));
			Assert.Contains(true, two.crystalStates.Values);
		}
	}
}
