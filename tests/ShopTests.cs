using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
	// The shop from the packs menu, its session offer put aside.
	static HostRunner InShop()
	{
		return new HostRunner { SeedPrefs = () => PlayerPrefs.SetInt("policy_popup_shown_", 1) }
			.Begin("wait 1", "tap MainMenu.ShowPacks", "wait 1", "tap PacksMenuView.ToShop", "wait 1", "tap OfferPopup.Later", "wait 1");
	}

	[Fact]
	public void DeclinedPurchaseShowsErrorAndKeepsCoins()
	{
		using (var run = InShop())
		{
			int coins = PlayerProgressManager.inst.Coins;
			run.Do("tap ShopItemView[0].BuyPack", "wait 1");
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
			StoreStandIn.AcceptNextPurchase();
			run.Do("tap ShopItemView[0].BuyPack", "wait 2");
			Assert.Equal(coins + 30, PlayerProgressManager.inst.Coins);
			Assert.Equal(1, PlayerPrefs.GetInt("all_purchases_count"));
			Assert.True(ShopView.inst.loyaltyScale.doneImages[0].gameObject.activeSelf);
			Assert.Null(ViewManager.inst.CurrentPopup);
		}
	}
}
