// Ordered from COMMON to EPIC
public enum RarityLevel {
    /// <summary>
    /// NUM_ELEMENTS is 6 and also counts NON_UNLOCKABLE and HIDDEN.
    /// </summary>
    COMMON,
    UNCOMMON,
    RARE,
    EPIC,
    NON_UNLOCKABLE,
    HIDDEN,

    // For counting - Needs to be after all 'real' ones
    NUM_ELEMENTS	
}
