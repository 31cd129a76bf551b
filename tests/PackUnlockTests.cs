/*
 * Checks buying the paid pack at PackView[2] and the unlocks that follow finishing pack 1.
 * AtPaidPack opens the paid pack's popup with the given coins. Play1_12 opens 1-12 and solves it,
 * so the tests can follow the finish flow, the rewards popup and the Next button.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PackUnlockTests
{
	// The paid pack's popup on the packs screen, with the given coins.
	static HostRunner AtPaidPack(int coins)
	{
		return new HostRunner { SeedPrefs = () => { PlayerPrefs.SetInt("policy_popup_shown_", 1); PlayerPrefs.SetInt("coins", coins); } }
			.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[2].ShowPack", "wait 1");
	}

	[Fact]
	public void BuyingPack10WithEnoughCoinsUnlocksIt()
	{
		using (var run = AtPaidPack(1000))
		{
			run.Do("tap PaidPackPopup.Buy", "wait 4");
			// A thousand coins minus the 30-coin price shown on the popup leaves 970.
			Assert.Equal(970, PlayerProgressManager.inst.Coins);
			Assert.Equal(1, PlayerPrefs.GetInt("paid_pack_unlocked_pack10"));
			Assert.Contains("[social] achievement ACHIEVEMENT_AQUAMARINE_ID 100", run.Output);
			run.Do("tap PackView[2].ShowPack", "wait 1");
			Assert.Same(LevelsMenuView.inst, ViewManager.inst.CurrentView);
			Assert.Equal("pack10", LevelsMenuView.inst.currentPack.packId);
		}
	}

	[Fact]
	public void TooFewCoinsGoToTheShopAndBackToThePopup()
	{
		using (var run = AtPaidPack(20))
		{
			// The price of 30 is above the 20 seeded coins, so Buy leads to the shop.
			Assert.Equal("30", PaidPackPopup.inst.okText.text);
			run.Do("tap PaidPackPopup.Buy", "wait 2");
			Assert.Same(ShopView.inst, ViewManager.inst.CurrentView);
			// Later dismisses the offer shown over the shop. Closing the shop then returns to the
			// packs screen with the paid pack's popup restored.
			run.Do("tap OfferPopup.Later", "wait 1", "tap ShopView.Close", "wait 2");
			Assert.Same(PacksMenuView.inst, ViewManager.inst.CurrentView);
			Assert.Same(PaidPackPopup.inst, ViewManager.inst.CurrentPopup);
			Assert.Equal(20, PlayerProgressManager.inst.Coins);
			Assert.Equal(0, PlayerPrefs.GetInt("paid_pack_unlocked_pack10"));
		}
	}

	// Opens 1-12 from the levels of pack1 and solves it.
	static string[] Play1_12()
	{
		var cmds = new List<string> { "wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[0].ShowPack", "wait 1", "tap LevelView[11].OpenLevel", "wait 1", "tap StartLevelPopup.StartLevel", "wait 2" };
		// These moves are 1-12's solution: 6>3, 13>4, 2*3, 5*4, 6*5, 9*5.
		cmds.AddRange(HostRunner.Drag(6, 3));
		cmds.AddRange(HostRunner.Drag(13, 4));
		cmds.AddRange(HostRunner.Tap(2, 3));
		cmds.AddRange(HostRunner.Tap(5, 4));
		cmds.AddRange(HostRunner.Tap(6, 5));
		cmds.AddRange(HostRunner.Tap(9, 5));
		return cmds.ToArray();
	}

	[Fact]
	public void FinishingPack1PlaysPack2UnlockThenTheRateRequestOnce()
	{
		var seed = new HostRunner { SeedPrefs = () =>
		{
			PlayerPrefs.SetInt("policy_popup_shown_", 1);
			// Eleven completed levels leave 1-12 as pack 1's open level.
			HostRunner.SeedCompleted(1, 11);
		} };
		using (var run = seed.Begin(Play1_12()))
		{
			// The rewards popup shown after the finish is closed first. Next then leads to the
			// packs screen, where pack 2's unlock plays.
			run.Do("wait 2", "tap RewardsPopup.Close", "wait 2", "tap FinishPanel.OnNextClick", "wait 5");
			Assert.Same(PacksMenuView.inst, ViewManager.inst.CurrentView);
			Assert.Equal(1, PlayerPrefs.GetInt("pack_unlock_animated_pack2"));
			Assert.Contains("[social] achievement ACHIEVEMENT_AMBER_ID 100", run.Output);
			Assert.Same(PopUp.inst, ViewManager.inst.CurrentPopup);
			// The rate request appears as the generic popup and sets game_rated.
			Assert.Equal(1, PlayerPrefs.GetInt("game_rated"));
		}
	}

	[Fact]
	public void FirstFinishOf1_12WithPack2OpenUnlocks2_1OnceAndOffersItOnce()
	{
		var seed = new HostRunner { SeedPrefs = () =>
		{
			PlayerPrefs.SetInt("policy_popup_shown_", 1);
			// With pack 2's unlock already marked animated, Next goes into pack 2's levels
			// instead.
			PlayerPrefs.SetInt("pack_unlock_animated_pack2", 1);
			HostRunner.SeedCompleted(1, 11);
		} };
		using (var run = seed.Begin(Play1_12()))
		{
			run.Do("wait 2", "tap RewardsPopup.Close", "wait 2");
			string next = run.Do("tap FinishPanel.OnNextClick", "wait 5");
			Assert.Equal("pack2", LevelsMenuView.inst.currentPack.packId);
			// Only the output of Next is searched, so a single ChainUnlock shows 2-1 was unlocked
			// once.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(next, "play ChainUnlock"));
			Assert.DoesNotContain("[exception]", next);
			Assert.Same(StartLevelPopup.inst, ViewManager.inst.CurrentPopup);
			// Pack 2's first level is offered on the start popup.
			Assert.Equal("Level 1", StartLevelPopup.inst.levelText.text);
		}
	}
}
