/*
 * Checks that an unfinished level survives a restart. Start1_2 seeds prefs that mark 1-1 as
 * completed and drives the UI into level 1-2. Each test then makes a move and saves by pausing
 * either the game or the app. A second HostRunner is started with RunIn on the first run's
 * PrefsDir. In that second run the packs menu shows the saved-game popup only when something was
 * saved: OK resumes the level saved last with its board intact, and Cancel stays in the packs
 * menu. GetSerializedGameState is the measure of equal boards.
 */
using UnityEngine;
using Xunit;

public class SavedGameTests
{
	// Starts 1-2 from the levels of pack1 (1-1 completed).
	static HostRunner Start1_2()
	{
		// The policy flag is seeded so its popup does not cover the menu. LevelView[1] opens 1-2,
		// as the title asserted in the tests confirms.
		return new HostRunner { SeedPrefs = () => { PlayerPrefs.SetInt("policy_popup_shown_", 1); PlayerPrefs.SetInt("level_completed_1-1", 1); } }
			.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[0].ShowPack", "wait 1", "tap LevelView[1].OpenLevel", "wait 1",
				"tap StartLevelPopup.StartLevel", "wait 2");
	}

	[Fact]
	public void GameSavedAtPauseComesBackTileForTileAfterARestart()
	{
		string saved, prefs;
		using (var run = Start1_2())
		{
			// This is taken before any move, so the NotEqual below shows that the tap changed the
			// board.
			string start = GameBoard.inst.GetSerializedGameState();
			run.Do("tap GameBoard.cellsList[0].boardHex.OnClick", "wait 1", "tap GameView.GamePause true", "wait 1");
			saved = GameBoard.inst.GetSerializedGameState();
			Assert.NotEqual(start, saved);
			prefs = run.PrefsDir;
			// Pausing the game stored that same serialized state under level_progress_l2, the key
			// these tests use for 1-2.
			Assert.Equal(saved, PlayerPrefs.GetString("level_progress_l2"));
		}
		// A fresh run over the saved prefs directory; OkPress answers the saved-game popup that
		// ShowPacks brings up.
		using (var run = HostRunner.RunIn(prefs, "wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PopUp.OkPress", "wait 2"))
		{
			Assert.Same(GameView.inst, ViewManager.inst.CurrentView);
			Assert.Equal("1-2", GameView.inst.currentLevel.title);
			Assert.Equal(saved, GameBoard.inst.GetSerializedGameState());
		}
	}
	[Fact]
	public void CancelOnTheSavedGamePopupGoesToThePacks()
	{
		string prefs;
		using (var run = Start1_2())
		{
			// The bare pause command pauses the app rather than the game, and it still leaves a
			// save for the next run's popup to find.
			run.Do("tap GameBoard.cellsList[0].boardHex.OnClick", "wait 1", "pause");
			prefs = run.PrefsDir;
		}
		using (var run = HostRunner.RunIn(prefs, "wait 1", "tap MainMenu.ShowPacks", "wait 1"))
		{
			Assert.Same(PopUp.inst, ViewManager.inst.CurrentPopup);
			run.Do("tap PopUp.CancelPress", "wait 1");
			Assert.Same(PacksMenuView.inst, ViewManager.inst.CurrentView);
			Assert.Null(ViewManager.inst.CurrentPopup);
		}
	}

	[Fact]
	public void PauseBeforeAnyMoveSavesNothing()
	{
		string prefs;
		using (var run = Start1_2())
		{
			// No move has been made, so pausing writes no level_progress key, and the next run's
			// packs menu opens with no popup.
			run.Do("tap GameView.GamePause true", "wait 1");
			Assert.False(PlayerPrefs.HasKey("level_progress_l2"));
			prefs = run.PrefsDir;
		}
		using (var run = HostRunner.RunIn(prefs, "wait 1", "tap MainMenu.ShowPacks", "wait 1"))
		{
			Assert.Same(PacksMenuView.inst, ViewManager.inst.CurrentView);
			Assert.Null(ViewManager.inst.CurrentPopup);
		}
	}

	[Fact]
	public void TheSavedGamePopupResumesTheGameSavedLast()
	{
		string prefs;
		using (var run = Start1_2())
		{
			// 1-2 is saved, then 1-1 replayed and saved, then 1-2 resumed and saved again.
			run.Do("tap GameBoard.cellsList[0].boardHex.OnClick", "wait 1", "tap GameView.GamePause true", "wait 1", "tap GamePausePanel.GoToLevelListView", "wait 2",
				"tap LevelView[0].OpenLevel", "wait 1", "tap StartLevelPopup.StartLevel", "wait 2", "tap TutorialPopup.Close", "wait 1",
				"tap GameBoard.cellsList[0].boardHex.OnClick", "wait 1", "tap GameView.GamePause true", "wait 1", "tap GamePausePanel.GoToLevelListView", "wait 2",
				"tap LevelView[1].OpenLevel", "wait 2", "tap GameBoard.cellsList[2].boardHex.OnClick", "wait 1", "pause");
			// The second opening of 1-2 taps no StartLevel button, yet 1-2 is the level running.
			// The level_progress_l1 save from the 1-1 round is still stored next to it.
			Assert.Equal("1-2", GameView.inst.currentLevel.title);
			Assert.True(PlayerPrefs.HasKey("level_progress_l1"));
			prefs = run.PrefsDir;
		}
		using (var run = HostRunner.RunIn(prefs, "wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PopUp.OkPress", "wait 2"))
		{
			// Both saves exist, and OK resumed 1-2, the one written last.
			Assert.Equal("1-2", GameView.inst.currentLevel.title);
		}
	}
}
