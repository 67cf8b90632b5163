/*
 * Holds scene-set references to other UI components, reachable through the static instance.
 */
using UnityEngine;

public class MonkeyUIController : MonoBehaviour {

    public static MonkeyUIController instance = null;

    public StartRoundUIController startRoundUIController;
    public GameObject tripleCoinsPopup;
    public SpinWheel spinWheel;

    private void Awake() {
        instance = this;
    }
}
