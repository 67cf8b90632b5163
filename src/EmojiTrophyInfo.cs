/*
 * Panel text for one trophy: the name goes in the header and the unlock text in the body.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmojiTrophyInfo : MonoBehaviour {

    [SerializeField]
    private Text header;
    [SerializeField]
    private Text info;

    private void Start() {
        
    }

    private void Update() {

    }

    public void Init(string _name, string _infoText) {
        header.text = _name;
        info.text = _infoText;
    }
}
