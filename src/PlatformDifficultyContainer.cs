/*
 * Holds the score range in which a group of platforms and transitions may spawn.
 */
using UnityEngine;

[System.Serializable]
public class PlatformDifficultyContainer {
	public float startSpawningScore;
	public float stopSpawningScore;
	[System.NonSerialized]
	public bool isSpawned;
	public GameObject[] junglePlatforms;
	public TransitionArea[] transitions;
}
