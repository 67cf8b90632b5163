using UnityEngine;

/// <summary>
/// Values tuned through Remote Settings, each under its own name, with the default used until
/// they arrive.
/// </summary>
public static class RemoteSync {

    public static int FppTimerDurationHours {
        get { return RemoteSettings.GetInt("FppTimerDurationHours", 24); }
    }

    public static int LootBoxCost {
        get { return RemoteSettings.GetInt("LootBoxCost", 500); }
    }

    // Seconds between interstitials.
    public static int InterstitialCooldown {
        get { return RemoteSettings.GetInt("InterstitialCooldown", 180); }
    }

    public static int ShareIncentivizedAmount {
        get { return RemoteSettings.GetInt("ShareIncentivizedAmount", 100); }
    }
}
