// Stand-in for Unity IAP over Google Play billing, not the service: it answers unpaid (a purchase
// fails, nothing is owned) unless a test's own call marks a product owned or the next purchase paid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PaymentDeclined }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> ids = new List<string>();
		public static ConfigurationBuilder Instance() { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id)
		{
			if (!ids.Contains(id))
				ids.Add(id);
			return this;
		}
	}

	public class ProductDefinition { public string id; }
	public class ProductMetadata { public string localizedPriceString, isoCurrencyCode; public decimal localizedPrice; }

	public class Product
	{
		public ProductDefinition definition;
		// Every product sells at the store's lowest price tier.
		public ProductMetadata metadata = new ProductMetadata { localizedPrice = 0.99m, isoCurrencyCode = "USD", localizedPriceString = "$0.99" };
		public string receipt { get { return UnityPurchasing.receipts.GetValueOrDefault(definition.id); } }
		public bool hasReceipt { get { return receipt != null; } }
	}

	public class PurchaseEventArgs { public Product purchasedProduct; }

	public class ProductCollection
	{
		public Product[] all;
		public Product WithID(string id) { return Array.Find(all, p => p.definition.id == id); }
	}

	public static class UnityPurchasing
	{
		// Receipts of owned products by product id.
		internal static readonly Dictionary<string, string> receipts = new Dictionary<string, string>();
		internal static bool payNext;
		static int transactions;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var products = new ProductCollection { all = builder.ids.Select(id => new Product { definition = new ProductDefinition { id = id } }).ToArray() };
			// This stub calls OnInitialized at once, while Unity IAP reports initialization later
			// and can call OnInitializeFailed, which this listener interface lacks.
			listener.OnInitialized(new Store { listener = listener, products = products });
		}

		// Test-only controls: the player already owns a product; the next purchase is paid.
		public static void SetOwned(string id) { Grant(id); }
		public static void PayNextPurchase() { payNext = true; }

		public static void Reset()
		{
			receipts.Clear();
			payNext = false;
			transactions = 0;
		}

		internal static void Grant(string id)
		{
			string order = "GPA." + (++transactions).ToString("D4");
			string json = JsonSerializer.Serialize(new { orderId = order, packageName = Application.identifier, productId = id, purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), purchaseState = 0 });
			// This signature is a SHA-256 digest of the purchase JSON, not an RSA signature from
			// Google Play as in a real receipt.
			string signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)));
			receipts[id] = JsonSerializer.Serialize(new { Store = "GooglePlay", TransactionID = order, Payload = JsonSerializer.Serialize(new { json, signature }) });
		}
	}

	class Store : IStoreController
	{
		internal IStoreListener listener;
		public ProductCollection products { get; internal set; }

		public void InitiatePurchase(string productId)
		{
			Product product = products.WithID(productId);
			if (!UnityPurchasing.payNext)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			UnityPurchasing.payNext = false;
			UnityPurchasing.Grant(productId);
			// This stub ignores the returned result, while in Unity IAP a Pending result keeps the
			// purchase open until it is confirmed.
			listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
		}
	}

	public static class MiniJson
	{
		// Objects become Dictionary<string, object>, arrays List<object>; bad JSON gives null.
		public static object JsonDecode(string json)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return Read(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
