/*
 * Keeps a static list of every ChallengeModeLevelSelect that has woken, so DisableAll can hide all
 * such screens at once, wherever they are.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChallengeModeLevelSelect : MonoBehaviour {

    static List<ChallengeModeLevelSelect> screens = new List<ChallengeModeLevelSelect>();

    private void Awake() {
        screens.Add(this);
    }

    /// <summary>
    /// Drops destroyed entries before the loop, so SetActive is never called on them.
    /// </summary>
    public static void DisableAll() {
        // Destroyed screens compare equal to null.
        screens.RemoveAll(s => s == null);
        for (int i = 0; i < screens.Count; i++) {
            screens[i].gameObject.SetActive(false);
        }
    }
}
