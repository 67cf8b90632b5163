using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shared popup: a text with one or two buttons. A press closes the panel and runs the
/// button's action. Sits on an active object above its panel so that Awake runs.
/// </summary>
public class UIPopup : MonoBehaviour {

    static UIPopup instance = null;

    public GameObject panel;

    [SerializeField]
    private Text text;
    [SerializeField]
    private Button yesButton;
    [SerializeField]
    private Button noButton;

    private void Awake() {
        instance = this;
    }

    public static void DisplayTextSingleButton(string text, string buttonText, Action onPress = null) {
        Show(text, onPress, null, buttonText, null);
    }

    public static void DisplayTextOptions(string text, Action yes, Action no, string yesText, string noText) {
        Show(text, yes, no, yesText, noText);
    }

    static void Show(string text, Action yes, Action no, string yesText, string noText) {
        Debug.Log(text);
        instance.panel.SetActive(true);
        instance.text.text = text;
        // A single button stands in the no slot, which carries the back key.
        instance.yesButton.gameObject.SetActive(noText != null);
        if (noText != null) {
            SetButton(instance.yesButton, yes, yesText);
        }
        SetButton(instance.noButton, noText != null ? no : yes, noText ?? yesText);
    }

    static void SetButton(Button button, Action action, string label) {
        button.GetComponentInChildren<Text>().text = label;
        button.onClick.RemoveAllListeners();
        // Closes first, so a popup opened by the action stays up.
        button.onClick.AddListener(() => {
            Close();
            if (action != null) {
                action();
            }
        });
    }

    public static void Close() {
        instance.panel.SetActive(false);
    }
}
