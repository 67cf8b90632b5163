/*
 * Singleton holding the remote banner flag. On each remote settings update it reads
 * BannerAdsEnabled, repositions every registered BannerPositionModifier, then asks AdManager to
 * show or remove the banner.
 */
using System.Collections.Generic;
using UnityEngine;

public class BannerRemoteSetting : MonoBehaviour
{
    public static BannerRemoteSetting instance;

    /// <summary>
    /// Stays false until the first remote update arrives, so banners start off.
    /// </summary>
    bool bannerOn;

    List<BannerPositionModifier> bannerPositionModifiers = new List<BannerPositionModifier>();

    void Awake()
    {
        if(!instance)
            instance = this;
        else
            Destroy(this);
    }

    // Use this for initialization
    void Start()
    {
        RemoteSettings.Updated += UpdateRemoteSettings;
    }

    void OnDestroy()
    {
        RemoteSettings.Updated -= UpdateRemoteSettings;
    }

    private void UpdateRemoteSettings()
    {
        bannerOn = RemoteSettings.GetBool("BannerAdsEnabled");
        UpdateUI();
        // ShowBannerAd removes the banner when noAds is set; otherwise it shows the banner at the
        // bottom only while this flag is on.
        AdManager.ShowBannerAd();
    }

    public bool BannerEnabled()
    {
        return bannerOn;
    }

    public void IsBannerOn()
    {
        if (BannerEnabled())
        {
            Debug.Log("Remote Settings Works");
        }
        else
        {
            Debug.Log("Banner Off");
        }
    }


    public void UpdateUI()
    {
        if (bannerPositionModifiers.Count == 0)
            return;

        for (int i = 0; i < bannerPositionModifiers.Count; i++)
        {
            bannerPositionModifiers[i].SetPosition(bannerOn);
        }
    }

    public void AddModifier(BannerPositionModifier bannerPositionModifier)
    {
        bannerPositionModifiers.Add(bannerPositionModifier);
    }

}
