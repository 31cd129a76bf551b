/*
 * Wraps Unity IAP. It builds a store catalog from a fixed table of items, initializes the store,
 * starts purchases and restores, and turns store events into one PurchaseResultData handed to a
 * single pending callback. InitializePurchasing registers each non-null table entry under its
 * bundle-prefixed id. OnInitialized then keeps the controller and copies the localized metadata
 * into those same table entries. BuyItem and RestorePurchases set purchaseCallback, and
 * ProcessPurchase or OnPurchaseFailed later use it up through CallPurchaseCallback, which falls
 * back to the shop's ParseBuy when nothing is pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bravinor;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class InAppController : Singleton<InAppController>, IStoreListener
{
    public event Action<bool> OnInAppsInitialized;
    /// <summary>
    /// Static, so every instance shares the initialized store; IsInitialized and the focus check
    /// both read it.
    /// </summary>
    private static IStoreController storeController;
    private static IExtensionProvider storeExtensionProvider;
    /// <summary>
    /// Holds at most one pending handler. CallPurchaseCallback clears it before invoking, so a
    /// handler runs once per store event unless it re-arms itself.
    /// </summary>
    private Action<bool, PurchaseResultData> purchaseCallback;
    /// <summary>
    /// Keyed by enum item. NoItem maps to null, so a NoItem lookup yields null info rather than
    /// throwing, and only entries with info get registered with the store.
    /// </summary>
    private Dictionary<InAppItem, InAppItemInfo> itemsInfoDictionary;

    public enum InAppItem
    {
        /// <summary>
        /// Has null info in the table, so catalog registration skips it and BuyItem rejects it.
        /// </summary>
        NoItem = -1,

        CoinsPack1 = 0,
        CoinsPack2 = 1,
        CoinsPack3 = 2,
        CoinsPack4 = 3,
        CoinsPack5 = 4,
        HintsPackUnlim = 5,
        OfferPack1 = 6,
        /// <summary>
        /// OfferPack2 and the values below it have no table entry, so GetItemInfo throws for them
        /// and BuyItem returns false through its catch.
        /// </summary>
        OfferPack2 = 7,
        Reserved2 = 8,
        Reserved3 = 9,

        PaidPack1 = 10,
        PaidPack2 = 11,
        PaidPack3 = 12,
        PaidPack4 = 13,
        PaidPack5 = 14,
    }

    public InAppController()
    {
        // DefaultPriceInt holds the fallback price in hundredths next to its display string, for
        // example 199 with "$1.99". StoreId appends StoreShortId to the bundle id, so bundle B
        // with ".coins.pack1" gives "B.coins.pack1".
        itemsInfoDictionary = new Dictionary<InAppItem, InAppItemInfo>()
        {
            {InAppItem.NoItem, null},
            {InAppItem.CoinsPack1, new InAppItemInfo() {StoreShortId = ".coins.pack1", Type = ProductType.Consumable, DefaultPriceInt = 199, DefaultPriceString = "$1.99"}},
            {InAppItem.CoinsPack2, new InAppItemInfo() {StoreShortId = ".coins.pack2", Type = ProductType.Consumable, DefaultPriceInt = 399, DefaultPriceString = "$3.99"}},
            {InAppItem.CoinsPack3, new InAppItemInfo() {StoreShortId = ".coins.pack3", Type = ProductType.Consumable, DefaultPriceInt = 999, DefaultPriceString = "$9.99"}},
            {InAppItem.CoinsPack4, new InAppItemInfo() {StoreShortId = ".coins.pack4", Type = ProductType.Consumable, DefaultPriceInt = 1999, DefaultPriceString = "$19.99"}},
            {InAppItem.CoinsPack5, new InAppItemInfo() {StoreShortId = ".coins.pack5", Type = ProductType.Consumable, DefaultPriceInt = 4999, DefaultPriceString = "$49.99"}},
            {InAppItem.HintsPackUnlim, new InAppItemInfo() {StoreShortId = ".hints.unlimited_pack", Type = ProductType.NonConsumable, DefaultPriceInt = 3999, DefaultPriceString = "$39.99"}},
            {InAppItem.OfferPack1, new InAppItemInfo() {StoreShortId = ".offers.pack2", Type = ProductType.Consumable, DefaultPriceInt = 399, DefaultPriceString = "$3.99"}},
        };
    }


    /// <summary>
    /// Set while UnityPurchasing.Initialize is pending. Either OnInitialized or OnInitializeFailed
    /// clears it.
    /// </summary>
    public bool IsInitializing { get; private set; }

    public bool IsInitialized
    {
        // Only OnInitialized sets both fields, so a failed initialization leaves this false and
        // allows a later retry.
        get { return storeController != null && storeExtensionProvider != null; }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Retries initialization on focus changes while the network is reachable and no controller
        // exists yet; the guard in InitializePurchasing stops overlapping attempts.
        if (Application.internetReachability != NetworkReachability.NotReachable && storeController == null)
            InitializePurchasing();
    }

    public void InitializePurchasing()
    {
        if (IsInitialized || IsInitializing)
            return;
        IsInitializing = true;
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var info in itemsInfoDictionary.Values)
        {
            if (info == null)
                continue;
            // Registers the same full id for all three stores, so the product ids must match
            // across those stores.
            builder.AddProduct(info.StoreId(), info.Type, new IDs
            {
                {info.StoreId(), GooglePlay.Name, AppleAppStore.Name, AmazonApps.Name}
            });
        }
        // Asynchronous; the outcome arrives later through OnInitialized or OnInitializeFailed on
        // this listener.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Returns true when a purchase was started or an owned non-consumable was reported. It returns
    /// false without calling the callback for NoItem, before initialization, for unknown or
    /// unavailable products, or on any exception.
    /// </summary>
    public bool BuyItem(InAppItem item, Action<bool, PurchaseResultData> callback)
    {
        if (item == InAppItem.NoItem)
            return false;
        if (!this.IsInitialized)
            return false;
        try
        {
            var product = storeController.products.WithID(itemsInfoDictionary[item].StoreId());
            if (product != null)
            {
                // An owned non-consumable is reported at once as a restored success instead of
                // being bought again; the receipt and signature are null here.
                if (product.definition.type == ProductType.NonConsumable && product.hasReceipt)
                {
                    purchaseCallback = callback;
                    CallPurchaseCallback(true, product.transactionID, item, null, null, PurchaseFailureReason.Unknown, true);
                    return true;
                }
                if (product.availableToPurchase)
                {
                    storeController.InitiatePurchase(product);
                    purchaseCallback = callback;
                    return true;
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProduct: FAIL. Exception during purchase. " + e);
        }
        return false;
    }

    /// <summary>
    /// Google Play and Amazon builds report owned non-consumables from the cached catalog
    /// synchronously. Apple builds request a restore and relay each transaction as it arrives.
    /// Returns false before initialization or for any other build type.
    /// </summary>
    public bool RestorePurchases(Action<InAppItem> callback)
    {
        if (!IsInitialized)
            return false;
        if (BuildConfigurator.Instance.CurrentBuildType == BuildConfigurator.BuildType.GooglePlay ||
            BuildConfigurator.Instance.CurrentBuildType == BuildConfigurator.BuildType.Amazon)
        {
            foreach (var product in storeController.products.all)
            {
                var i = ItemById(product.definition.id);
                if (i == InAppItem.NoItem)
                    continue;
                if (product.definition.type == ProductType.NonConsumable && product.hasReceipt && product.receipt != null && callback != null)
                    callback(i);
            }
            return true;
        }
        if (BuildConfigurator.Instance.CurrentBuildType == BuildConfigurator.BuildType.AppleStore)
        {
            Action<bool, PurchaseResultData> restorePurchasesCallback = null;
            // Re-arms itself after each call because CallPurchaseCallback clears purchaseCallback.
            // This lets every restored App Store transaction reach the caller, not only the first;
            // the success flag is ignored.
            restorePurchasesCallback = (result, data) =>
            {
                if (callback != null)
                    callback(data.Item);
                purchaseCallback = restorePurchasesCallback;
            };
            purchaseCallback = restorePurchasesCallback;
            // The completion result is ignored; restored transactions arrive through
            // ProcessPurchase.
            storeExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
            {
            });
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns null for NoItem and throws for enum values that have no table entry.
    /// </summary>
    public InAppItemInfo GetItemInfo(InAppItem item)
    {
        return itemsInfoDictionary[item];
    }

    /// <summary>
    /// Fills the localized title, price and currency into the shared item infos, so GetItemInfo
    /// returns store values after initialization. Products without a matching table entry are
    /// skipped.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        storeExtensionProvider = extensions;
        foreach (var product in storeController.products.all)
        {
            var ii = ItemInfoById(product.definition.id);
            if (ii != null)
            {
                ii.LocalizedPriceString = product.metadata.localizedPriceString;
                ii.LocalizedTitle = product.metadata.localizedTitle;
                ii.LocalizedCurrency = product.metadata.isoCurrencyCode;
                ii.LocalizedPrice = product.metadata.localizedPrice;
            }
        }
        // Cleared before the event is raised, so handlers see IsInitializing false and
        // IsInitialized true.
        IsInitializing = false;
        if (OnInAppsInitialized != null)
            OnInAppsInitialized(true);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        IsInitializing = false;
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        if (OnInAppsInitialized != null)
            OnInAppsInitialized(false);
    }

    /// <summary>
    /// Every delivered purchase, including restored transactions, is reported as success and marked
    /// Complete at once. The store does not redeliver it, so the callback has to grant the item.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        var item = this.ItemById(args.purchasedProduct.definition.id);
        string receipt;
        string signature;
        // Pulls the store-specific receipt and signature out of Unity's unified receipt JSON.
        ParceReceipt(args.purchasedProduct.receipt, out receipt, out signature);
        CallPurchaseCallback(true, args.purchasedProduct.transactionID, item, receipt, signature, PurchaseFailureReason.Unknown, false);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        var item = this.ItemById(product.definition.id);
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        CallPurchaseCallback(false, null, item, null, null, failureReason, false);
    }

    /// <summary>
    /// Clears purchaseCallback before invoking, so a handler that re-arms itself or starts another
    /// purchase is not overwritten afterwards. When no handler is pending, the shop's ParseBuy
    /// receives results the store delivers without a BuyItem call.
    /// </summary>
    private void CallPurchaseCallback(bool success, string transactionId, InAppItem inAppItem, string receipt, string signature, PurchaseFailureReason failureReason, bool restored)
    {
        if (purchaseCallback == null)
            purchaseCallback = Singleton<ShopManager>.inst.ParseBuy;
        var tmp = purchaseCallback;
        purchaseCallback = null;
        tmp(success, new PurchaseResultData()
        {
            TransactionId = transactionId,
            Item = inAppItem,
            Info = itemsInfoDictionary[inAppItem],
            Receipt = receipt,
            Signature = signature,
            FailureReason = failureReason,
            Restored = restored
        });
    }

    private InAppItem ItemById(string itemId)
    {
        // Linear scan comparing full store ids; entries with null info are skipped.
        return itemsInfoDictionary.Keys.FirstOrDefault(item => itemsInfoDictionary[item] != null && itemsInfoDictionary[item].StoreId() == itemId);
    }

    private InAppItemInfo ItemInfoById(string itemId)
    {
        return itemsInfoDictionary.Values.FirstOrDefault(itemInfo => itemInfo != null && itemInfo.StoreId() == itemId);
    }

    private void ParceReceipt(string jsonData, out string receipt, out string signature)
    {
        receipt = null;
        signature = null;
        if (string.IsNullOrEmpty(jsonData))
            return;
        // Apple's payload is used as is, while the Google Play and Amazon payloads are nested JSON
        // that is parsed again. For an unrecognised store, both outputs stay null.
        var receiptDO = JsonReader.Deserialize<ReceiptDO>(jsonData);
        if (receiptDO == null)
            return;
        if (receiptDO.Store == AppleAppStore.Name)
        {
            receipt = receiptDO.Payload;
        }
        else if (receiptDO.Store == GooglePlay.Name)
        {
            var googlePayloadDO = JsonReader.Deserialize<GooglePayloadDO>(receiptDO.Payload);
            if (googlePayloadDO == null)
                return;
            receipt = googlePayloadDO.json;
            signature = googlePayloadDO.signature;
        }
        else if (receiptDO.Store == AmazonApps.Name)
        {
            var amazonPayloadDO = JsonReader.Deserialize<AmazonPayloadDO>(receiptDO.Payload);
            if (amazonPayloadDO == null)
                return;
            // For Amazon, the receipt id goes into receipt and the user id goes into signature.
            receipt = amazonPayloadDO.receiptId;
            signature = amazonPayloadDO.userId;
        }
    }

    private class ReceiptDO
    {
        public string Store;
        public string Payload;
    }

    private class GooglePayloadDO
    {
        public string json;
        public string signature;
    }

    private class AmazonPayloadDO
    {
        public string receiptId;
        public string userId;
    }

    /// <summary>
    /// The catalog fields come from the table, and OnInitialized fills the Localized fields. Before
    /// that, only the default price values are set.
    /// </summary>
    public class InAppItemInfo
    {
        public string StoreShortId;
        public ProductType Type;

        //IAP
        public decimal LocalizedPrice;
        public string LocalizedCurrency;
        public string LocalizedPriceString;
        public int DefaultPriceInt;
        public string DefaultPriceString;
        public string LocalizedTitle;

        public string StoreId()
        {
            // Depends on the current build's bundle id, so the same item maps to a different store
            // id in each build.
            return BuildConfigurator.Instance.GetBundleId() + StoreShortId;
        }
    }

    public class PurchaseResultData
    {
        public string TransactionId;
        public InAppItem Item;
        public InAppItemInfo Info;
        public string Receipt;
        public string Signature;
        public PurchaseFailureReason FailureReason;
        public bool Restored;
    }
}
