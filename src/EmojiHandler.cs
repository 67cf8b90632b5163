/*
 * Pools emoji popups. ShowEmoji reuses a popup from the stack when there is one and instantiates
 * the prefab otherwise, and ReturnEmojiToStack hides a popup and pushes it back for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows emoji popups by name, reusing the popups that have faded out.
/// </summary>
public class EmojiHandler : MonoBehaviour {

    [SerializeField]
    private Emoji[] emojis;

    [SerializeField]
    private GameObject emojiPopupPrefab;

    private Stack<GameObject> popupStack = new Stack<GameObject>();

    public void ShowEmoji(string name) {
        // The emoji is looked up by name on every call.
        Emoji emoji = System.Array.Find(emojis, e => e.name == name);
        GameObject popup;
        if (popupStack.Count > 0) {
            popup = popupStack.Pop();
            popup.SetActive(true);
        }
        else {
            popup = Instantiate(emojiPopupPrefab);
        }
        // Both new and reused popups get the sprite and this handler through Init.
        popup.GetComponent<EmojiPopup>().Init(emoji.emojiSprite, this);
    }

    public void ReturnEmojiToStack(GameObject popup) {
        popup.SetActive(false);
        popupStack.Push(popup);
    }
}
