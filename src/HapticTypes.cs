/// <summary>
/// Haptic feedback kinds with explicit values 0 to 6, selection through heavy impact.
/// </summary>
public enum HapticTypes
{
    Selection = 0,
    Success = 1,
    Warning = 2,
    Failure = 3,
    LightImpact = 4,
    MediumImpact = 5,
    HeavyImpact = 6,
}
