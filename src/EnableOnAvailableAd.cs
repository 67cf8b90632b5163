/*
 * On each enable, turns every assigned object on if an incentivized ad is available and off
 * otherwise, skipping empty slots.
 */
using UnityEngine;

public class EnableOnAvailableAd : MonoBehaviour {

    [SerializeField]
    private GameObject[] effectedObjects;

    private void OnEnable() {
        bool state = AdManager.IncentivizedAdAvaialable();
        for(int i = 0; i < effectedObjects.Length; ++i) {
            if(effectedObjects[i] != null) {
                effectedObjects[i].SetActive(state);
            }
        }
    }
}
