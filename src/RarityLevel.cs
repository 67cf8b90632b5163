// Ordered from COMMON to EPIC
public enum RarityLevel {
    COMMON,
    UNCOMMON,
    RARE,
    EPIC,
    NON_UNLOCKABLE,
    HIDDEN,

    // For counting - Needs to be after all 'real' ones
    /// <summary>
    /// NUM_ELEMENTS is 6 and also counts NON_UNLOCKABLE and HIDDEN.
    /// </summary>
    NUM_ELEMENTS	
}
