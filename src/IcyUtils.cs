/*
 * Finds the PlayerController on an object or one of its ancestors.
 */
using UnityEngine;

public static class IcyUtils {

    public static PlayerController GetPlayerScript(GameObject obj) {
        // Searching upward lets a collider on a child of the player still find the player's
        // controller.
        return obj.GetComponentInParent<PlayerController>();
    }
}
