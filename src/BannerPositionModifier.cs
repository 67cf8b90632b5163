/*
 * Moves a UI element between its normal layout and a banner layout, either by swapping a layout
 * group's padding or by setting an anchored position. Each instance registers with
 * BannerRemoteSetting, which calls SetPosition again on every remote update.
 * BannerRemoteSetting.instance must therefore exist before this Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class BannerPositionModifier : MonoBehaviour
{
    [SerializeField]
    bool testIphoneXUI;

    [SerializeField]
    bool noIphoneAdjustment;

    [SerializeField]
    int iPhoneXOffsetBottom = 50;

    public enum PositionType
    {
        position,
        padding
    }
    
    [SerializeField]
    PositionType positionType;

    [Header("Padding Settiings")]
    [SerializeField]
    RectOffset bannerPadding;
    
    [Header("Position Settings")]
    [SerializeField]
    Vector2 bannerPosition;

    RectOffset currentPadding;
    Vector3 currentPosition;

    HorizontalOrVerticalLayoutGroup layoutGroup;
    RectTransform rectTransform;

    bool iPhoneX;

    void Start()
    {
        BannerRemoteSetting.instance.AddModifier(this);

        if(positionType == PositionType.padding)
        {
            layoutGroup = GetComponent<HorizontalOrVerticalLayoutGroup>();
            // The padding found here is kept as the no-banner layout that SetPosition(false)
            // restores.
            currentPadding = layoutGroup.padding;
            // iPhoneX is never set, so this extra offset does not apply.
            if (iPhoneX)
            {
                currentPadding.bottom += iPhoneXOffsetBottom;
                bannerPadding.bottom += iPhoneXOffsetBottom;
            }
            
        }
        else
        {
            rectTransform = GetComponent<RectTransform>();
            // The starting anchored position is likewise the no-banner position.
            currentPosition = rectTransform.anchoredPosition;
        }
        
        // Applies the current flag at once; it stays false until BannerRemoteSetting receives its
        // first remote update.
        SetPosition(BannerRemoteSetting.instance.BannerEnabled());
    }

    public void SetPosition(bool isBanner)
    {
        if(isBanner)
        {
            if (positionType == PositionType.padding)
            {                
                layoutGroup.padding = bannerPadding;
            }
            else
            {
                rectTransform.anchoredPosition = bannerPosition;
            }
        }
        else
        {
            if (positionType == PositionType.padding)
            {
                layoutGroup.padding = currentPadding;
            }
            else
            {
                rectTransform.anchoredPosition = currentPosition;
            }
        }
    }

}
