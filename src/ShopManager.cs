/*
 * Routes shop purchases through InAppController and grants their contents. BuyItem starts a
 * purchase with ParseBuy as the handler and keeps the caller's optional completion handler. For a
 * successful item, ParseBuy adds coins or removes ads, syncs, logs analytics and refreshes the
 * shop view, then calls and clears the completion handler. RestorePurchases reapplies owned
 * unlocks and shows a popup based on whether a restore could run.
 */
using System;
using UnityEngine.Purchasing;

public class ShopManager : Singleton<ShopManager>
{
    /// <summary>
    /// Receives success and whether the user cancelled. Only one is held at a time, and each
    /// BuyItem replaces it.
    /// </summary>
    private Action<bool, bool> _callOnComplete;
    private InAppController IAC;

    public ShopManager()
    {
    }

    public void Awake()
    {
        IAC = Singleton<InAppController>.inst;
    }

    public void BuyItem(InAppController.InAppItem itemToPass, Action<bool, bool> handler = null)
    {
        IAC.BuyItem(itemToPass, ParseBuy);
        Singleton<AnalyticsController>.inst.RegisterPurchaseClick(itemToPass.ToString());
        _callOnComplete = handler;
    }

    public void ParseBuy(bool success, InAppController.PurchaseResultData result)
    {
        if (success)
        {
            switch (result.Item)
            {
                case InAppController.InAppItem.CoinsPack1:
                case InAppController.InAppItem.CoinsPack2:
                case InAppController.InAppItem.CoinsPack3:
                case InAppController.InAppItem.CoinsPack4:
                case InAppController.InAppItem.CoinsPack5:
                    // The coin amount comes from server config for each item.
                    Singleton<PlayerProgressManager>.inst.Coins += Singleton<ServerConfig>.inst.GetCoinsCount(result.Item);
                    break;
                case InAppController.InAppItem.OfferPack1:
                    Singleton<PlayerProgressManager>.inst.Coins += Singleton<ServerConfig>.inst.GetCoinsCount(result.Item);
                    Singleton<PlayerProgressManager>.inst.SetRemovedAds();
                    break;

                default:
                    // Other items, including HintsPackUnlim, return here, skipping sync, analytics
                    // and the completion handler.
                    return;
            }
            Singleton<SyncController>.inst.SendIAP();
            // Restored results are not counted again as purchases.
            if (!result.Restored)
                Singleton<AnalyticsController>.inst.RegisterPurchase(result);
            Singleton<ShopView>.inst.RefreshContent();
        }
        if (_callOnComplete != null)
        {
            // The second argument separates a user cancel from other failures.
            _callOnComplete(success, result.FailureReason == PurchaseFailureReason.UserCancelled);
        }
        _callOnComplete = null;
    }

    public void RestorePurchases()
    {
        // The lambda can run once per restored item. On Apple builds those calls come later, so
        // the popup only confirms that the restore started.
        if (Singleton<InAppController>.inst.RestorePurchases(item =>
        {
            switch (item)
            {
                case InAppController.InAppItem.HintsPackUnlim:
                    Singleton<PlayerProgressManager>.inst.SetUnlimitedHints();
                    Singleton<PlayerProgressManager>.inst.SetRemovedAds();
                    break;
                case InAppController.InAppItem.OfferPack1:
                    Singleton<PlayerProgressManager>.inst.SetRemovedAds();
                    break;
            }
        }))
        {
            Singleton<PopUp>.inst.PopupInfo(Localization.GetText("settings_purchasesRestored"));
        }
        else
        {
            Singleton<PopUp>.inst.PopupInfo(Localization.GetText("util_requestError"));
        }
    }
}
