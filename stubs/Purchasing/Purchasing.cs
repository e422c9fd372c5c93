// Stands in for Unity IAP (UnityEngine.Purchasing): initializes with the products it is given; every purchase answers unpaid unless a test's own call says it pays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Initialize makes one always-available Product per AddProduct call. Its price comes from
	/// UnityPurchasing.Prices by its Google Play id, or the product id when no such id is given; an
	/// unlisted id gets price 0 and an empty price string. It then posts OnInitialized with one
	/// Store as both controller and extension provider, and never calls OnInitializeFailed.
	/// InitiatePurchase reads PurchasesPay when called, then posts OnPurchaseFailed with
	/// PaymentDeclined, or records Paid and calls ProcessPurchase. GetExtension returns the default
	/// value.
	/// </summary>
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete }
	public enum InitializationFailureReason { }
	public enum PurchaseFailureReason { PaymentDeclined }

	public interface IPurchasingModule { }
	public interface IStoreExtension { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	// Store-specific ids of a product: { { "id", "GooglePlay" } }.
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> _byStore = new Dictionary<string, string>();
		public void Add(string id, params string[] stores) { foreach (var s in stores) _byStore[s] = id; }
		internal string For(string store) { string id; return _byStore.TryGetValue(store, out id) ? id : null; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return _byStore.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			Products.Add(new ProductDefinition { id = id, storeSpecificId = (storeIDs == null ? null : storeIDs.For("GooglePlay")) ?? id });
			return this;
		}
	}

	public class ProductDefinition { public string id, storeSpecificId; }
	public class ProductMetadata { public decimal localizedPrice; public string localizedPriceString = string.Empty; }

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly Product[] _all;
		internal ProductCollection(Product[] all) { _all = all; }
		public Product[] all { get { return _all; } }
		public Product WithID(string id) { return _all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public static class UnityPurchasing
	{
		// Settings: the Google Play prices (by store id) the store would show; whether purchases pay (only a test's own call sets it).
		public static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>();
		public static bool PurchasesPay;
		// Kept: every purchase started (product id) and those that were paid.
		public static readonly List<string> Purchases = new List<string>();
		public static readonly List<string> Paid = new List<string>();

		static UnityPurchasing() { PluginHost.OnReset(() => { Prices.Clear(); PurchasesPay = false; Purchases.Clear(); Paid.Clear(); }); }

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var products = builder.Products.Select(d =>
			{
				decimal price;
				bool known = Prices.TryGetValue(d.storeSpecificId, out price);
				return new Product { definition = d, availableToPurchase = true, metadata = new ProductMetadata { localizedPrice = price, localizedPriceString = known ? price.ToString("0.00") + " \u20ac" : string.Empty } };
			}).ToArray();
			var store = new Store(listener, new ProductCollection(products));
			PluginHost.Post(() => listener.OnInitialized(store, store));
		}

		class Store : IStoreController, IExtensionProvider
		{
			readonly IStoreListener _listener;
			public Store(IStoreListener listener, ProductCollection products) { _listener = listener; this.products = products; }
			public ProductCollection products { get; private set; }
			public T GetExtension<T>() where T : IStoreExtension { return default(T); }

			public void InitiatePurchase(Product product)
			{
				Purchases.Add(product.definition.id);
				bool pays = PurchasesPay;
				PluginHost.Post(() =>
				{
					if (!pays) { _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
					Paid.Add(product.definition.id);
					_listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				});
			}
		}
	}
}
