/// <summary>
/// Concrete weighted set of PromoData entries, used as PromoDataObject's adInfo.
/// </summary>
[System.Serializable]
public class PromoDataProbabilitySet : ProbabilitySet<PromoData> {
    public PromoDataProbabilitySet(PromoData _data) : base (_data) {}
}
