using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player: runs right while playing (standing in for the swinging), scores the furthest x
/// reached, picks up coins, and keeps the list of characters still to unlock.
/// </summary>
public class PlayerController : MonoBehaviour {

    public static PlayerController instance = null;

    public SkinInfo[] skinInfo;
    public int coinsCollectedThisRound;
    public float score;

    [SerializeField]
    private float runSpeed = 10f;

    // Indexes into skinInfo of the characters still to unlock.
    private List<int> unlockables = new List<int>();
    // Coins picked up this round, turned back on when the next round resets.
    private List<GameObject> coinsTaken = new List<GameObject>();
    private Vector3 startPosition;

    private void Awake() {
        instance = this;
        startPosition = transform.position;
        EndOfRound.characterUnlocks = PlayerPrefs.GetInt("TotalUnlocks");
        for (int i = 0; i < skinInfo.Length; i++) {
            if (!SkinManager.IsUnlocked(skinInfo[i].name) && skinInfo[i].rarity != RarityLevel.NON_UNLOCKABLE
                && skinInfo[i].rarity != RarityLevel.HIDDEN) {
                unlockables.Add(i);
            }
        }
    }

    private void Update() {
        if (GameController.currentState == GameStates.PLAYING) {
            transform.position += Vector3.right * runSpeed * Time.deltaTime;
            score = Mathf.Max(score, transform.position.x);
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Coin") && GameController.currentState == GameStates.PLAYING) {
            coinsCollectedThisRound++;
            other.gameObject.SetActive(false);
            coinsTaken.Add(other.gameObject);
        }
    }

    public void ResetRound() {
        coinsCollectedThisRound = 0;
        coinsTaken.ForEach(coin => coin.SetActive(true));
        coinsTaken.Clear();
        score = 0;
        transform.position = startPosition;
    }

    public bool AllCharactersUnlocked() {
        return unlockables.Count == 0;
    }

    public int NumRemainingCharactersToUnlock() {
        return unlockables.Count;
    }

    public void RemoveCharacterFromUnlockables(int skinIndex) {
        unlockables.Remove(skinIndex);
    }

    /// <summary>
    /// Unlocks a random remaining character of the rarity, or of any rarity when none of it is left.
    /// </summary>
    public void Unlock(RarityLevel rarity, bool showPopup) {
        List<int> pool = unlockables.FindAll(i => skinInfo[i].rarity == rarity);
        if (pool.Count == 0) {
            pool = unlockables;
        }
        int skinIndex = pool[Random.Range(0, pool.Count)];
        SkinManager.UnlockChar(skinInfo[skinIndex]);
        SkinManager.SavePurchases();
        RemoveCharacterFromUnlockables(skinIndex);
        EndOfRound.characterUnlocks++;
        PlayerPrefs.SetInt("TotalUnlocks", EndOfRound.characterUnlocks);
        if (showPopup) {
            UIPopup.DisplayTextSingleButton("You unlocked " + skinInfo[skinIndex].name + "!", "Okay");
        }
    }

    public void KillBothPlayers(string reason) {
        // Only a player still in the round can die; a later kill would pass Die on to the next round.
        if (GameController.currentState != GameStates.PLAYING) return;
        Debug.Log(reason);
        GameController.instance.Die();
    }
}
