using UnityEngine;

/// <summary>
/// The jackpot's coin multipliers, one picked by weight for each spin.
/// </summary>
public class Jackpot : MonoBehaviour {

    public static Jackpot instance = null;

    public JackpotMultiple[] jackpotMultiples;

    private void Awake() {
        instance = this;
    }

    public static float JackPot() {
        return EdUtils.PickMultiProbability(instance.jackpotMultiples).jackPotMultiplier;
    }
}

[System.Serializable]
public class JackpotMultiple : IProbabilityItem {
    public float jackPotMultiplier;
    public float weight;

    public float PercentageChance { get { return weight; } }
}
