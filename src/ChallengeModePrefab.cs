using UnityEngine;

/// <summary>
/// On the root of a challenge level. quitting is set when the player leaves the level from its
/// reward screen, so that GameController.Die records the level as done.
/// </summary>
public class ChallengeModePrefab : MonoBehaviour {

    public static bool quitting;

    public int levelID;
    public challengeTypes challengeType;
}
