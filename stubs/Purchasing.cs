// Stand-in for the engine's in-app purchase service (UnityEngine.Purchasing), a billing service: it answers unpaid,
// and only a test's own call (Store.Pays) makes it pay; a restore finds nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing;

public interface IStoreListener
{
	void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	void OnInitializeFailed(InitializationFailureReason error);
	PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
	void OnPurchaseFailed(Product item, PurchaseFailureReason r);
}

public interface IStoreController
{
	ProductCollection products { get; }
	void InitiatePurchase(Product product);
}

public interface IExtensionProvider { T GetExtension<T>(); }

public interface IAppleExtensions
{
	void RegisterPurchaseDeferredListener(Action<Product> callback);
	void RestoreTransactions(Action<bool> callback);
}

public class Product { }
public class ProductCollection { public Product[] all; }
public class PurchaseEventArgs { }
public class IDs : Dictionary<string, string> { }
public enum ProductType { NonConsumable }
public enum FakeStoreUIMode { StandardUser }
public enum PurchaseProcessingResult { Complete }
public enum PurchaseFailureReason { PurchasingUnavailable, PaymentDeclined }
public enum InitializationFailureReason { AppNotKnown, PurchasingUnavailable, NoProductsAvailable }

public class StandardPurchasingModule
{
	public FakeStoreUIMode useFakeStoreUIMode;
	public static StandardPurchasingModule Instance() => new();
}

public class ConfigurationBuilder
{
	internal List<Product> products = new();
	public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new();

	/// <summary>
	/// Ignores the id, type and store IDs, unlike Unity IAP, which keeps them in the product's
	/// definition.
	/// </summary>
	public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
	{
		products.Add(new Product());
		return this;
	}
}

public static class UnityPurchasing
{
	/// <summary>
	/// Calls the listener back before returning, unlike Unity IAP, which initializes
	/// asynchronously.
	/// </summary>
	public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
	{
		var store = new Store { listener = listener, products = new() { all = builder.products.ToArray() } };
		if (store.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
		else listener.OnInitialized(store, store);
	}
}

public class Store : IStoreController, IExtensionProvider, IAppleExtensions
{
	public static bool Pays;
	internal IStoreListener listener;
	public ProductCollection products { get; internal set; }
	public T GetExtension<T>() => (T)(object)this;
	/// <summary>
	/// Unlike Unity IAP, this never calls the callback.
	/// </summary>
	public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
	public void RestoreTransactions(Action<bool> callback) => callback(true);

	public void InitiatePurchase(Product product)
	{
		if (Pays) listener.ProcessPurchase(new PurchaseEventArgs());
		else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
	}
}
