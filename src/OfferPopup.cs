/*
 * Shows the current offer as a popup with a localized message and a store price. Both public show
 * methods ask OffersController whether to show it. Only on true do they fill the texts, save a
 * per-item shown flag and register analytics. Buy starts the purchase once the closing animation
 * ends; Later just hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfferPopup : Singleton<OfferPopup>, IPopup
{
	public RectTransform background;
	public RectTransform tint;
	public RectTransform body;

	public Text headerText;
	public Text messageText;
	public Text buyText;
	public Text laterText;

	public TextEqualer textEqualer;

	private InAppController.InAppItem choosedItem;


	/// <summary>
	/// Header and Later captions never change, so they are set once here; the message and price
	/// depend on the offer and are filled on each show.
	/// </summary>
	void Awake()
	{
		headerText.font = ApplicationController.inst.ActualFont;
		headerText.text = Localization.GetText("common_offer_header");

		messageText.font = ApplicationController.inst.ActualFont;
		buyText.font = ApplicationController.inst.ActualFont;
		laterText.font = ApplicationController.inst.ActualFont;
		laterText.text = Localization.GetText ("util_later");
	}

	private void ShowPopup ()
	{
		// начинаем выдаваться...
		InAppController.InAppItem eventItem = OffersController.inst.actualOffer;
		ViewManager.inst.ShowPopup (this);
		// The message key ends with the offer item's name, and its placeholder gets the coin count
		// configured for OfferPack1, whichever item is shown.
		messageText.text = string.Format (Localization.GetText ("common_offer_" + eventItem), ServerConfig.inst.GetCoinsCount (InAppController.InAppItem.OfferPack1));
		string priceStr = InAppController.inst.GetItemInfo(eventItem).LocalizedPriceString;
		// An empty localized price falls back to the item's default price string.
		if (string.IsNullOrEmpty (priceStr)) {
			buyText.text = InAppController.inst.GetItemInfo(eventItem).DefaultPriceString;
		} else {
			buyText.text = priceStr;
		}
		// The flag key and the analytics name both end in the item's hash code, so each item gets
		// its own entry.
		PlayerPrefs.SetInt ("offer_popup_shown_" + eventItem.GetHashCode (), 1);
		AnalyticsController.inst.RegisterPopupView ("OfferPopup." + eventItem.GetHashCode ());
		textEqualer.EqualTexts ();
		AnalyticsController.inst.RegisterOfferOpened ();
	}

	public bool ShowPopupWithCheckFirstTime ()
	{
		if (OffersController.inst.ShowOfferPopup ()) {
			ShowPopup ();
			return true;
		} else {
			return false;
		}
	}

	public bool ShowPopupWithCheck ()
	{
		if (OffersController.inst.ShowOffer ()) {
			ShowPopup ();
			return true;
		} else {
			return false;
		}
	}

	public void Buy ()
	{
		AudioController.inst.PlaySound (SoundType.ButtonClick);
		ViewManager.inst.HidePopup (this);
		// The purchase is started in the completion callback, so it begins only after the popup
		// has slid out.
		PopupBaseUtils.Disappear (gameObject, background, tint, delegate {
			OffersController.inst.BuyOffer ();
		}
		);
	}

	public void Later ()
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
