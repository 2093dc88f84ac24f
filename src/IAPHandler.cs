using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Store listener for the one non-consumable "remove_ads" product. removeAdsPurchased comes only from
/// the store: the product's receipt at initialization, or a successful purchase or restore.
/// iapCallback runs after every purchase or restore outcome.
/// </summary>
public class IAPHandler : MonoBehaviour, IStoreListener
{
	public const string removeAdsId = "remove_ads";

	public bool removeAdsPurchased;
	public Action iapCallback;
	public SettingsPanelController settingsPanel;

	IStoreController controller;
	IExtensionProvider extensions;

	void Start()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(removeAdsId, ProductType.NonConsumable);
		UnityPurchasing.Initialize(this, builder);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		this.extensions = extensions;
		removeAdsPurchased = controller.products.WithID(removeAdsId).hasReceipt;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("IAP initialization failed: " + error.ToString());
	}

	public void purchaseRemoveAds()
	{
		if (controller == null)
		{
			Debug.Log("IAP not initialized, purchase not started");
			onComplete();
			return;
		}
		controller.InitiatePurchase(removeAdsId);
	}

	/// <summary>
	/// Restored purchases arrive through ProcessPurchase before the restore callback.
	/// </summary>
	public void RestorePurchases()
	{
		if (extensions == null)
		{
			Debug.Log("IAP not initialized, restore not started");
			onComplete();
			return;
		}
		extensions.GetExtension<IAppleExtensions>().RestoreTransactions(onRestoreFinished);
	}

	void onRestoreFinished(bool success)
	{
		Debug.Log("IAP restore finished: " + (success ? "success" : "failed"));
		onComplete();
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		if (args.purchasedProduct.definition.id == removeAdsId)
		{
			Debug.Log("IAP purchased: " + removeAdsId);
			removeAdsPurchased = true;
			settingsPanel.updateNoAdsPurchased();
		}
		onComplete();
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log("IAP purchase of " + product.definition.id + " failed: " + failureReason.ToString());
		onComplete();
	}

	void onComplete()
	{
		if (iapCallback != null)
		{
			iapCallback();
		}
	}
}
