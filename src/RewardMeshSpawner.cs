using UnityEngine;

/// <summary>
/// Base of the reward spawners: where the reward mesh is placed, under parentObject.
/// </summary>
public class RewardMeshSpawner : MonoBehaviour {
    public Transform Locator;
    public GameObject parentObject;
}
