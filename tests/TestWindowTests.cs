/*
 * Uses the levels menu's CompletePack control on pack1 and checks that all twelve levels, 1-1 to
 * 1-12, count as completed and that the last level view shows its available sprite. It also checks
 * that pack2 is queued for its unlock animation, which plays on returning to the packs and is
 * recorded in prefs and analytics.
 */
using UnityEngine;
using Xunit;

public class TestWindowTests
{
	[Fact]
	public void CompletePackCompletesThePackAndMarksTheNextForItsUnlock()
	{
		using (var run = new HostRunner { SeedPrefs = () => PlayerPrefs.SetInt("policy_popup_shown_", 1) }
			.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[0].ShowPack", "wait 1", "tap LevelsMenuView.CompletePack", "wait 1"))
		{
			for (int i = 1; i <= 12; i++)
			{
				Assert.True(PlayerProgressManager.inst.IsLevelCompleted("1-" + i));
			}
			// Index 11 is the twelfth view, 1-12.
			LevelView last = run.Find<LevelView>(11);
			Assert.Same(last.levelAvalibleSprite, last.background.sprite);
			Assert.Equal("pack2", PacksMenuView.inst.PackIdToOpenAnimate);
			run.Do("tap LevelsMenuView.ToPacks", "wait 4");
			Assert.Equal(1, PlayerPrefs.GetInt("pack_unlock_animated_pack2"));
			Assert.Contains("[analytics] event PackUnlocked pack2", run.Output);
		}
	}
}
