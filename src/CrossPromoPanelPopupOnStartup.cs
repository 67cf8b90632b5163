/*
 * Opens the promo panel after a bundle becomes current, but not on the first chance. Start
 * subscribes to the loader's localBundleSetEvent, so the loader singleton must already exist. The
 * first event that arrives with the promo enabled unsubscribes and starts a coroutine that waits
 * for CanShowPopups.
 */
using UnityEngine;
using System.Collections;

public class CrossPromoPanelPopupOnStartup : MonoBehaviour {
    void Start()
    {
        CrossPromoBundleLoader.inst.logging.Log("[CROSSPROMO] CrossPromoPanelPopupOnStart adding to OpenPanelIfNecessary event delegate");
        CrossPromoBundleLoader.inst.localBundleSetEvent -= OpenPanelWhenPossible;
        CrossPromoBundleLoader.inst.localBundleSetEvent += OpenPanelWhenPossible;
    }

    void OpenPanelWhenPossible()
    {
        if (CrossPromoBundleLoader.inst.IsCrossPromoEnabled() == true)
        {
            StartCoroutine(OpenPanelWhenAllowed());
            CrossPromoBundleLoader.inst.localBundleSetEvent -= OpenPanelWhenPossible;
        }
    }

    IEnumerator OpenPanelWhenAllowed()
    {
        while (CrossPromoBundleLoader.inst.CanShowPopups() == false)
            yield return null;

        CrossPromoBundleLoader.inst.logging.Log("[CROSSPROMO] Checking whether to popup panel - CrossPromoPopUp.instance exists = '" + (CrossPromoPopUp.instance != null) + "', crossPromoPanel = '" + PlayerPrefs.GetInt("CrossPromoPanel") + "', panelShownOnce = '...");

        // The panel shows only when the remote flag is 1 and an earlier run has set
        // AfterFirstRound; otherwise that flag is set and saved, so the panel can appear on a
        // later run at the earliest.
        if(CrossPromoPopUp.instance != null && PlayerPrefs.GetInt("CrossPromoPanel") == 1 && PlayerPrefs.GetInt("AfterFirstRound") == 1)
        {
            CrossPromoBundleLoader.inst.logging.Log("[CROSSPROMO] ...Showing panel now!");
            CrossPromoPopUp.instance.ShowPromoPanel();
        }
        else
        {
            CrossPromoBundleLoader.inst.logging.Log("[CROSSPROMO] ...setting panel to show next time.");
            PlayerPrefs.SetInt("AfterFirstRound", 1);
            PlayerPrefs.Save();
        }
    }
}
