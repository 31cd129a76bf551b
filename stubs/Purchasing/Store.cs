// Stands in for Unity IAP's (UnityEngine.Purchasing) store: ConfigurationBuilder,
// StandardPurchasingModule, UnityPurchasing and the store itself. There is no real store here:
// - Initialize succeeds at once with the products it was given (calls OnInitialized before returning).
//   The store has no price list, so every product reports the store's test price "$0.01" (USD 0.01)
//   and its id as title.
// - InitiatePurchase answers on the next frame (on the listener's object when it is an active
//   MonoBehaviour, else at once): the purchase is declined as unpaid,
//   OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined).
// - Nothing has a receipt, so IAppleExtensions.RestoreTransactions finds nothing and reports success.
// TEST-ONLY HOOK: StoreStandIn.AcceptNextPurchase() lets the next InitiatePurchase be paid: the product
// gets a receipt and a transaction id and ProcessPurchase is called. It is internal, seen by the Tests
// assembly alone, so only a test's own call sets it; no key, preference, command line option or host
// command does. EngineRuntime.Reset clears it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	/// <summary>Test-only control of the stand-in store.</summary>
	public static class StoreStandIn
	{
		public const string StoreName = "StandIn";

		private static bool acceptNext;
		private static int transactions;

		static StoreStandIn()
		{
			EngineRuntime.OnReset += () =>
			{
				acceptNext = false;
				transactions = 0;
			};
		}

		/// <summary>TEST ONLY: the next InitiatePurchase succeeds and is handed to ProcessPurchase.</summary>
		internal static void AcceptNextPurchase()
		{
			acceptNext = true;
		}

		internal static bool TakeAccept()
		{
			bool accept = acceptNext;
			acceptNext = false;
			return accept;
		}

		internal static string NextTransactionId()
		{
			return "standin-" + (++transactions);
		}
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		private readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public List<ProductDefinition> products
		{
			get { return definitions; }
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeId = storeIDs == null ? null : storeIDs.Select(kv => kv.Value).FirstOrDefault();
			definitions.RemoveAll(d => d.id == id);
			definitions.Add(new ProductDefinition(id, storeId ?? id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Console.WriteLine("[store] initialize " + builder.products.Count + " products");
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			var store = new StandInStore(listener, builder.products.Select(d =>
				new Product(d, new ProductMetadata("$0.01", d.id, d.id, "USD", 0.01m))).ToArray());
			listener.OnInitialized(store, store);
		}
	}

	internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		private readonly IStoreListener listener;
		private readonly ProductCollection collection;

		public StandInStore(IStoreListener listener, Product[] products)
		{
			this.listener = listener;
			collection = new ProductCollection(products);
		}

		public ProductCollection products
		{
			get { return collection; }
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return this is T ? (T)(object)this : default(T);
		}

		public void InitiatePurchase(Product product)
		{
			if (product == null || !collection.all.Contains(product))
			{
				Console.WriteLine("[store] purchase of an unknown product");
				return;
			}
			bool paid = StoreStandIn.TakeAccept();
			Console.WriteLine("[store] purchase " + product.definition.id);
			Later(() =>
			{
				if (!paid)
				{
					Console.WriteLine("[store] purchase " + product.definition.id + " declined");
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.transactionID = StoreStandIn.NextTransactionId();
				product.receipt = JsonConvert.SerializeObject(new Dictionary<string, string>
				{
					{ "Store", StoreStandIn.StoreName },
					{ "TransactionID", product.transactionID },
					{ "Payload", "" }
				});
				Console.WriteLine("[store] purchase " + product.definition.id + " paid " + product.transactionID);
				PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
				// A consumed product holds no receipt once the purchase is complete; an owned one keeps it.
				if (result == PurchaseProcessingResult.Complete && product.definition.type == ProductType.Consumable)
					product.receipt = null;
			});
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			Product[] owned = collection.all.Where(p => p.hasReceipt && p.definition.type != ProductType.Consumable).ToArray();
			Console.WriteLine("[store] restore: " + owned.Length + " restored");
			foreach (Product p in owned)
				listener.ProcessPurchase(new PurchaseEventArgs(p));
			if (callback != null)
				callback(true);
		}

		/// <summary>Runs the action on the next frame through the listener's object, as a store answers later.</summary>
		private void Later(Action action)
		{
			var mb = listener as MonoBehaviour;
			if (mb != null && mb.isActiveAndEnabled)
				mb.StartCoroutine(NextFrame(action));
			else
				action();
		}

		private static IEnumerator NextFrame(Action action)
		{
			yield return null;
			action();
		}
	}
}
