// Stand-in for Unity IAP and its billing service (not Unity's code): answers unpaid, except products a test marked paid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class StoreStandIn
	{
		static readonly HashSet<string> s_paid = new HashSet<string>();
		static StoreStandIn() { Engine.ResetHooks += () => s_paid.Clear(); }
		public static void MarkPaid(string productId) { s_paid.Add(productId); }
		internal static bool IsPaid(string productId) { return s_paid.Contains(productId); }
	}

	public enum ProductType { NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
	public enum InitializationFailureReason { NoProductsAvailable }

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> m_ids = new List<string>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type) { if (!m_ids.Contains(id)) m_ids.Add(id); return this; }
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		/// <summary>
		/// hasReceipt here is true only for ids passed to StoreStandIn.MarkPaid, not read from a
		/// store receipt.
		/// </summary>
		public bool hasReceipt { get { return StoreStandIn.IsPaid(definition.id); } }
	}

	public class ProductCollection
	{
		internal readonly List<Product> m_all = new List<Product>();
		public Product WithID(string id) { return m_all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public interface IExtensionProvider { }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public static class UnityPurchasing
	{
		// answers at once
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.m_ids.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
			var store = new Store { m_listener = listener };
			foreach (string id in builder.m_ids) store.products.m_all.Add(new Product { definition = new ProductDefinition { id = id } });
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider
		{
			internal IStoreListener m_listener;
			public ProductCollection products { get; } = new ProductCollection();
			public void InitiatePurchase(string productId) { InitiatePurchase(products.WithID(productId)); }

			// the billing service answers after half a second of game time
			public void InitiatePurchase(Product product)
			{
				Engine.Later(0.5f, () =>
				{
					// An id never marked paid always ends in OnPurchaseFailed with PaymentDeclined
					// after the delay; no payment step is offered as a real store would.
					if (product == null) m_listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
					else if (product.hasReceipt) m_listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
					else m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				});
			}
		}
	}
}
