/*
 * Exposes the most recently woken CharacterReroll and its reroll button through Inst.
 */
using UnityEngine;

public class CharacterReroll : MonoBehaviour {

    public static CharacterReroll Inst { get; private set; }

    public GameObject rerollButton;

    private void Awake() {
        Inst = this;
    }
}
