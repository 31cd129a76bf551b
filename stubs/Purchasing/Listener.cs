// Stands in for Unity IAP's (UnityEngine.Purchasing) listener side: IStoreListener, IStoreController,
// IExtensionProvider, IAppleExtensions and the result and reason enums.
using System;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason
	{
		NoProductsAvailable,
	}

	public enum PurchaseFailureReason
	{
		UserCancelled,
		PaymentDeclined,
		Unknown
	}

	public enum PurchaseProcessingResult
	{
		Complete,
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		/// <summary>Asks the store to replay owned purchases through ProcessPurchase, then calls back.</summary>
		void RestoreTransactions(Action<bool> callback);
	}
}

namespace UnityEngine.Purchasing.Extension
{
	public interface IStoreExtension
	{
	}

	public interface IPurchasingModule
	{
	}
}
