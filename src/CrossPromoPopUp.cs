/*
 * Shows cross-promotion popups for other apps in three layouts: one icon, one panel, or a row of
 * banners. The promo list is a PromoDataObject taken from the asset bundle that
 * CrossPromoBundleLoader holds, and UpdateBundleInfo filters it. Each Show method draws a
 * weighted-random entry, loads that entry's sprite from the bundle and wires a button to open a
 * tracking link. Every loaded sprite is recorded in loadedObjects so that ClosePopup can hide all
 * windows, clear the images and unload the sprites. gameDataObj must be set before any Show call,
 * and nothing is shown unless the loader's CanShowPopups returns true.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Object = UnityEngine.Object;
using UnityEngine.Analytics;

public class CrossPromoPopUp : MonoBehaviour
{
    /// <summary>
    /// The layout that is on screen; its name is also sent as the ad-set value of the tracking
    /// link.
    /// </summary>
    public enum PopupTypes
    {
        None,
        TripleWindow,
        PanelWindow,
        Icon
    }

    /// <summary>
    /// Each Awake overwrites this, so it refers to the most recently awakened popup.
    /// </summary>
    public static CrossPromoPopUp instance = null;

    public enum PromoCSVFormat
    {
        AppleID,
        AndroidBundleID,
        iOSBundleID,
        BannerTexture,
        PanelTexture,
        IconTexture,
        iOSSupported,
        AndroidSupported,
        Force
    }

    /// <summary>
    /// None while nothing is showing; each Show method sets it after activating its window, and
    /// ClosePopup resets it.
    /// </summary>
    public PopupTypes currentPopupType { get; private set; }

    [Header("Triple Window")]

    [SerializeField]
    GameObject tripleWindow;
    /// <summary>
    /// Each image needs a Button on the same GameObject, and the array length sets how many
    /// distinct promos the banner row needs.
    /// </summary>
    [SerializeField]
    Image[] tripleImages;

    [Header("Panel Window")]

    [SerializeField]
    GameObject panelWindow;
    [SerializeField]
    Image panelImage;
    [SerializeField]
    Button panelButton;

    [Header("Icon Window")]

    [SerializeField]
    GameObject iconWindow;
    [SerializeField]
    Image iconImage;
    [SerializeField]
    Button iconButton;

    /// <summary>
    /// Null until UpdateBundleInfo runs, and every Show method dereferences it.
    /// </summary>
    PromoDataObject gameDataObj;

    /// <summary>
    /// Show calls add to this list and only ClosePopup empties it, so showing again without closing
    /// keeps adding sprites.
    /// </summary>
    List<UnityEngine.Object> loadedObjects = new List<Object>();

    void Awake()
    {
        instance = this;

        // Without an EventSystem in the scene, the popup buttons would get no clicks, so a bare
        // one with standalone input is created.
        if (EventSystem.current == null)
        {
            GameObject es = new GameObject();
            es.AddComponent<EventSystem>();
            es.AddComponent<StandaloneInputModule>();
        }

        // The promo data is loaded only if the loader already has a bundle; otherwise a caller
        // must pass the data to UpdateBundleInfo later.
        if ( CrossPromoBundleLoader.inst != null && CrossPromoBundleLoader.inst.currentBundle != null)
        {
            UpdateBundleInfo(CrossPromoBundleLoader.inst.currentBundle.LoadAsset<PromoDataObject>("PromoData"));
        }

        currentPopupType = PopupTypes.None;
    }

    /// <summary>
    /// Filters the given asset's list in place. It removes the entry whose bundle ID matches this
    /// app's identifier, so an app never promotes itself, and it removes entries that don't support
    /// the platform.
    /// </summary>
    public void UpdateBundleInfo(PromoDataObject _dataObj)
    {
        this.gameDataObj = _dataObj;

        int count = this.gameDataObj.adInfo.count;
        for (int i = 0; i < count; i ++)
        {
            // After RemoveAt the following entry shifts into slot i, so decrementing i and count
            // re-examines that slot and stops at the new end.
            if (Application.identifier == this.gameDataObj.adInfo.objects[i].GetPlatformDependantBundleID())
            {
                this.gameDataObj.adInfo.RemoveAt(i);
                count--;
                i --;

                continue;
            }

            // RemoveAt also rescales the remaining weightings to total 100. For example, 50/30/20
            // with index 0 removed becomes 60/40.
            if (!this.gameDataObj.adInfo.objects[i].GetPlatformSupport())
            {
                this.gameDataObj.adInfo.RemoveAt(i);
                count--;
                i--;

                continue;
            }
        }
    }

    public void ShowSmallIcon()
    {
        if (CrossPromoBundleLoader.inst.CanShowPopups() == false)
            return;

        int promoPanelIndex = 0;
        // This call picks the overload without excluded indices, so a forced option in the data
        // set wins over the random draw.
        PromoData selectedPromo = gameDataObj.adInfo.GetRandom(out promoPanelIndex);


        // The index is -1 when the draw passes all weightings, which can happen if they total less
        // than 100; the returned object is then only the fallback first entry.
        if (promoPanelIndex < 0)
        {
            Debug.LogError("No ad to show selected");
            Analytics.CustomEvent("Cross Promo No ad to show");

            return;
        }


        iconWindow.SetActive(true);
        currentPopupType = PopupTypes.Icon;


        Sprite spr = CrossPromoBundleLoader.inst.currentBundle.LoadAsset<Sprite>(selectedPromo.smallIconSprite);
        loadedObjects.Add(spr);
        iconImage.sprite = spr;
        iconImage.color = Color.white;

        // Old listeners are cleared so that repeated shows don't stack several link-opening
        // handlers on one button.
        iconButton.onClick.RemoveAllListeners();
        // currentPopupType is read when the button is clicked, not when the listener is added.
        iconButton.onClick.AddListener(delegate
        {
            OpenAppsflyer(selectedPromo.appleID, selectedPromo.androidBundleID, currentPopupType);
        });

    }

    /// <summary>
    /// Moves the icon window, then shows it. The position is applied even if CanShowPopups stops
    /// the show.
    /// </summary>
    public void ShowSmallIcon(Vector2 _position)
    {
        RectTransform rt = iconWindow.GetComponent<RectTransform>();
        rt.anchoredPosition = _position;
        ShowSmallIcon();
    }

    /// <summary>
    /// Applies the scale and then calls the position overload, so both are set before the icon is
    /// shown.
    /// </summary>
    public void ShowSmallIcon(Vector2 _position, Vector3 _scale)
    {
        RectTransform rt = iconWindow.GetComponent<RectTransform>();
        rt.localScale = _scale;
        ShowSmallIcon(_position);
    }

    public void RemoveSmallIcon()
    {
        // ClosePopup hides every window and unloads every loaded sprite, not just the icon.
        iconWindow.SetActive(false);
        ClosePopup();
    }

    public void ShowPromoPanel()
    {
        if (CrossPromoBundleLoader.inst.CanShowPopups() == false)
            return;

        int promoPanelIndex = 0;
        PromoData selectedPromo = gameDataObj.adInfo.GetRandom(out promoPanelIndex);


        if (promoPanelIndex < 0)
        {
            Debug.LogError("No ad to show selected");
            Analytics.CustomEvent("Cross Promo No ad to show");

            return;
        }

        panelWindow.SetActive(true);
        currentPopupType = PopupTypes.PanelWindow;

        Sprite spr = CrossPromoBundleLoader.inst.currentBundle.LoadAsset<Sprite>(selectedPromo.promoPanelSprite);
        loadedObjects.Add(spr);


        panelImage.sprite = spr;
        panelImage.color = Color.white;

        panelButton.onClick.RemoveAllListeners();
        panelButton.onClick.AddListener(delegate
        {
            OpenAppsflyer(selectedPromo.appleID, selectedPromo.androidBundleID, currentPopupType);
        });
    }

    /// <summary>
    /// Fills every banner image with a different promo, or shows nothing if not enough distinct
    /// entries can be drawn.
    /// </summary>
    public void ShowMultiPromoBanners()
    {
        if (CrossPromoBundleLoader.inst.CanShowPopups() == false)
            return;

        // With fewer entries than images the row could never be filled with distinct promos.
        if (gameDataObj.adInfo.count < tripleImages.Length)
            return;

        List<PromoData> promoAds = new List<PromoData>();
        List<int> promoAdIndices = new List<int>();
        int infLimit = 0;

        // Draws until every image has a promo. The attempt cap of 51 ends the loop if draws keep
        // failing to add anything.
        while (promoAds.Count < tripleImages.Length)
        {
            int promoPanelIndex = 0;
            // The forced option is ignored here, since it would return the same entry for every
            // slot, and indices already chosen are excluded from the draw.
            PromoData selectedPromo = gameDataObj.adInfo.GetRandom(out promoPanelIndex, true, promoAdIndices.ToArray());

            if (promoPanelIndex < 0)
            {
                Debug.LogError("No ad to show selected");
                Analytics.CustomEvent("Cross Promo No ad to show");

                return;
            }

            // The check compares references, so it skips an entry that was already picked.
            if (!promoAds.Contains(selectedPromo))
            {
                promoAds.Add(selectedPromo);
                promoAdIndices.Add(promoPanelIndex);
            }

            infLimit++;
            if (infLimit > 50)
            {
                break;
            }
        }

        // The cap was hit before enough distinct promos were found.
        if (promoAds.Count != tripleImages.Length)
            return;

        tripleWindow.SetActive(true);
        currentPopupType = PopupTypes.TripleWindow;

        for (int imageIndex = 0; imageIndex < tripleImages.Length; imageIndex++)
        {
            Button button = tripleImages[imageIndex].GetComponent<Button>();
            button.onClick.RemoveAllListeners();

            // The IDs are copied into variables local to this pass, so each button's listener
            // keeps its own promo's IDs.
            string bundleID = promoAds[imageIndex].androidBundleID;
            string appleID = promoAds[imageIndex].appleID;

            button.onClick.AddListener(delegate
            {
                OpenAppsflyer(appleID, bundleID, currentPopupType);
            });

            Sprite spr = CrossPromoBundleLoader.inst.currentBundle.LoadAsset<Sprite>(promoAds[imageIndex].bannerSprite);
            loadedObjects.Add(spr);
            tripleImages[imageIndex].sprite = spr;
            tripleImages[imageIndex].color = Color.white;
        }
    }

    /// <summary>
    /// Also used by RemoveSmallIcon. It is safe to call when nothing is showing.
    /// </summary>
    public void ClosePopup()
    {
        tripleWindow.SetActive(false);
        panelWindow.SetActive(false);
        iconWindow.SetActive(false);

        currentPopupType = PopupTypes.None;

        // Images drop their sprite references before the sprites are unloaded below.
        panelImage.sprite = null;
        iconImage.sprite = null;

        for (int imageIndex = 0; imageIndex < tripleImages.Length; imageIndex++)
        {
            tripleImages[imageIndex].sprite = null;
        }

        int loadCount = loadedObjects.Count;
        // The loop walks backwards so that RemoveAt doesn't shift entries that haven't been
        // visited yet.
        for (int i = loadCount - 1; i >= 0; i--)
        {
            Resources.UnloadAsset(loadedObjects[i]);
            loadedObjects.RemoveAt(i);
        }

        // This frees any bundle assets that are no longer referenced after the explicit unloads.
        Resources.UnloadUnusedAssets();

        for (int i = 0; i < 8; i++)
        {
            System.GC.Collect();
        }
    }

    /// <summary>
    /// Builds a tracking link that uses the AppsFlyer service and opens it through the OS. Campaign
    /// is the escaped product name, ad set is the popup type name, and the app ID slot takes the
    /// Android bundle ID.
    /// </summary>
    void OpenAppsflyer(string _appleID, string _androidID, PopupTypes _popupType)
    {
        string url = "https://app.appsflyer.com/{APPID}?pid=CrossPromo&c={CAMPAIGN}&af_adset={ADSET}";

        // The product name is URL-escaped because it can contain spaces or other characters that
        // aren't allowed in a query string.
        url = url.Replace("{CAMPAIGN}", UnityWebRequest.EscapeURL(Application.productName));
        url = url.Replace("{ADSET}", _popupType.ToString());

        url = url.Replace("{APPID}", _androidID);

        Application.OpenURL(url);
    }
}
