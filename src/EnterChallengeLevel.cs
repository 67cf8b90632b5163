/*
 * Sets one challenge-level button from saved progress for its challenge type: the next level to
 * play gets a border and a click handler, later levels get no handler, and passed levels stay
 * enterable, the latest one playing its unlock animation once. EnterLevel starts the level and
 * closes the level select.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Prime31;

public class EnterChallengeLevel : MonoBehaviour {

    [SerializeField]
    private GameObject levelPrefab;
    private ChallengeModePrefab levelData;

    private Animator m_anim;

    [SerializeField]
    private GameObject unlockedBorder;

    [SerializeField]
    private GameObject timer;

    [SerializeField]
    public challengeTypes challengeType = challengeTypes.FloorIsLava;

    public static Dictionary<challengeTypes, bool> ShouldPlayUnlockAnim = new Dictionary<challengeTypes, bool>();
    public static bool ShouldShowOnReload = false;

    public static void Init() {
        // Starting at 1 gives entries only to values from the second up to, not including, size;
        // keys already present are kept.
        for(int i = 1; i < (int)challengeTypes.size; ++i) {
            if (!ShouldPlayUnlockAnim.ContainsKey((challengeTypes)i)) {
                ShouldPlayUnlockAnim.Add((challengeTypes)i, false);
            }
        }
    }

    private void Awake() {
        m_anim = GetComponent<Animator>();
        levelData = levelPrefab.GetComponent<ChallengeModePrefab>();
    }

    public void EnterLevel() {
        AudioController.Play("UI_Select");

        AdManager.NextInterstitial = AdManager.NextInterstitial.AddSeconds(5);
        GameController.instance.StartChallengeLevel(levelPrefab);
        ChallengeModeLevelSelect.DisableAll();
    }

    public void SkipPrompt() {
        UIHandler.instance.AdventSkipUI.SetActive(true);
    }

    private void OnEnable() {
        RefreshButtonStates();
    }

    private void Update() {
        if (EventSystem.current.IsPointerOverGameObject(0) || EventSystem.current.IsPointerOverGameObject()) {
            GameController.InputConsumed = true;
        }
    }

    public void RefreshButtonStates() {
        // The key is the type name with its first letter upper-cased plus Challenge, e.g.
        // FloorIsLava gives FloorIsLavaChallenge; unsaved progress counts as level 1.
        string challengeKey = (char.ToUpper(challengeType.ToString()[0]) + challengeType.ToString().Substring(1) + "Challenge");

        int levelToAllow = PlayerPrefs.GetInt(challengeKey, 1);
        // Clearing first keeps repeated enables from stacking EnterLevel handlers; the locked
        // branch leaves none.
        GetComponent<Button>().onClick.RemoveAllListeners();
        timer.gameObject.SetActive(false);
        if (levelToAllow == levelData.levelID) {
            m_anim.Play("Idle");
            unlockedBorder.SetActive(true);
            GetComponent<Button>().onClick.AddListener(EnterLevel);
        }
        else if (levelToAllow < levelData.levelID) {
            m_anim.Play("Idle");
            unlockedBorder.SetActive(false);
        }
        else if(levelToAllow > levelData.levelID) {
            // The lastViewedUnlock key defaults to levelToAllow - 1 and is then set to
            // levelToAllow, so the unlock animation plays once; e.g. allowed 3, level 2, key
            // unset: it plays and the key becomes 3, and later refreshes show Unlocked_Idle.
            if(levelData.levelID == levelToAllow - 1 && PlayerPrefs.GetInt(challengeKey + "_lastViewedUnlock", levelToAllow - 1) == levelToAllow -1) {
                m_anim.Play("Idle");
                ShouldPlayUnlockAnim[challengeType] = false;
                StartCoroutine(playUnlockAnimAfter(1));
                PlayerPrefs.SetInt(challengeKey + "_lastViewedUnlock", levelToAllow);
            }
            else {
                m_anim.Play("Unlocked_Idle");
            }
            
            unlockedBorder.SetActive(false);
            GetComponent<Button>().onClick.AddListener(EnterLevel);
        }
    }

    IEnumerator playUnlockAnimAfter(float seconds) {
        yield return new WaitForSecondsRealtime(seconds);
        m_anim.Play("Unlock");
    }
}
