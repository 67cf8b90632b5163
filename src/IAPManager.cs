/*
 * Each public call runs Init first, which builds the store configuration only when there is no
 * controller yet or the controller lacks the asked-for id. StoreListener stores the controller
 * once the store is initialised, and sends purchase results to the callbacks saved by the latest
 * BuyProduct.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Wraps Unity IAP. The store is initialised on first use with every product the game sells, and
/// again if asked about a product it was not given.
/// </summary>
public static class IAPManager
{
	static IStoreController controller;
	static Action<string> successCallback;
	static Action<string> failCallback;

	public static void BuyProduct(string id, Action<string> onSuccess, Action<string> onFail)
	{
		Init(id);
		// The callbacks are static, so a second BuyProduct replaces the first call's callbacks.
		successCallback = onSuccess;
		failCallback = onFail;
		controller.InitiatePurchase(id);
	}

	public static string GetCostText(string id)
	{
		Init(id);
		return controller.products.WithID(id).metadata.localizedPriceString;
	}

	/// <summary>
	/// Calls onRestored once for each product the store says is owned.
	/// </summary>
	public static void RestoreTransactions(Action<string> onRestored)
	{
		// Any known id serves here; it only makes sure the store is configured.
		Init("cityropes_remove_ads");
		foreach (Product product in controller.products.all)
			if (product.hasReceipt)
				onRestored(product.definition.id);
	}

	public static string GetProductIDFromCharacterName(string name)
	{
		// "Avocado on Toast" becomes "cityropes_avocado_on_toast".
		return "cityropes_" + name.ToLower().Replace(' ', '_');
	}

	static void Init(string id)
	{
		if (controller != null && controller.products.WithID(id) != null)
			return;

		ConfigurationBuilder builder = ConfigurationBuilder.Instance();
		builder.AddProduct("cityropes_remove_ads");
		builder.AddProduct("cityropes_first_purchase_package");
		foreach (SkinInfo skin in PlayerController.instance.skinInfo)
			builder.AddProduct(GetProductIDFromCharacterName(skin.name));
		// The asked-for id is added too, so an id outside the fixed list and skins is still
		// configured.
		builder.AddProduct(id);
		UnityPurchasing.Initialize(new StoreListener(), builder);
	}

	class StoreListener : IStoreListener
	{
		public void OnInitialized(IStoreController storeController)
		{
			controller = storeController;
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			ProductMetadata metadata = args.purchasedProduct.metadata;
			// Invariant culture writes a price of 0.99 as "0.99" whatever the device locale.
			AppsFlyerManager.ValidateRecipt(args, metadata.localizedPrice.ToString(CultureInfo.InvariantCulture), metadata.isoCurrencyCode);
			AppsFlyerManager.RegisterRepeatPurchase();
			successCallback(args.purchasedProduct.definition.id);
			// Complete tells Unity IAP the purchase is finished and need not be sent again.
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			Debug.Log("Purchase of " + product.definition.id + " failed: " + reason);
			failCallback(product.definition.id);
		}
	}
}
