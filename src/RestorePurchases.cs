/*
 * Handles each restored product ID by matching it against every skin's product ID, then unlocking
 * and saving any matching skin. The remove-ads ID and the first purchase package ID both set
 * noAds, and the package also unlocks three skins.
 */
using UnityEngine;
using UnityEngine.UI;


public class RestorePurchases : MonoBehaviour
{
	public void RestoreClick()
	{
		IAPManager.RestoreTransactions(RestorePurchase);
	}

	void RestorePurchase(string product_ID)
	{
		for (int i = 0; i < PlayerController.instance.skinInfo.Length; i++)
		{
			var productID =
				IAPManager.GetProductIDFromCharacterName(PlayerController.instance.skinInfo[i].name);

			if (productID.Equals(product_ID))
			{
				SkinManager.UnlockChar(PlayerController.instance.skinInfo[i]);
				SkinManager.SavePurchases();
				PlayerController.instance.RemoveCharacterFromUnlockables(i);
			}
		}

		if (product_ID.Equals("cityropes_remove_ads"))
		{
			PlayerPrefs.SetInt("noAds", 1);
		}

		if (product_ID.Equals("cityropes_first_purchase_package"))
		{
			SkinManager.UnlockChar("Avocado on Toast");
			SkinManager.UnlockChar("Croczilla and Royal Ape");
			SkinManager.UnlockChar("Coffee Cups");
			// HasFPP, set just below, limits the 3000 coin grant to the first restore of this
			// package.
			if (PlayerPrefs.GetInt("HasFPP", 0) == 0)
			{
				GameController.instance.CoinParam += 3000;
				PlayerController.instance.coinsCollectedThisRound -=  3000;
			}

			PlayerPrefs.SetInt("noAds", 1);
			PlayerPrefs.SetInt("HasFPP", 1);
			SkinManager.SavePurchases();
		}

		// The popup is shown for every restored ID, whether it matched or not.
		UIPopup.DisplayTextSingleButton("Purchase Complete", "Okay", null);
	}
}
