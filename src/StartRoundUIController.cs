/*
 * Holds only an inspector-assigned reference, fppTimer, and has no behaviour of its own.
 */
using UnityEngine;

public class StartRoundUIController : MonoBehaviour {
    public GameObject fppTimer;
}
