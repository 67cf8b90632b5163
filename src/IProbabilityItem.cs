/// <summary>
/// Chances are relative weights: items with 1 and 3 are picked 25% and 75% of the time.
/// </summary>
public interface IProbabilityItem
{
    //Represent the chance of this item being selected when all other items in PickMultiProbability are added together.
    float PercentageChance { get; }
}
