/*
 * A trophy button that fills and opens the shared info panel with its name and unlock text; Check
 * sets whether it can be pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmojiTrophy : MonoBehaviour {

    [SerializeField]
    private EmojiTrophyInfo infoPanel;

    public string emojiName;

    [SerializeField]
    private string unlockText;

    private Button button;

    private bool initialised;

    private void Awake() {
        if (!initialised) {
            Init();
        }
    }

    private void Init() {
        initialised = true;
        button = GetComponent<Button>();
        button.onClick.AddListener(() => { OnPress(); });
    }

    private void Update() {
        
    }

    public void Check(bool _unlocked) {
        // Check may run before Awake, so it initialises itself; the flag keeps the click listener
        // from being added twice.
        if (!initialised) {
            Init();
        }
        button.interactable = _unlocked;
    }

    public void OnPress() {
        infoPanel.gameObject.SetActive(true);
        infoPanel.Init(emojiName, unlockText);
    }
}
