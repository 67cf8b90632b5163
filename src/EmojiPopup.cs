/*
 * Shows an emoji over its handler: Init attaches it, sets the sprite, plays PopIn and schedules
 * FadeOut after idleTime; FadeOut plays the fade once, and the end of that animation returns the
 * object to the handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmojiPopup : MonoBehaviour {

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private float idleTime;

    [SerializeField]
    private Image emojiImage;

    [SerializeField]
    private EmojiHandler parentEmojiHandler;

    private RectTransform rectTransform;

    private bool active;

    private void Awake() {
        
    }

    private void Update() {
        
    }

    public void Init(Sprite _sprite, EmojiHandler _parent) {
        parentEmojiHandler = _parent;
        emojiImage.sprite = _sprite;
        transform.SetParent(_parent.transform, false);
        if(rectTransform == null) {
            rectTransform = GetComponent<RectTransform>();
        }
        // Reset on every Init so the popup always starts at the same spot under its parent.
        rectTransform.localPosition = new Vector2(0, -1.5f);
        active = true;
        animator.SetTrigger("PopIn");
        Invoke("FadeOut", idleTime);
    }

    public void FadeOut() {
        // The flag makes FadeOut act once per Init, whether it is called early or by the scheduled
        // Invoke.
        if (active) {
            active = false;
            animator.SetTrigger("FadeOut");
            CancelInvoke("FadeOut");
        }
    }
    /// <summary>
    /// Called from the end of the fade animation, which hands the object back to the
    /// parent handler.
    /// </summary>
    public void ReturnToStack() {
        parentEmojiHandler.ReturnEmojiToStack(this.gameObject);
    }
}
