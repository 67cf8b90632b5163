/*
 * Shows the time left until a moment saved in PlayerPrefs under ChristmasUnlock, as hours, minutes
 * and seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class UnlockTimer : MonoBehaviour
{
    private Text timerText;

    private DateTime unlockTime;
    private TimeSpan remainingTime;
    void Start()
    {
        timerText = GetComponent<Text>();
        if (PlayerPrefs.HasKey("ChristmasUnlock"))
        {
            // The saved string must parse as a 64-bit number, or Int64.Parse throws; if the key
            // appears only after Start, unlockTime keeps its default.
            unlockTime = DateTime.FromBinary(Int64.Parse(PlayerPrefs.GetString("ChristmasUnlock")));
            remainingTime = DateTime.Now - unlockTime;
        }
    }

    void Update ()
	{
        if (!PlayerPrefs.HasKey("ChristmasUnlock"))
	    {
            timerText.text = "00:00:00";
            return;
	    }
        remainingTime = unlockTime - DateTime.Now;
        // Once the moment has passed, the timer stays at zero.
        if (remainingTime < TimeSpan.Zero)
            remainingTime = TimeSpan.Zero;
        // Days are left out: 1 day 2 h 3 min 4 s shows 02:03:04.
        timerText.text = remainingTime.Hours.ToString("00") + ":" + remainingTime.Minutes.ToString("00") + ":" + remainingTime.Seconds.ToString("00");
    }
}
