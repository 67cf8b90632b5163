/*
 * Presents a one-time purchase offer. Enabling it stores the offer's start time once, wires the
 * button to buy the package, and shows the package's price. A successful purchase unlocks three
 * skins, grants 3000 coins only the first time, and saves flags that hide the offer button and
 * turn off ads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FPPUI : MonoBehaviour {
	[SerializeField] private Button purchaseButton;
	public static int FPPStartTime = 0;

	private void OnEnable() {
		FPPStartTime = PlayerPrefs.GetInt("FPPTime");

		// Zero means no start time is stored yet. After a purchase the key holds 1, so the start
		// time is never reset.
		if (FPPStartTime == 0){
			FPPStartTime = (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1).ToUniversalTime())).TotalSeconds;
			UIHandler.FPPStartTime = FPPStartTime;
			PlayerPrefs.SetInt("FPPTime", FPPStartTime);
			PlayerPrefs.Save();
		}

		// Cleared first so that repeated enables don't stack duplicate purchase listeners.
		purchaseButton.onClick.RemoveAllListeners();

		purchaseButton.onClick.AddListener(() => {
			IAPManager.BuyProduct("cityropes_first_purchase_package", PurchaseSuccess, PurchaseFailed);
		});
		
		purchaseButton.GetComponentInChildren<Text>().text = IAPManager.GetCostText("cityropes_first_purchase_package");
	}

	private void PurchaseSuccess(string _productID){
		SkinManager.UnlockChar("Avocado on Toast");
		SkinManager.UnlockChar("Croczilla and Royal Ape");
		SkinManager.UnlockChar("Coffee Cups");
		
		if (PlayerPrefs.GetInt("HasFPP", 0) == 0){
			GameController.instance.CoinParam += 3000;
			PlayerController.instance.coinsCollectedThisRound -= 3000;
		}

		PlayerPrefs.SetInt("FPPTime", 1);
		PlayerPrefs.SetInt("noAds", 1);
		PlayerPrefs.SetInt("HasFPP", 1);
		SkinManager.SavePurchases();
		UIHandler.instance.FPP_SOR_Button.SetActive(false);
		PlayerPrefs.Save();

		UIPopup.DisplayTextSingleButton("Purchase successful!", "Okay", null);
	}

	private void PurchaseFailed(string _productID){
		UIPopup.DisplayTextSingleButton("Purchase Failed", "Okay", null);
	}

	public void NoThanks(){
		MonkeyUIController.instance.startRoundUIController.fppTimer.SetActive(true);
	}
}
