/// <summary>
/// A serializable skin entry: the name SkinManager stores when the skin is unlocked, plus its
/// rarity.
/// </summary>
[System.Serializable]
public class SkinInfo {
    public string name;
    public RarityLevel rarity;
}
