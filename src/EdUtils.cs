using System.Collections.Generic;
using UnityEngine;

public static class EdUtils {

    public static Vector3 Average(List<Vector3> points) {
        Vector3 sum = Vector3.zero;
        for (int i = 0; i < points.Count; i++) {
            sum += points[i];
        }
        return sum / points.Count;
    }

    /// <summary>
    /// Picks one item, each with its PercentageChance over the sum of them all.
    /// </summary>
    public static T PickMultiProbability<T>(IList<T> items) where T : IProbabilityItem {
        float total = 0;
        for (int i = 0; i < items.Count; i++) {
            total += items[i].PercentageChance;
        }
        float roll = Random.Range(0f, total);
        for (int i = 0; i < items.Count; i++) {
            if (roll < items[i].PercentageChance) {
                return items[i];
            }
            roll -= items[i].PercentageChance;
        }
        // A roll of exactly the total.
        return items[items.Count - 1];
    }
}
