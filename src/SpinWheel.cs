using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Spin 'N' Win: watching a rewarded ad unlocks a random character for free, then the wheel rests
/// for cooldownHours. The next spin time is kept in PlayerPrefs.
/// </summary>
public class SpinWheel : MonoBehaviour {

    [SerializeField]
    private float cooldownHours = 1f;

    [SerializeField]
    private Button spinButton;

    DateTime NextSpin {
        get { return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("NextSpin", "0"))); }
        set { PlayerPrefs.SetString("NextSpin", value.ToBinary().ToString()); }
    }

    // Negative once the cooldown is over.
    public TimeSpan TimeTilNextSpin {
        get { return NextSpin - DateTime.Now; }
    }

    public bool Ready {
        get { return TimeTilNextSpin.TotalSeconds <= 0; }
    }

    // The fraction of the cooldown still to run: 1 just after a spin, 0 when ready.
    public float NormalisedTimerValue {
        get { return Mathf.Clamp01((float)(TimeTilNextSpin.TotalHours / cooldownHours)); }
    }

    private void Awake() {
        spinButton.onClick.AddListener(() => AdManager.ShowVideoAd(SpinSuccess,
            () => UIPopup.DisplayTextSingleButton("Network Error\nTry Again Later", "Okay"),
            () => UIPopup.DisplayTextSingleButton("No reward given because ad was skipped", "Okay")));
    }

    void SpinSuccess() {
        EndOfRound.instance.UnlockRandomCharacter(true);
        NextSpin = DateTime.Now.AddHours(cooldownHours);
        gameObject.SetActive(false);
    }
}
