/*
 * Each time it is enabled, rebuilds the static unlocked list from the saved '+'-separated string
 * and lets each trophy be pressed only if its name is listed.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmojiTrophyPanel : MonoBehaviour {

    [SerializeField]
    private EmojiTrophy[] trophies;

    public static List<string> unlockedEmoji;

    private void OnEnable() {
        if(unlockedEmoji == null) {
            unlockedEmoji = new List<string>();
        }
        else {
            unlockedEmoji.Clear();
        }
        string s = PlayerPrefs.GetString("EmojiUnlocked", string.Empty);
        // Trimming the trailing '+' avoids an empty last entry, so A+B+ gives A and B.
        s = s.TrimEnd(new char[] { '+' });
        string[] emoji = s.Split(new char[] { '+' });
        for (int i = 0, n = emoji.Length; i < n; ++i) {
            unlockedEmoji.Add(emoji[i]);
        }

        for (int i = 0; i < trophies.Length; i++) {
            trophies[i].Check(unlockedEmoji.Contains(trophies[i].emojiName));
        }
    }

    private void Update() {
        
    }
}
