using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the last `length` samples and returns their average; a length of zero or less still keeps
/// one sample, because the removal loop stops once the list is empty.
/// </summary>
public class V3AverageQueue{
    int length;
    List<Vector3> queue;
    public V3AverageQueue(int length){
        this.length = length;
        queue = new List<Vector3>();
    }

    public Vector3 Update(Vector3 next){
        // A loop instead of a single removal also trims a list that is already full when the call
        // comes in.
        while(queue.Count >= length && queue.Count > 0){
            queue.RemoveAt(0);
        }
        queue.Add(next);
        return EdUtils.Average(queue);
    }
}
