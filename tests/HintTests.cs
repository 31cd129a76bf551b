/*
 * Exercises the coin hint and the video hint on level 1-7. StartLevel1_7 reaches that level by
 * marking 1-1 to 1-6 completed and walking the menus with the given coins. A cell's boardHex is
 * the tile currently on it, so tests hold tile references to see where a hint moved them. Fixed
 * counts fixed tiles so a hint's effect can be compared before and after. The last test calls
 * HexInfo.IsMatch directly without a host.
 */
using UnityEngine;
using Xunit;

public class HintTests
{
	// Level 1-7 (the first with hints) started from the levels of pack1 with that many coins.
	static HostRunner StartLevel1_7(int coins)
	{
		return new HostRunner
		{
			SeedPrefs = () =>
			{
				PlayerPrefs.SetInt("policy_popup_shown_", 1);
				PlayerPrefs.SetInt("coins", coins);
				// Six completed levels make 1-7 open, so LevelView[6] can be tapped.
				HostRunner.SeedCompleted(1, 6);
			}
		}.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[0].ShowPack", "wait 1",
			"tap LevelView[6].OpenLevel", "wait 1", "tap StartLevelPopup.StartLevel", "wait 2",
			"tap TutorialPopup.Close", "wait 1");
	}

	[Fact]
	public void CoinHintTurnsATileToItsPlaceForTenCoins()
	{
		using (var run = StartLevel1_7(20))
		{
			// The tile is captured before the hint, since a hint can move tiles between cells.
			var hex = GameBoard.inst.cellsList[2].boardHex;
			run.Do("tap GameView.OnHintPress", "tap GameBoard.cellsList[2].boardHex.OnClick", "wait 1");
			// The 20 seeded coins minus a 10-coin hint leave 10.
			Assert.Equal(10, PlayerProgressManager.inst.Coins);
			Assert.True(hex.cellInfo.hexInfo.@fixed);
			Assert.Equal(LineDirectionType.Top, hex.cellInfo.hexInfo.currentRotation);
			// The per-level hint counter is keyed by the level title.
			Assert.Equal(1, PlayerPrefs.GetInt("hints_use_1-7", 0));
			Assert.False(GameView.inst.hintMode);
		}
	}

	[Fact]
	public void HintWithoutEnoughCoinsOpensTheShop()
	{
		using (var run = StartLevel1_7(5))
		{
			run.Do("tap GameView.OnHintPress", "wait 1");
			Assert.Same(ShopView.inst, ViewManager.inst.CurrentView);
			Assert.False(GameView.inst.hintMode);
			// Five coins is below the hint's 10-coin price, so nothing is spent and hint mode
			// stays off.
			Assert.Equal(5, PlayerProgressManager.inst.Coins);
		}
	}
	[Fact]
	public void CoinHintMovesAMisplacedTileToItsPlace()
	{
		using (var run = StartLevel1_7(20))
		{
			var cells = GameBoard.inst.cellsList;
			BoardHex zero = cells[0].boardHex, six = cells[6].boardHex;
			run.Do("tap GameView.OnHintPress", "tap GameBoard.cellsList[0].boardHex.OnClick", "wait 1");
			// The hinted tile from cell 0 ends on cell 6, and the tile that was there takes cell
			// 0.
			Assert.Same(zero, cells[6].boardHex);
			Assert.Same(six, cells[0].boardHex);
			Assert.True(zero.cellInfo.hexInfo.@fixed);
			Assert.Equal(10, PlayerProgressManager.inst.Coins);
		}
	}

	static int Fixed()
	{
		// Cells without a tile are skipped before the tile's info is read.
		return GameBoard.inst.cellsList.FindAll(c => c.boardHex != null && c.boardHex.cellInfo.hexInfo.@fixed).Count;
	}

	[Fact]
	public void VideoHintOnlineHintsOneTileAndHidesItsButton()
	{
		using (var run = StartLevel1_7(20))
		{
			int before = Fixed();
			Assert.True(GameView.inst.topPanel.VideoHintBtn.gameObject.activeSelf);
			run.Do("tap GameView.OnVideoHintClick", "wait 1");
			Assert.Equal(before + 1, Fixed());
			Assert.Equal(1, PlayerPrefs.GetInt("video_hint_1-7", 0));
			Assert.False(GameView.inst.topPanel.VideoHintBtn.gameObject.activeSelf);
			// The video hint leaves all 20 coins in place.
			Assert.Equal(20, PlayerProgressManager.inst.Coins);
		}
	}

	[Fact]
	public void VideoHintOfflineShowsNoInternetAndChangesNothing()
	{
		using (var run = StartLevel1_7(20))
		{
			int before = Fixed();
			Application.internetReachability = NetworkReachability.NotReachable;
			run.Do("tap GameView.OnVideoHintClick", "wait 1");
			// Reachability is put back right after the tap so later commands see a network again.
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Assert.Same(PopUp.inst, ViewManager.inst.CurrentPopup);
			Assert.Contains("No internet connection.", run.Do("show"));
			Assert.Equal(before, Fixed());
			Assert.Equal(0, PlayerPrefs.GetInt("video_hint_1-7", 0));
			Assert.True(GameView.inst.topPanel.VideoHintBtn.gameObject.activeSelf);
		}
	}

	[Fact]
	public void ATileWithoutLinesMatchesOnlyASolutionWithoutLines()
	{
		var bare = new HexInfo();
		var red = new System.Collections.Generic.Dictionary<LineDirectionType, LineColorType> { { LineDirectionType.Top, LineColorType.Red } };
		// One red Top line makes a solution differ from a tile without lines, while an empty
		// dictionary matches it.
		Assert.False(bare.IsMatch(new HexInfo { lineColors = red }));
		Assert.True(bare.IsMatch(new HexInfo { lineColors = new System.Collections.Generic.Dictionary<LineDirectionType, LineColorType>() }));
	}
}
