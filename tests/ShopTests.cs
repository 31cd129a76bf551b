/*
 * Drives the shop through the UI and checks coins, the all_purchases_count pref, the loyalty scale
 * and the offer. InShop seeds a purchase count, opens the shop from the packs menu and dismisses
 * the offer popup that comes up with it. A purchase goes through when the test calls
 * StoreStandIn.AcceptNextPurchase directly beforehand. Without that call, the buy tap ends in the
 * request error popup.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
	// The shop from the packs menu, its session offer put aside, after that many purchases.
	static HostRunner InShop(int purchases = 0)
	{
		return new HostRunner { SeedPrefs = () =>
		{
			PlayerPrefs.SetInt("policy_popup_shown_", 1);
			// The loyalty scale is checked against this count when the shop opens.
			PlayerPrefs.SetInt("all_purchases_count", purchases);
		} }
			.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PacksMenuView.ToShop", "wait 1", "tap OfferPopup.Later", "wait 1");
	}

	[Fact]
	public void DeclinedPurchaseShowsErrorAndKeepsCoins()
	{
		using (var run = InShop())
		{
			int coins = PlayerProgressManager.inst.Coins;
			// The store's test hook and the controller's private callback are out of a command's reach.
			string hooks = run.Do("tap StoreStandIn.AcceptNextPurchase", "tap InAppController.CallPurchaseCallback true t1 CoinsPack1 null null Unknown false");
			// Nothing accepted this purchase, so no paid line appears and the popup shows
			// util_requestError. Neither coins nor the purchase count change.
			string buy = run.Do("tap ShopItemView[0].BuyPack", "wait 1");
			Assert.Contains("nothing named AcceptNextPurchase", hooks);
			Assert.Contains("nothing named CallPurchaseCallback", hooks);
			Assert.DoesNotContain(" paid ", buy);
			Assert.Same(PopUp.inst, ViewManager.inst.CurrentPopup);
			Assert.Equal(Localization.GetText("util_requestError"), PopUp.inst.messageText.text);
			Assert.Equal(coins, PlayerProgressManager.inst.Coins);
			Assert.Equal(0, PlayerPrefs.GetInt("all_purchases_count"));
		}
	}

	[Fact]
	public void AcceptedCoinsPack1CreditsCoinsAndMarksLoyalty()
	{
		using (var run = InShop())
		{
			int coins = PlayerProgressManager.inst.Coins;
			var scale = ShopView.inst.loyaltyScale;
			// With zero purchases the fill is empty and no done mark is active.
			Assert.Equal(0f, scale.fillLine.fillAmount);
			Assert.All(scale.doneImages, mark => Assert.False(mark.gameObject.activeSelf));
			StoreStandIn.AcceptNextPurchase();
			run.Do("tap ShopItemView[0].BuyPack", "wait 2");
			// CoinsPack1 credits 30 coins, raises the count to 1 and turns on the first done mark.
			Assert.Equal(coins + 30, PlayerProgressManager.inst.Coins);
			Assert.Equal(1, PlayerPrefs.GetInt("all_purchases_count"));
			Assert.True(scale.doneImages[0].gameObject.activeSelf);
			Assert.Null(ViewManager.inst.CurrentPopup);
		}
	}

	[Fact]
	public void LoyaltyBarOpensAtThePurchasesStage()
	{
		using (InShop(2))
		{
			var scale = ShopView.inst.loyaltyScale;
			// Two purchases give a third of the fill, compared to three decimal places, and turn
			// on the first two of four marks.
			Assert.Equal(1f / 3, scale.fillLine.fillAmount, 3);
			Assert.Equal(new[] { true, true, false, false }, scale.doneImages.ConvertAll(mark => mark.gameObject.activeSelf));
		}
	}

	[Fact]
	public void AcceptedOfferCreditsCoinsAndRemovesTheBanner()
	{
		// OfferPopup.Later is not tapped here, so the offer stays open to be bought.
		using (var run = new HostRunner { SeedPrefs = () => PlayerPrefs.SetInt("policy_popup_shown_", 1) }
			.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PacksMenuView.ToShop", "wait 1"))
		{
			int coins = PlayerProgressManager.inst.Coins;
			StoreStandIn.AcceptNextPurchase();
			run.Do("tap OfferPopup.Buy", "wait 2");
			// The offer credits 100 coins and sets removed_ads. A level started afterwards logs no
			// banner.
			Assert.Equal(coins + 100, PlayerProgressManager.inst.Coins);
			Assert.Equal(1, PlayerPrefs.GetInt("removed_ads"));
			string play = run.Do("tap ShopView.Close", "wait 1", "tap PackView[0].ShowPack", "wait 1", "tap LevelView[0].OpenLevel", "wait 1", "tap StartLevelPopup.StartLevel", "wait 2");
			Assert.Same(GameView.inst, ViewManager.inst.CurrentView);
			Assert.DoesNotContain("[ads] show BANNER", play);
		}
	}

	[Fact]
	public void FirstTimeOfferShowsOnceAfterALevelsFinish()
	{
		// 1-1 replayed with no coins after 1-10: tap 1 once, 6 twice.
		var play = new[] { "tap LevelView[0].OpenLevel", "wait 1", "tap StartLevelPopup.StartLevel", "wait 2", "tap TutorialPopup.Close", "wait 1",
			"tap GameBoard.cellsList[1].boardHex.OnClick", "wait 0.5", "tap GameBoard.cellsList[6].boardHex.OnClick", "wait 0.5", "tap GameBoard.cellsList[6].boardHex.OnClick", "wait 3" };
		// Seeds zero coins and marks 1-1 through 1-10 as completed.
		var seed = new HostRunner { SeedPrefs = () =>
		{
			PlayerPrefs.SetInt("policy_popup_shown_", 1);
			PlayerPrefs.SetInt("coins", 0);
			HostRunner.SeedCompleted(1, 10);
		} };
		using (var run = seed.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PackView[0].ShowPack", "wait 1"))
		{
			run.Do(play);
			// The first finish shows the offer popup.
			Assert.Same(OfferPopup.inst, ViewManager.inst.CurrentPopup);
			run.Do("tap OfferPopup.Later", "wait 1", "tap FinishPanel.OnMenuClick", "wait 2");
			// Replaying the same moves ends in the normal finish panel with no popup, so the offer
			// came only once. Coins stay at 0.
			run.Do(play);
			Assert.True(GameView.inst.finishPanelNormal.isActive());
			Assert.Equal(0, PlayerProgressManager.inst.Coins);
			Assert.Null(ViewManager.inst.CurrentPopup);
		}
	}

	[Fact]
	public void RestorePurchasesShowsRestoredAndChangesNothing()
	{
		// Restore with nothing bought shows settings_purchasesRestored. It changes neither coins
		// nor removed_ads, which reads 0 when unset.
		using (var run = new HostRunner { SeedPrefs = () => PlayerPrefs.SetInt("policy_popup_shown_", 1) }.Begin("wait 1", "tap MainMenu.ShowSettings", "wait 1"))
		{
			int coins = PlayerProgressManager.inst.Coins;
			run.Do("tap SettingsMenuView.RestorePurchases", "wait 1");
			Assert.Equal(Localization.GetText("settings_purchasesRestored"), PopUp.inst.messageText.text);
			Assert.Equal(coins, PlayerProgressManager.inst.Coins);
			Assert.Equal(0, PlayerPrefs.GetInt("removed_ads"));
		}
	}
}
