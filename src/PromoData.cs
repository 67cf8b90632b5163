/*
 * Describes one promoted app: the sprite asset names for each popup layout, its store identifiers
 * and its platform flags. CrossPromoPopUp loads the sprites by these names. The platform helpers
 * read only the Android fields.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;

[Serializable]
public class PromoData
{
    [ObjectName(typeof(Sprite))]
    public string bannerSprite;
    [ObjectName(typeof(Sprite))]
    public string promoPanelSprite;
    [ObjectName(typeof(Sprite))]
    public string smallIconSprite;

    [Header("Name is only used for sorting and display in editor.")]
    public string appName = "GAMENAME";

    public bool android;

    public string iOSBundleID = "com.sysalio.APP";
    public string appleID = "#############";

    public string androidBundleID = "com.sysalio.APP";

    public bool forcedPromotion = false;

    public bool iOS = true;

    public PromoData() {}

    /// <summary>
    /// UpdateBundleInfo compares this value with the running app's identifier to drop
    /// self-promotion.
    /// </summary>
    public string GetPlatformDependantBundleID()
    {
        return androidBundleID;
    }

    public string GetPlatformDependantURL()
    {
        return "";
    }

    /// <summary>
    /// Entries for which this returns false are removed by UpdateBundleInfo.
    /// </summary>
    public bool GetPlatformSupport()
    {
        return android;
    }
}
