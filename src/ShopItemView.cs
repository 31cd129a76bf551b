/*
 * Fills one shop pack tile. It shows the default price, the coin amount and an optional save label
 * right away, then swaps in the store's localized price once in-app purchases are initialized,
 * either already or later. BuyPack starts the purchase through the shop manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemView : MonoBehaviour
{
    public InAppController.InAppItem Item;
    public Text priceText;
    public Text coinsText;
    public Text saveText;
    public string SaveValue;
    public string CoinsPrefix;

    public TextEqualerWithFlags priceTE;
    public TextEqualerWithFlags saveTE; 

    void Awake()
    {
        priceText.font = ApplicationController.inst.ActualFont;
        priceText.text = InAppController.inst.GetItemInfo(Item).DefaultPriceString;

        if(priceTE != null)
            priceTE.ReadyToUpdateFlag(priceText);
       
        coinsText.text = CoinsPrefix + ServerConfig.inst.GetCoinsCount(Item).ToString();
        
        saveText.font = ApplicationController.inst.ActualFont;
        // An empty SaveValue clears the save label instead of showing the bare prefix.
        if(string.IsNullOrEmpty(SaveValue))
        {
            saveText.text = null;
        }
        else
        {
            saveText.text = Localization.GetText("common_market_save") + " " + SaveValue;
        }

        if(saveTE != null)
            saveTE.ReadyToUpdateFlag(saveText);
    }

    void Start()
    {
        if(!InAppController.inst.IsInitialized)
            InAppController.inst.OnInAppsInitialized += LoadLocalPrice;
        else
            LoadLocalPrice(true);
    }

    void LoadLocalPrice(bool success)
    {
        // If initialization fails, the default price stays and the handler remains subscribed, so
        // a later successful initialization still updates it.
        if(!success)
            return;

        InAppController.inst.OnInAppsInitialized -= LoadLocalPrice;

        priceText.text = InAppController.inst.GetItemInfo(Item).LocalizedPriceString;
    }

    public void BuyPack()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);

        ShopManager.inst.BuyItem(Item, delegate(bool success, bool cancelled)
            {
                // A cancelled purchase shows nothing; only a failure that was not a cancel shows
                // the error popup.
                if(!success && !cancelled)
                {
                    PopUp.inst.PopupInfo(Localization.GetText("util_requestError"));
                }
            });
    }
}
