/// <summary>
/// The various states that the game can be in
/// </summary>
public enum GameStates
{
    SOR,
    EOR,
    PLAYING,
    PAUSED,
    CHARSELECT,
    MAIN_MENU,

    // For counting - Needs to be after all 'real' ones
    /// <summary>
    /// NUM_ELEMENTS equals 6, the number of states listed above it.
    /// </summary>
    NUM_ELEMENTS
}
