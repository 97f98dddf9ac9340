// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service that answers unpaid. Initialize
// reports the configured products, none with a receipt, and every purchase fails with
// PurchasingUnavailable. Only a test's own call to UnityPurchasing.DeliverPurchaseForTest hands one
// purchase with a receipt to the listener.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		Unknown
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		private StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		private ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id, ProductType type)
		{
			storeSpecificId = id;
			this.type = type;
		}

		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
	}

	/// <summary>The store has no listing, so the title is the product id and the rest is empty.</summary>
	public class ProductMetadata
	{
		internal ProductMetadata(string title)
		{
			localizedTitle = title;
		}

		public string localizedTitle { get; private set; }
		public string localizedDescription { get { return string.Empty; } }
		public string localizedPriceString { get { return string.Empty; } }
		public string isoCurrencyCode { get { return string.Empty; } }
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata(definition.storeSpecificId);
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] all)
		{
			this.all = all;
		}

		public Product[] all { get; private set; }

		public Product WithID(string id)
		{
			return all.FirstOrDefault(product => product.definition.storeSpecificId == id);
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public abstract class UnityPurchasing
	{
		private static IStoreListener listener;
		private static StoreController controller;

		/// <summary>Answers at once through OnInitialized with the builder's products, none with a receipt.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			UnityPurchasing.listener = listener;
			controller = new StoreController(listener, builder.products.Select(definition => new Product(definition)).ToArray());
			listener.OnInitialized(controller, controller);
		}

		/// <summary>
		/// Test-only: hands one purchase of the initialized product <paramref name="productId"/>, carrying
		/// <paramref name="receipt"/>, to the listener of the last Initialize through ProcessPurchase and
		/// returns its answer. Nothing in the stand-ins, the game, the host or any data calls it.
		/// </summary>
		public static PurchaseProcessingResult DeliverPurchaseForTest(string productId, string receipt)
		{
			Product product = controller.products.WithID(productId);
			product.receipt = receipt;
			return listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		private class StoreController : IStoreController, IExtensionProvider
		{
			private readonly IStoreListener listener;

			public StoreController(IStoreListener listener, Product[] products)
			{
				this.listener = listener;
				this.products = new ProductCollection(products);
			}

			public ProductCollection products { get; private set; }

			/// <summary>Nothing can be bought: the purchase fails at once.</summary>
			public void InitiatePurchase(Product product)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
			}
		}
	}
}
