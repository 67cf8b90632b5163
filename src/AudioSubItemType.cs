/// <summary>
/// Tells whether an audio sub-item holds a clip or another item.
/// </summary>
public enum AudioSubItemType
{
    Clip,
    Item
}
