using UnityEngine;
using Xunit;

public class SavedGameTests
{
	[Fact]
	public void GameSavedAtPauseComesBackTileForTileAfterARestart()
	{
		string saved, prefs;
		using (var run = new HostRunner { SeedPrefs = () => { PlayerPrefs.SetInt("policy_popup_shown_", 1); PlayerPrefs.SetInt("level_completed_1-1", 1); } }
			.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[0].ShowPack", "wait 1", "tap LevelView[1].OpenLevel", "wait 1",
				"tap StartLevelPopup.StartLevel", "wait 2"))
		{
			string start = GameBoard.inst.GetSerializedGameState();
			run.Do("tap GameBoard.cellsList[0].boardHex.OnClick", "wait 1", "tap GameView.GamePause true", "wait 1");
			saved = GameBoard.inst.GetSerializedGameState();
			Assert.NotEqual(start, saved);
			prefs = run.PrefsDir;
			Assert.Equal(saved, PlayerPrefs.GetString("level_progress_l2"));
		}
		using (var run = HostRunner.RunIn(prefs, "wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PopUp.OkPress", "wait 2"))
		{
			Assert.Same(GameView.inst, ViewManager.inst.CurrentView);
			Assert.Equal("1-2", GameView.inst.currentLevel.title);
			Assert.Equal(saved, GameBoard.inst.GetSerializedGameState());
		}
	}
}
