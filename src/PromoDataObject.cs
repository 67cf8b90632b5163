/*
 * Asset that holds the weighted promo list CrossPromoPopUp loads by name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "AdDataScriptable", order = 1)]
public class PromoDataObject : ScriptableObject
{
    public PromoDataProbabilitySet adInfo;

    public PromoDataObject() { }
}
