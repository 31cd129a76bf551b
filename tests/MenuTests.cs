/*
 * Walks the packs and levels menus. Lock styling is checked by comparing sprites by reference,
 * along with the popup for a locked pack and pack 2 opening on completed levels. Escape is checked
 * stepping back one screen at a time until the app quits. run.Find returns the live PackView and
 * LevelView objects in creation order.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void PackAndLevelLocksOnFreshPrefsAndEscapeWalksBack()
	{
		using (var run = new HostRunner { SeedPrefs = () => PlayerPrefs.SetInt("policy_popup_shown_", 1) }
			.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1"))
		{
			// On fresh prefs the first pack is open, the second is free but locked, and the third
			// uses the premium locked look.
			PackStyler s0 = run.Find<PackView>(0).styler, s1 = run.Find<PackView>(1).styler, s2 = run.Find<PackView>(2).styler;
			Assert.Same(s0.freeOpenedSprite, s0.background.sprite);
			Assert.Same(s1.freeLockedSprite, s1.background.sprite);
			Assert.Same(s2.premiumLockedSprite, s2.background.sprite);
			run.Do("tap PackView[1].ShowPack", "wait 1");
			// A locked pack shows the generic popup instead of its levels.
			Assert.Same(PopUp.inst, ViewManager.inst.CurrentPopup);
			run.Do("tap PopUp.OkPress", "wait 1", "tap PackView[0].ShowPack", "wait 1");
			LevelView first = run.Find<LevelView>(0), second = run.Find<LevelView>(1);
			Assert.Same(first.levelCurrentSprite, first.background.sprite);
			Assert.Equal("1", first.levelTitle.text);
			Assert.Same(second.levelLockedSprite, second.background.sprite);
			Assert.False(second.levelTitle.gameObject.activeSelf);
			// A locked level hides its number, and its button component is switched off.
			Assert.False(second.GetComponent<Button>().enabled);
			run.Do("tap LevelView[1].OpenLevel", "wait 1");
			// Tapping the locked level opens no popup.
			Assert.Null(ViewManager.inst.CurrentPopup);
			run.Do("tap LevelView[0].OpenLevel", "wait 1");
			Assert.Same(StartLevelPopup.inst, ViewManager.inst.CurrentPopup);
			run.Do("key Escape", "wait 1");
			Assert.Null(ViewManager.inst.CurrentPopup);
			Assert.Same(LevelsMenuView.inst, ViewManager.inst.CurrentView);
			run.Do("key Escape", "wait 1");
			Assert.Same(PacksMenuView.inst, ViewManager.inst.CurrentView);
			run.Do("key Escape", "wait 1");
			Assert.Same(MainMenu.inst, ViewManager.inst.CurrentView);
			// Escape on the main menu quits the app, which the host records in Quitted.
			run.Do("key Escape");
			Assert.True(run.Host.Quitted);
		}
	}

	[Fact]
	public void Pack2OpensOnceTenLevelsOfPack1AreDone()
	{
		var seed = new HostRunner { SeedPrefs = () =>
		{
			PlayerPrefs.SetInt("policy_popup_shown_", 1);
			// Ten completed levels of pack 1 open pack 2, and its first level shows as the current
			// one.
			HostRunner.SeedCompleted(1, 10);
		} };
		using (var run = seed.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[1].ShowPack", "wait 1"))
		{
			Assert.Same(LevelsMenuView.inst, ViewManager.inst.CurrentView);
			Assert.Equal("pack2", LevelsMenuView.inst.currentPack.packId);
			LevelView first = run.Find<LevelView>(0);
			Assert.Same(first.levelCurrentSprite, first.background.sprite);
		}
	}

	[Fact]
	public void ThePleaseWaitPopupIgnoresItsBackButtonAndTheBackKey()
	{
		using (var run = new HostRunner { SeedPrefs = () => PlayerPrefs.SetInt("policy_popup_shown_", 1) }
			.Begin("wait 1", "tap PopUp.PopupWait", "wait 1", "tap PopUp.backButton.onClick.Invoke", "key Escape", "wait 1"))
		{
			Assert.Same(PopUp.inst, ViewManager.inst.CurrentPopup);
			Assert.True(PopUp.inst.gameObject.activeSelf);
		}
	}
}
