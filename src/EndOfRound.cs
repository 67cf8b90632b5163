/*
 * Runs the end-of-round screen. OnEnable sets the locked look of the unlock, wheel, jackpot and
 * share buttons from coins, ad availability and saved times and animates the sliders; OnDisable
 * lowers the saved jackpot counter by one, so each shown round charges it. A rewarded ad through
 * Yes multiplies the round's coins and restarts the counter, UnlockRandomCharacter spends coins on
 * a rarity-weighted unlock, and GiveFreeCoins pays a share reward a day apart.
 */
using Prime31;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class EndOfRound : MonoBehaviour {

    public static EndOfRound instance = null;

    public Slider jackPotSlider;
    public Slider coinSlider;
    public Slider wheelSpinSlider;
    public Text txtWheelSpinTimer;
    public Button jackPotButton;

    /// <summary>
    /// Rounds left before the jackpot opens; read from JackpotTurns on enable, then lowered,
    /// clamped to 0..turnsBetweenJackpot and saved on disable.
    /// </summary>
    private int turnsUntilJackpot;
    public int turnsBetweenJackpot = 10;
    public GameObject jackPotPanel;
    public Text jackPotResultText;
    public Text addedCoinsResultText;
    public Text[] gameOverText;
    public GameObject multiplierObject;
    public GameObject scrollRectContents;
    public ScrollRect scroll;
    public Button unlockCharButton;
    public Button spinWheelButton;

    [SerializeField]
    private Text[] MultiplierTextContainers;

    [SerializeField]
    private Text CollectedCoins;

    [SerializeField]
    private Text unlockCharCost;

    public GameObject freeCoinShareContents;
    public Button shareButton;
    
    /// <summary>
    /// Saved to TotalUnlocks on enable and compared with rarityUnlocks to limit which tiers can be
    /// rolled.
    /// </summary>
    public static int characterUnlocks = 0;
    /// <summary>
    /// Parallel to unlockChance and indexed by RarityLevel: tier i can be rolled only once
    /// characterUnlocks reaches rarityUnlocks[i].
    /// </summary>
    public int[] rarityUnlocks;
    /// <summary>
    /// Cumulative cutoffs for a 0..100 roll: the first tier whose cutoff exceeds the roll wins.
    /// </summary>
    public int[] unlockChance;
    public static int valRemaining;

    TimeSpan timeTilNextSpin;

    /// <summary>
    /// Moment the screen opened, checked against FreecoinTime in GiveFreeCoins.
    /// </summary>
    DateTime enabledTime;

    private void Awake() {
        instance = this;
        jackPotSlider.value = PlayerPrefs.GetInt("JackpotTurns", turnsBetweenJackpot);
        // Shows the share of the cost still missing: 300 coins against a cost of 1000 gives 0.7,
        // and any balance at or above the cost gives 0.
        coinSlider.value = 1 - Mathf.Clamp(((float)GameController.instance.CoinParam / RemoteSync.LootBoxCost), 0, 1);
    }

    private void OnEnable() {
        if(PlayerController.instance.coinsCollectedThisRound > 0) {
            MonkeyUIController.instance.tripleCoinsPopup.gameObject.SetActive(true);
        }
        else {
            CrossPromoPopUp.instance.ShowSmallIcon(new Vector2(-72f, -685f));
        }

        AudioController.Play("Fail");
        PlayerPrefs.SetInt("TotalUnlocks", characterUnlocks);
        if(GameController.instance.CoinParam >= RemoteSync.LootBoxCost) {
            unlockCharButton.GetComponent<Animator>().SetBool("IdleLocked", false);
        }
        else {
            unlockCharButton.GetComponent<Animator>().SetBool("IdleLocked", true);
        }

        //Wheel spin
        if (MonkeyUIController.instance.spinWheel.Ready) {
            spinWheelButton.GetComponent<Animator>().SetBool("IdleLocked", false);
        }
        else {
            spinWheelButton.GetComponent<Animator>().SetBool("IdleLocked", true);
        }

        // When no rounds have been played the counter is first reset to the full count.
        if(GameController.totalRoundsPlayed == 0) {
            PlayerPrefs.SetInt("JackpotTurns", turnsBetweenJackpot);
        }
        turnsUntilJackpot = PlayerPrefs.GetInt("JackpotTurns");
        jackPotSlider.maxValue = turnsBetweenJackpot;
        // The jackpot slider eases to turnsUntilJackpot - 1, the value OnDisable will save, so it
        // already shows this round's charge.
        StartCoroutine(LerpSliders(2f));
        // The jackpot button unlocks only with at most one turn left, coins earned this round and
        // an ad available, the ad check being skipped in the editor.
        if (turnsUntilJackpot <= 1 && (AdManager.IncentivizedAdAvaialable()
            || Application.isEditor)) {
            if(PlayerController.instance.coinsCollectedThisRound == 0) {
                jackPotButton.GetComponent<Animator>().SetBool("IdleLocked", true);
            }
            else {
                jackPotButton.GetComponent<Animator>().SetBool("IdleLocked", false);
            }
        }
        else {
            jackPotButton.GetComponent<Animator>().SetBool("IdleLocked", true);
        }

        unlockCharCost.text = RemoteSync.LootBoxCost.ToString();

        //Coins free share
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("FreecoinTime"))) {
            PlayerPrefs.SetString("FreecoinTime", DateTime.Now.ToString());
        }
        if ((DateTime.Now > Convert.ToDateTime(PlayerPrefs.GetString("FreecoinTime")))) {
            SetFreeCoinsShare(true);
            shareButton.GetComponent<Animator>().SetBool("IdleLocked", false);
        }
        else {
            SetFreeCoinsShare(false);
            shareButton.GetComponent<Animator>().SetBool("IdleLocked", true);
        }
        enabledTime = DateTime.Now;
    }

    /// <summary>
    /// Eases both sliders over lerpTime seconds from where they are; t passes 1 on the last frame
    /// and Mathf.Lerp clamps it, so each slider lands on its target.
    /// </summary>
    IEnumerator LerpSliders(float lerpTime) {
        float timer = 0;
        float startingCoinVal = coinSlider.value;
        float startingJackpotVal = jackPotSlider.value;
        float endValue = 1 - ((float)GameController.instance.CoinParam / RemoteSync.LootBoxCost);
        if(endValue < 0) {
            endValue = 0;
        }
        while (timer < lerpTime) {
            timer += Time.deltaTime;
            float t =  timer / lerpTime;
            jackPotSlider.value = Mathf.Lerp(startingJackpotVal, turnsUntilJackpot-1, t);
            coinSlider.value = Mathf.Lerp(startingCoinVal, endValue, t);
            yield return null;
        }
    }

    private void OnDisable() {
        // Clamping keeps the counter at 0 once used up and at turnsBetweenJackpot at most.
        turnsUntilJackpot = Mathf.Clamp(turnsUntilJackpot - 1, 0, turnsBetweenJackpot);
        PlayerPrefs.SetInt("JackpotTurns", turnsUntilJackpot);
        PlayerPrefs.Save();
        StopCoroutine("LerpSliders");
        coinSlider.value = 1 - Mathf.Clamp(((float)GameController.instance.CoinParam / RemoteSync.LootBoxCost), 0, 1);
        jackPotSlider.value = turnsUntilJackpot;
        if (CrossPromoPopUp.instance != null) {
            CrossPromoPopUp.instance.RemoveSmallIcon();
        }
    }

    /// <summary>
    /// With characters left, opens the wheel if it is ready and an ad is available, reports a
    /// network error if it is ready without an ad, and otherwise shows the time left as hh:mm:ss
    /// from the value Update last read.
    /// </summary>
    public void SpinWheelButtonPress() {
        if (PlayerController.instance.AllCharactersUnlocked()) {
            UIPopup.DisplayTextSingleButton("There are no more characters to unlock.", "Okay");
            gameObject.SetActive(false);
            return;
        }
        if (MonkeyUIController.instance.spinWheel.Ready && AdManager.IncentivizedAdAvaialable()) {
            MonkeyUIController.instance.spinWheel.gameObject.SetActive(true);
        }
        else if (!AdManager.IncentivizedAdAvaialable() && MonkeyUIController.instance.spinWheel.Ready) {
            UIPopup.DisplayTextSingleButton("Network Error\nTry Again Later", "Okay");
        }
        else {
            UIPopup.DisplayTextSingleButton("Spin 'N' Win unlocks again in " + timeTilNextSpin.Hours.ToString("00") +
                ":" + timeTilNextSpin.Minutes.ToString("00") + ":" + timeTilNextSpin.Seconds.ToString("00"), "Okay");
        }
        if(CrossPromoPopUp.instance != null) {
            CrossPromoPopUp.instance.RemoveSmallIcon();
        }
    }

    public void JackpotbuttonPress() {
        // The jackpot opens when at most one turn remains, as OnEnable offers it, and coins were
        // earned this round.
        if (PlayerController.instance.coinsCollectedThisRound > 0 && turnsUntilJackpot <= 1) {
            AudioController.Play("Jackpot_Enter");
            jackPotPanel.SetActive(true);
            for (int i = 0; i < gameOverText.Length; ++i) {
                gameOverText[i].gameObject.SetActive(false);
            }
            CollectedCoins.text = PlayerController.instance.coinsCollectedThisRound.ToString();
        }
        else if(turnsUntilJackpot > 1 && PlayerController.instance.coinsCollectedThisRound > 0) {
            UIPopup.DisplayTextSingleButton("Keep Going! The jackpot charges every time you die!", "Okay");
            jackPotButton.GetComponent<Animator>().SetTrigger("IdleLocked");
        }
        else if(PlayerController.instance.coinsCollectedThisRound == 0) {
            UIPopup.DisplayTextSingleButton("Earn coins during a round to play the jackpot!", "Okay");
            jackPotButton.GetComponent<Animator>().SetTrigger("IdleLocked");
        }
        if (CrossPromoPopUp.instance != null) {
            CrossPromoPopUp.instance.RemoveSmallIcon();
        }
    }

    public void Yes() {    
        // Without an ad the same network error as a failed fetch is shown.
        if (AdManager.IncentivizedAdAvaialable()) {

            AdManager.ShowVideoAd(AdSuccess, AdFetchFail, UserCancelledAd);
        }
        else {
            AdFetchFail();
        }
    }

    void AdSuccess() {
        string eventName = "rewarded_ad";

        Analytics.CustomEvent(eventName, new Dictionary<string, object> {
                { "type", "jackpot" }
        });

        jackPotPanel.GetComponent<Animator>().Play("Spin");
        AudioController.Play("Jackpot_Spin");
        // One above the full count because OnDisable subtracts one before saving.
        turnsUntilJackpot = turnsBetweenJackpot+1;
        createJackpotIllusion();

        AnalyticController.instance.WatchedAdType("Jackpot");
    }

    /// <summary>
    /// Pays the jackpot and fills its three reels: the rolled multiplier goes in the middle, and
    /// the two sides show two other table multipliers picked at random without repeats.
    /// </summary>
    public void createJackpotIllusion() {

        int jackpotBonus = Mathf.RoundToInt(Jackpot.JackPot());
        // e.g. 20 coins and a multiplier of 3 show 60 and add 40.
        int newCoinTotal = PlayerController.instance.coinsCollectedThisRound * jackpotBonus;
        addedCoinsResultText.text = newCoinTotal.ToString();
        // Only the extra coins are added, since the base coins for the round were banked when the
        // round ended.
        GameController.instance.CoinParam += newCoinTotal - PlayerController.instance.coinsCollectedThisRound;
        MultiplierTextContainers[1].text = "X " + jackpotBonus;

        List<int> jackpotNumbers = new List<int>();

        for(int i = 0; i < Jackpot.instance.jackpotMultiples.Length; ++i) {
            jackpotNumbers.Add(Mathf.RoundToInt(Jackpot.instance.jackpotMultiples[i].jackPotMultiplier));
        }
        // The rounded roll must match a rounded table entry, and the table needs at least three
        // entries, or the removals and indexing here throw.
        jackpotNumbers.RemoveAt(jackpotNumbers.FindIndex(x => x == jackpotBonus));

        int index = UnityEngine.Random.Range(0, jackpotNumbers.Count);
        MultiplierTextContainers[0].text = "X " + jackpotNumbers[index].ToString();
        jackpotNumbers.RemoveAt(index);
        index = UnityEngine.Random.Range(0, jackpotNumbers.Count);
        MultiplierTextContainers[2].text = "X " + jackpotNumbers[index].ToString();
        jackPotButton.GetComponent<Animator>().SetBool("IdleLocked", true);
        // The slider starts full and LerpSliders(1) holds it there, since its target is now
        // turnsBetweenJackpot, while the coin slider eases to the new balance.
        jackPotSlider.value = jackPotSlider.maxValue;
        if (GameController.instance.CoinParam >= RemoteSync.LootBoxCost) {
            unlockCharButton.GetComponent<Animator>().SetBool("IdleLocked", false);
            jackPotButton.GetComponent<Animator>().SetTrigger("Idle");
        }
        AdManager.NextInterstitial = DateTime.Now.AddSeconds(RemoteSync.InterstitialCooldown);
        StartCoroutine(LerpSliders(1));
    }

    public void UnlockRandomCharacter() {
        UnlockRandomCharacter(false);
    }

    public void UnlockRandomCharacter(bool free) {
        if (PlayerController.instance.AllCharactersUnlocked()) {
            UIPopup.DisplayTextSingleButton("There are no more characters to unlock.", "Okay");
            return;
        }

        if (free || GameController.instance.CoinParam >= RemoteSync.LootBoxCost) {
            // A reroll is offered only when more than one character remains and an ad is
            // available.
            if(PlayerController.instance.NumRemainingCharactersToUnlock() > 1 && AdManager.IncentivizedAdAvaialable()) {
                CharacterReroll.Inst.rerollButton.SetActive(true);
            }
            else {
                CharacterReroll.Inst.rerollButton.SetActive(false);
            }
            AudioController.Play("Bonus");
            AudioController.Play("UI_Purchase");
            // Random.Range with integers excludes the maximum, so the roll is 0..100.
            int rand = UnityEngine.Random.Range(0, 101);
            for(int i = 0; i < unlockChance.Length; ++i) {
                // A tier not yet reached resets the roll to 0 and steps back one tier (i -= 2,
                // then ++i), which then wins if its cutoff is above 0; e.g. cutoffs {60, 85, 97,
                // 101}, thresholds {0, 0, 5, 10}, 3 unlocks and a roll of 90 pass tiers 0 and 1,
                // hit tier 2's threshold and unlock tier 1. rarityUnlocks[0] must not exceed
                // characterUnlocks, or the index drops below 0.
                if(rarityUnlocks[i] > characterUnlocks) {
                    rand = 0;
                    i -= 2;
                }
                else if(rand < unlockChance[i]) {
                    // The index is cast straight to RarityLevel, so both arrays must follow that
                    // enum's order.
                    switch((RarityLevel)i) {
                        case RarityLevel.COMMON:
                            PlayerController.instance.Unlock(RarityLevel.COMMON, true);
                            break;
                        case RarityLevel.UNCOMMON:
                            PlayerController.instance.Unlock(RarityLevel.UNCOMMON, true);
                            break;
                        case RarityLevel.RARE:
                            PlayerController.instance.Unlock (RarityLevel.RARE, true);
                            break;
                        case RarityLevel.EPIC:
                            PlayerController.instance.Unlock(RarityLevel.EPIC, true);
                            break;
                    }
                    break;
                }
            }
            
            if (!free) {
                GameController.instance.CoinParam -= RemoteSync.LootBoxCost;
            }
            // When the balance falls below the cost, the button locks and the coin slider eases to
            // the new fraction.
            if(GameController.instance.CoinParam < RemoteSync.LootBoxCost) {
                unlockCharButton.GetComponent<Animator>().SetBool("IdleLocked", true);
                StartCoroutine(LerpSliders(1));
            }
        }
        else {
            valRemaining = RemoteSync.LootBoxCost - GameController.instance.CoinParam;
            UIPopup.DisplayTextSingleButton("You need " + valRemaining + " More coins to unlock a new character", "Okay", null);
        }

        if (CrossPromoPopUp.instance != null) {
            CrossPromoPopUp.instance.RemoveSmallIcon();
        }
    }

    void AdFetchFail() {
        UIPopup.DisplayTextSingleButton("Network Error\nTry Again Later", "Okay", null);
    }

    void UserCancelledAd() {
        // OnDisable lowers and clamps this to turnsBetweenJackpot before saving, so with the
        // default 10 the counter restarts at 10.
        turnsUntilJackpot = 11;
        UIPopup.DisplayTextSingleButton("No reward given because ad was skipped", "Okay", null);
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) &&
            jackPotPanel.activeInHierarchy) {
            jackPotPanel.SetActive(false);
            UIHandler.ESCConsumed = true;
        }

        timeTilNextSpin = MonkeyUIController.instance.spinWheel.TimeTilNextSpin;
        if (timeTilNextSpin.TotalSeconds > 0) {
            // Only minutes and seconds are shown: 1:05:30 left reads 05:30.
            txtWheelSpinTimer.text = timeTilNextSpin.Minutes.ToString("00") + ":" + timeTilNextSpin.Seconds.ToString("00");
        }
        else {
            txtWheelSpinTimer.text = string.Empty;
        }
        wheelSpinSlider.value = 1 - MonkeyUIController.instance.spinWheel.NormalisedTimerValue;
    }

    public void UpdateEXPSlider(float startEXP, float newEXP, float speed) {
    }

    public void SetFreeCoinsShare(bool isOn) {
        if(freeCoinShareContents != null) {
            freeCoinShareContents.SetActive(isOn);
        }
    }

    public void GiveFreeCoins() {
        // Pays only if the screen opened after FreecoinTime; the new time is a day ahead, so a
        // second press on the same screen pays nothing.
        if(enabledTime > Convert.ToDateTime(PlayerPrefs.GetString("FreecoinTime"))) {
            GameController.instance.CoinParam += RemoteSync.ShareIncentivizedAmount;
            SetFreeCoinsShare(false);
            PlayerPrefs.SetString("FreecoinTime", DateTime.Now.AddDays(1).ToString());
        }
    }
}
