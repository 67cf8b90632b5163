using System;
using UnityEngine;

/// <summary>
/// Holds the game state and the coin balance, and runs the round flow: a tap at the start-of-round
/// screen starts play, Die ends the round, and Die again leads to the next start-of-round screen.
/// </summary>
public class GameController : MonoBehaviour {

    public static GameController instance = null;
    public static GameStates currentState = GameStates.MAIN_MENU;
    // Set by UI under the pointer during Update; a tap is ignored while set. Cleared each frame.
    public static bool InputConsumed;
    public static bool iOS11Device = false;
    public static int totalRoundsPlayed;

    private GameObject challengeLevel;

    public int CoinParam {
        get { return PlayerPrefs.GetInt("Coins"); }
        set { PlayerPrefs.SetInt("Coins", value); }
    }

    private void Awake() {
        instance = this;
    }

    private void Start() {
        EnterChallengeLevel.Init();
    }

    // Runs after every Update, so the UI has already had the chance to consume the tap.
    private void LateUpdate() {
        if (Input.GetMouseButtonDown(0) && !InputConsumed && currentState == GameStates.SOR) {
            // Round values start afresh here, so a purchase made before the round keeps its coins.
            PlayerController.instance.ResetRound();
            // The distance bar starts again from the saved high score (Start set it up for the first round).
            if (Distance.Inst) Distance.Inst.Init();
            currentState = GameStates.PLAYING;
        }
        InputConsumed = false;
    }

    public void Die() {
        if (ChallengeModePrefab.quitting) {
            // Leaving a finished challenge level allows the next one of its type.
            ChallengeModePrefab level = challengeLevel.GetComponent<ChallengeModePrefab>();
            string challengeKey = char.ToUpper(level.challengeType.ToString()[0]) + level.challengeType.ToString().Substring(1) + "Challenge";
            if (level.levelID + 1 > PlayerPrefs.GetInt(challengeKey, 1)) {
                PlayerPrefs.SetInt(challengeKey, level.levelID + 1);
            }
            EnterChallengeLevel.ShouldPlayUnlockAnim[level.challengeType] = true;
            Destroy(challengeLevel);
            ChallengeModePrefab.quitting = false;
            currentState = GameStates.SOR;
        }
        else if (currentState == GameStates.PLAYING) {
            // A challenge level left unfinished goes, and nothing is recorded for it.
            if (challengeLevel) Destroy(challengeLevel);
            PlayerController player = PlayerController.instance;
            CoinParam += player.coinsCollectedThisRound;
            int score = (int)player.score;
            if (score > PlayerPrefs.GetInt("HighScore")) {
                PlayerPrefs.SetInt("HighScore", score);
            }
            int metres = Distance.Inst ? (int)(score / Distance.Inst.milstoneScale) : score;
            if (metres > PlayerPrefs.GetInt("Distance")) {
                PlayerPrefs.SetInt("Distance", metres);
            }
            AppsFlyerManager.AppsflyerDeath();
            if (DateTime.Now > AdManager.NextInterstitial) {
                AdManager.ShowIntersitialAd();
                AdManager.NextInterstitial = DateTime.Now.AddSeconds(RemoteSync.InterstitialCooldown);
            }
            PlayerPrefs.Save();
            currentState = GameStates.EOR;
        }
        else if (currentState == GameStates.EOR) {
            totalRoundsPlayed++;
            currentState = GameStates.SOR;
        }
    }

    public void StartChallengeLevel(GameObject prefab) {
        challengeLevel = Instantiate(prefab);
        currentState = GameStates.PLAYING;
    }
}
