/*
 * Offers a paid pack for in-game coins. ShowPopup stores the pack and fills in its title and
 * price. Buy either spends the coins and unlocks the pack, or, when coins fall short, closes the
 * popup and opens the shop instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaidPackPopup : Singleton<PaidPackPopup>, IPopup
{
	public RectTransform background;
	public RectTransform tint;
	public RectTransform body;
	
	public PackInfo packInfo;
	
	public Text headerText;
	public Text messageText;
	public Text okText;
	
	
	void Awake()
	{
		headerText.font = ApplicationController.inst.ActualFont;
		messageText.font = ApplicationController.inst.ActualFont;
		messageText.text = Localization.GetText("packs_paidPack");
	}
	
	public void ShowPopup (PackInfo pack)
	{
		packInfo = pack;
		headerText.text = pack.title;
		okText.text = pack.Price.ToString();
		ViewManager.inst.ShowPopup (this);
		AnalyticsController.inst.RegisterPopupView ("PaidPackPopup." + pack.packId);
		AnalyticsController.inst.RegisterPaidPackPopupShowed (pack.packId);
	}
	
	public void Buy ()
	{
		AudioController.inst.PlaySound (SoundType.ButtonClick);
		// Having exactly the price is enough, e.g. 100 coins buys a 100-coin pack and leaves 0.
		if (PlayerProgressManager.inst.Coins >= packInfo.Price)
		{
			PlayerProgressManager.inst.Coins -= packInfo.Price;
			PlayerProgressManager.inst.SetPaidPackUnlocked (packInfo.packId);
			AnalyticsController.inst.RegisterCoinsSpent ("PaidPack_" + packInfo.packId);
			ViewManager.inst.HidePopup (this);
			// Set before the close animation, so the pack id is in place when RefreshContent runs
			// on its completion.
			PacksMenuView.inst.PackIdToOpenAnimate = packInfo.packId;
			PopupBaseUtils.Disappear (gameObject, background, tint, PacksMenuView.inst.RefreshContent);
		} 
		else 
		{
			ViewManager.inst.HidePopup (this);
			PopupBaseUtils.Disappear (gameObject, background, tint, OpenShop);
		}
	}

	private void OpenShop()
	{
		// The context hands the shop the PaidPack popup kind together with this pack.
		ShopView.inst.CloseContext = new ShopCloseContext {Popup = ShopCloseContext.PopupToOpen.PaidPack, Context = packInfo};
		ViewManager.inst.ShowView (ShopView.inst, false);
	}
	
	public void Close ()
	{
		AudioController.inst.PlaySound (SoundType.ButtonClick);
		Back ();
	}
	
	public void Show ()
	{
		PopupBaseUtils.Appear (gameObject, background, tint, body);
	}
	
	public void Hide ()
	{
	}
	
	public bool isActive ()
	{
		return gameObject.activeSelf;
	}
	
	public void Back ()
	{
		ViewManager.inst.HidePopup (this);
		PopupBaseUtils.Disappear (gameObject, background, tint);
	}
}
