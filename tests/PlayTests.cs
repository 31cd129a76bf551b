/*
 * Plays levels through taps and drags. It checks finishing, swapping and refusals on fixed tiles,
 * ads between levels, the last level's finish panel, pause, and a crystal highlight. StartLevel
 * opens a pack 1 level by index with that many earlier levels marked done. Taps adds one tap per
 * listed cell, so a cell listed twice is turned twice.
 */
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
				// Every call passes completed equal to index, so the chosen level is the newest
				// open one.
				HostRunner.SeedCompleted(1, completed);
			}
		}.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[0].ShowPack", "wait 1",
			"tap LevelView[" + index + "].OpenLevel", "wait 1", "tap StartLevelPopup.StartLevel", "wait 2",
			"tap TutorialPopup.Close", "wait 1");
	}

	// Taps those tiles in turn, then waits for the finish.
	static string[] Taps(params int[] cells)
	{
		var list = new System.Collections.Generic.List<string>();
		foreach (int c in cells)
		{
			list.AddRange(HostRunner.Tap(c, 1));
		}
		list.Add("wait 2");
		return list.ToArray();
	}

	[Fact]
	public void Level1_1PlayedByTapsEndsOnTheFinishPanel()
	{
		using (var run = StartLevel(0, 0))
		{
			run.Do("tap GameBoard.cellsList[1].boardHex.OnClick", "wait 0.5", "tap GameBoard.cellsList[6].boardHex.OnClick", "wait 0.5");
			// Two of 1-1's three taps leave it unsolved and unsaved.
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
			// Dropping tile 2 onto cell 3 is refused, so both tiles stay put.
			run.Do(HostRunner.Drag(2, 3));
			Assert.Same(two, cells[2].boardHex);
			Assert.Same(three, cells[3].boardHex);
			run.Do(HostRunner.Drag(2, 6));
			Assert.Same(two, cells[6].boardHex);
			Assert.Same(six, cells[2].boardHex);
			// After the swap, none of the moved tile's crystals is lit. The later drag of 0 onto 5
			// lights at least one.
			Assert.DoesNotContain(true, two.crystalStates.Values);
			run.Do(HostRunner.Drag(0, 5));
			Assert.Contains(true, two.crystalStates.Values);
		}
	}

	[Fact]
	public void TapOnAMoveOnlyTileChangesNothing()
	{
		using (var run = StartLevel(4, 4))
		{
			var hex = GameBoard.inst.cellsList[0].boardHex;
			// Cell 0 of 1-5 holds a move-only tile, so a tap must leave its rotation as it was.
			var rotation = hex.cellInfo.hexInfo.currentRotation;
			run.Do("tap GameBoard.cellsList[0].boardHex.OnClick", "wait 0.5");
			Assert.Equal(rotation, hex.cellInfo.hexInfo.currentRotation);
		}
	}

	[Fact]
	public void NextAfterTheFullScreenAdLevelGoesOnWithoutAnAd()
	{
		using (var run = StartLevel(9, 9))
		{
			// 1-10's solution 0*1 1*2 5*1 is given as single taps.
			run.Do(Taps(0, 1, 1, 5));
			Assert.Equal(1, PlayerPrefs.GetInt("level_completed_1-10", 0));
			run.Do("tap LevelRewardPopup.Close", "wait 1");
			// No interstitial is loaded in the host, so Next goes straight to 1-11's start popup.
			Assert.Contains("[ads] no INTERSTITIAL loaded", run.Do("tap FinishPanel.OnNextClick", "wait 2"));
			Assert.Same(LevelsMenuView.inst, ViewManager.inst.CurrentView);
			Assert.Same(StartLevelPopup.inst, ViewManager.inst.CurrentPopup);
			Assert.Contains("StartLevelPopup/levelText: Level 11", run.Do("show"));
		}
	}

	[Fact]
	public void LastLevelOfTheLastPackHidesNextAndMenuReturnsToItsPack()
	{
		// Pack 10 is unlocked with 10-1 done, so LevelView[1] opens 10-2, the last level of the
		// last pack.
		using (var run = new HostRunner { SeedPrefs = () => { PlayerPrefs.SetInt("policy_popup_shown_", 1); PlayerPrefs.SetInt("paid_pack_unlocked_pack10", 1);
			PlayerPrefs.SetInt("level_completed_10-1", 1); } }.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[2].ShowPack", "wait 1",
			"tap LevelView[1].OpenLevel", "wait 1", "tap StartLevelPopup.StartLevel", "wait 2"))
		{
			// This plays 10-2's solution 0*2 2*2 4*2 as single taps.
			run.Do(Taps(0, 0, 2, 2, 4, 4));
			Assert.Equal("10-2", GameView.inst.currentLevel.title);
			Assert.Equal(1, PlayerPrefs.GetInt("level_completed_10-2", 0));
			Assert.False(GameView.inst.finishPanelNormal.NextGameBtn.gameObject.activeSelf);
			Assert.Contains("screen Levels.pack10", run.Do("tap FinishPanel.OnMenuClick", "wait 1"));
			Assert.Same(LevelsMenuView.inst, ViewManager.inst.CurrentView);
		}
	}

	[Fact]
	public void BackOnThePausePopupLetsTheHighlightTimerRunAgain()
	{
		// timeLeft is private, so reflection reads it before and after a two-second wait.
		var timeLeft = typeof(GameView).GetField("timeLeft", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		using (var run = StartLevel(0, 0))
		{
			run.Do("tap GameView.GamePause true", "wait 1", "key Escape", "wait 1");
			Assert.Null(ViewManager.inst.CurrentPopup);
			float before = (float)timeLeft.GetValue(GameView.inst);
			run.Do("wait 2");
			// More than a second must come off the timer in two seconds of frames, proving it runs
			// again once Escape has closed the pause popup.
			Assert.True((float)timeLeft.GetValue(GameView.inst) < before - 1);
		}
	}

	[Fact]
	public void ATransparentCrystalFacingABlackEdgeStaysDarkAsTheSolvedCheckCountsIt()
	{
		// Pack 1 complete and three levels of pack 2 done make 2-4, at LevelView[3], the open
		// level.
		using (var run = new HostRunner { SeedPrefs = () =>
		{
			PlayerPrefs.SetInt("policy_popup_shown_", 1);
			HostRunner.SeedCompleted(1, 12);
			HostRunner.SeedCompleted(2, 3);
		} }.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[1].ShowPack", "wait 1", "tap LevelView[3].OpenLevel", "wait 1",
			"tap StartLevelPopup.StartLevel", "wait 2"))
		{
			// Level 2-4: the middle tile's Top crystal is transparent; the edge it faces turns black.
			BoardCell middle = GameBoard.inst.cellsList[3];
			HexInfo hex = middle.boardHex.cellInfo.hexInfo;
			Assert.Equal(LineColorType.Transparent, hex.lineColors[LineDirectionType.Top]);
			// The neighbour in the rotated Top direction is the one the transparent crystal faces.
			HexInfo facing = middle.neighbours[hex.GetRotatedDirection(LineDirectionType.Top)].boardHex.cellInfo.hexInfo;
			// The sides listed by the middle tile's RealValues are painted black on the facing
			// tile, covering the edge the crystal faces.
			foreach (var side in hex.RealValues)
			{
				facing.lineColors[side] = LineColorType.Black;
			}
			// UpdateHighLight is invoked directly so the crystals are recomputed after the colours
			// were changed.
			run.Do("tap GameBoard.cellsList[3].boardHex.UpdateHighLight", "wait 1");
			Assert.False(middle.boardHex.crystalStates[LineDirectionType.Top]);
		}
	}
}
