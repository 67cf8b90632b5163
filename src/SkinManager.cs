using UnityEngine;

/// <summary>
/// Unlocked character names, kept in PlayerPrefs as one string with each name followed by '+'.
/// </summary>
public static class SkinManager {

    public static bool IsUnlocked(string name) {
        return System.Array.IndexOf(PlayerPrefs.GetString("UnlockedChars").Split('+'), name) >= 0;
    }

    public static void UnlockChar(SkinInfo skin) {
        UnlockChar(skin.name);
    }

    public static void UnlockChar(string name) {
        if (!IsUnlocked(name)) {
            PlayerPrefs.SetString("UnlockedChars", PlayerPrefs.GetString("UnlockedChars") + name + "+");
        }
    }

    public static void SavePurchases() {
        PlayerPrefs.Save();
    }
}
