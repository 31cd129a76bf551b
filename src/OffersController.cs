/*
 * Decides whether the offer pack is shown and buys it, keeping the chosen item in actualOffer. The
 * show checks must run before BuyOffer, since BuyOffer uses whatever actualOffer the last check
 * set.
 */
using UnityEngine;

public class OffersController : Singleton<OffersController>
{
    public InAppController.InAppItem actualOffer { get; private set; }

    public bool ShowOffer(){
        return CheckOfferAvailable();
    }

    public bool ShowOfferPopup(){
        return CheckOfferAvailablePopup();
    }

    bool CheckOfferAvailable()
    {
        if (BuildConfigurator.Instance.Common.OffersDisabled)
        {
            return false;
        }
        // When offers are disabled, the method returns early and actualOffer keeps its previous
        // value.
        if (!PlayerProgressManager.inst.IsRemovedAds)
        {
                actualOffer = InAppController.InAppItem.OfferPack1;
            return true;
        }
        
        actualOffer = InAppController.InAppItem.NoItem;
        return false;
    }
    
    bool CheckOfferAvailablePopup()
    {
        // CheckOfferAvailable runs first so that actualOffer is set before its value forms the
        // shown-popup key.
        return CheckOfferAvailable() && CheckOfferTime() && !PlayerPrefs.HasKey( "offer_popup_shown_" + inst.actualOffer.GetHashCode() );
    }

    bool CheckOfferTime()
    {
        return PlayerProgressManager.inst.Coins == 0 && PlayerProgressManager.inst.IsLevelCompleted("1-10");
    }

    public void BuyOffer()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);
        ShopManager.inst.BuyItem(actualOffer, delegate(bool success, bool cancelled)
        {
            // A cancelled purchase shows nothing; only a failure shows the error popup.
            if (!success && !cancelled)
            {
                PopUp.inst.PopupInfo(Localization.GetText("util_requestError"));
            }
        });
    }
}
