/// <summary>
/// Modes for choosing which sub-items play: none, random, sequential, or several at once.
/// </summary>
public enum AudioPickSubItemMode
{
    Disabled,
    Random,
    RandomNotSameTwice,
    Sequence,
    SequenceWithRandomStart,
    AllSimultaneously,
    TwoSimultaneously,
    StartLoopSequenceWithFirst,
    RandomNotSameTwiceOddsEvens
}
