/*
 * Checks that settings switches persist in prefs and change what later code does.
 * SettingThenPack2Unlock seeds pack1 as completed and pack2 as queued for its unlock animation. It
 * then taps one settings control, leaves with Escape and returns to the packs. This lets the
 * unlock's analytics, achievement and popup effects show up in Output.
 */
using UnityEngine;
using Xunit;

public class SettingsTests
{
	// Pack1 done and pack2's unlock pending: one tap in the settings, then back to the packs, where
	// the unlock plays.
	static HostRunner SettingThenPack2Unlock(string tap)
	{
		return new HostRunner { SeedPrefs = () =>
		{
			PlayerPrefs.SetInt("policy_popup_shown_", 1);
			HostRunner.SeedCompleted(1, 12);
			PlayerPrefs.SetString("pack_to_animate_", "pack2");
		} }.Begin("wait 1", "tap MainMenu.ShowSettings", "wait 1", tap, "wait 1", "key Escape", "wait 1", "tap MainMenu.ShowPacks", "wait 5");
	}

	[Fact]
	public void SoundSwitchedOffStaysOffAfterRestart()
	{
		string dir;
		// PolicyPopup.Close is tapped here because this run seeds no policy flag.
		using (var run = HostRunner.Run("wait 1", "tap PolicyPopup.Close", "wait 1", "tap MainMenu.ShowSettings", "wait 1", "tap SoundButton.OnMouseClick", "wait 1"))
		{
			dir = run.PrefsDir;
			Assert.Equal(0, PlayerPrefs.GetInt("sound"));
		}
		using (var again = HostRunner.RunIn(dir, "wait 1", "tap MainMenu.ShowSettings", "wait 1"))
		{
			Assert.False(again.Find<SoundButton>().GetState());
			// An x of -80 is the switch foreground's off position. With sound off, tapping into
			// the settings plays no ButtonClick.
			Assert.Equal(-80f, again.Find<SoundButton>().foreground.rectTransform.anchoredPosition.x);
			Assert.DoesNotContain("[audio] play ButtonClick", again.Output);
		}
	}

	[Fact]
	public void PlayGamesOffReportsNoAchievementOnPackUnlock()
	{
		using (var run = SettingThenPack2Unlock("tap PlayGamesButton.OnMouseClick"))
		{
			Assert.Equal(0, PlayerPrefs.GetInt("playgames"));
			// The unlock still reaches analytics; only the social achievement report is missing
			// with Play Games off.
			Assert.Contains("[analytics] event PackUnlocked pack2", run.Output);
			Assert.DoesNotContain("[social] achievement ", run.Output);
		}
	}

	[Fact]
	public void RateGameOpensTheStoreAndStopsTheRateRequest()
	{
		using (var run = SettingThenPack2Unlock("tap SettingsMenuView.RateGame"))
		{
			// Rating opens the store URL and sets game_rated. After the pack2 unlock the
			// achievement is reported and no popup is left open.
			Assert.Contains("[url] market://details?id=com.privito.gm", run.Output);
			Assert.Equal(1, PlayerPrefs.GetInt("game_rated"));
			Assert.Contains("[social] achievement ACHIEVEMENT_AMBER_ID 100", run.Output);
			Assert.Null(ViewManager.inst.CurrentPopup);
		}
	}
}
