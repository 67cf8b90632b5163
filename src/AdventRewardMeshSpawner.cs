/*
 * Registers this reward mesh spawner under its challenge type, builds a child container at its own
 * transform, and makes the okay button end the run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdventRewardMeshSpawner : RewardMeshSpawner
{
    [SerializeField] challengeTypes myType = challengeTypes.FloorIsLava;
    public static Dictionary<challengeTypes, AdventRewardMeshSpawner> instances =
        new Dictionary<challengeTypes, AdventRewardMeshSpawner>();

    public Button okayButton;

    void Awake()
    {
        // A destroyed spawner's entry compares equal to null in Unity, so it is replaced; a live
        // entry is kept.
        if(instances.ContainsKey(myType))
        {
            if(instances[myType] == null)
                instances[myType] = this;
        }
        else
        {
            instances.Add(myType,this);
        }
        Locator = transform;
        parentObject = new GameObject();
        parentObject.transform.SetParent(Locator, false);
        parentObject.transform.localPosition = Vector3.zero;

        okayButton.onClick.AddListener(() =>
        {
            ChallengeModePrefab.quitting = true;
            GameController.instance.Die();
        });
    }
}
