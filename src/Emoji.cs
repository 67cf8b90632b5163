/*
 * A serializable record pairing a name with a sprite.
 */
using UnityEngine;

[System.Serializable]
public class Emoji {
    public string name;
    public Sprite emojiSprite;
}
