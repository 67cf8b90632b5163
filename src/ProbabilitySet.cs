/*
 * Holds items with parallel percentage weightings and picks an item or index at random in
 * proportion to them. count is the active length of both lists. The weightings are meant to total
 * 100: RemoveAt restores that through ValidateWeightings, and EvenlyDistribute sets it directly. A
 * non-negative forcedOption makes the draws return that entry unless the caller asks to ignore it.
 */
using UnityEngine;
using System.Collections.Generic;

using Rnd = UnityEngine.Random;

[System.Serializable]
public class ProbabilitySet<T> {
    public int count;

    public float overflow;

    public List<T> objects = new List<T>();

    [DelayedAttribute]
    public List<float> weightings = new List<float>();

    /// <summary>
    /// -1 means no forced entry.
    /// </summary>
    public int forcedOption = -1;

    public ProbabilitySet (T _startItem) { 
        count = 1;

        objects.Add(_startItem);

        weightings.Add(100f);
    }

    /// <summary>
    /// A new item starts with weight 0, so it is never drawn until the weightings are changed.
    /// </summary>
    public void Add( T newObject ) { 
        count ++;
        objects.Add(newObject);
        weightings.Add(0f);

        while (objects.Count > count)
            objects.RemoveAt(objects.Count - 1);
        while (weightings.Count > count)
            weightings.RemoveAt(weightings.Count - 1);
    }

    /// <summary>
    /// Drops the last entry and adds its weight to the first one, so the total stays the same.
    /// </summary>
    public void Remove() {
        if ( count > 0 ) { 
            count --;
            objects.RemoveAt(count);

            weightings[0] += weightings[count];

            weightings.RemoveAt(count);
        }
    }

    public void RemoveAt(int i)
    {
        if (count > 0 && count >= i - 1)
        {
            count--;
            objects.RemoveAt(i);

            weightings.RemoveAt(i);

            ValidateWeightings();
        }
    }

    /// <summary>
    /// Shifts each weighting by its share of the gap to 100. For example, 30/20 has a total of 50
    /// and a remainder of 50, so it becomes 30+30 and 20+20, which is 60/40. A total of zero makes
    /// every proportion NaN.
    /// </summary>
    public void ValidateWeightings() {
        float remainder = 100f;        
        float weightingTotal = 0f;

        for (int i = 0 ; i < count; i++) {
            remainder -= weightings[i];
            weightingTotal += weightings[i];
        }

        // Redistribute
        for ( int i = 0; i < count; i ++) {
            float proportion = weightings[i] / weightingTotal;
            proportion = remainder * proportion;

            weightings[i] += proportion;
        }
    }

    public void EvenlyDistribute(){        
        float weighting = 100f / count;

        for (int i = 0; i < count; i++) {
            weightings[i] = weighting;
        }
    }

    public int GetRandom(bool ignoreForcedOption = false) {
        if (!ignoreForcedOption && forcedOption >= 0) {
            return forcedOption;
        }

        // Subtracts each weighting in turn from a value in [0, 100); the index that takes the
        // value below zero is chosen. For example, weights 50/30/20 and a draw of 65 give index 1.
        float randval = Rnd.Range(0f , 100f);

        for ( int i = 0; i < count; i++) {

            randval -= weightings[i];

            if (randval < 0) {
                return i;
            }
        }

        // Reached when the weightings total less than the draw; index 0 is then returned.
        return 0;
    }

    public T GetRandom( out int index, bool ignoreForcedOption = false ) {
        if ( !ignoreForcedOption )
        { 
            index = forcedOption;
            if (forcedOption >= 0) {
                return objects[forcedOption];
            }
        }

        float randval = Rnd.Range( 0f , 100f );

        for ( int i = 0; i < count; i++) {

            randval -= weightings[i];

            if (randval < 0) {
                index = i;
                return objects[i];
            }
        }

        // -1 tells callers that no entry was drawn, even though the first object is returned.
        index = -1;

        return objects[0];
    }

    public T GetRandom( out int index, bool ignoreForcedOption = false, params int[] indicesToIgnore )
    {
        if (!ignoreForcedOption)
        {
            index = forcedOption;
            if (forcedOption >= 0)
            {
                return objects[forcedOption];
            }
        }

        // The draw range shrinks by the excluded weights. For example, 50/30/20 with index 0
        // excluded draws from [0, 50): values below 30 give index 1, and the rest give index 2.
        float weightingTotal = 100f;

        for (int i = 0, l = indicesToIgnore.Length; i < l; i ++)
        {
            weightingTotal -= weightings[indicesToIgnore[i]];
        }

        float randval = Rnd.Range(0f, weightingTotal);

        for (int i = 0; i < count; i++)
        {
            if (System.Array.IndexOf(indicesToIgnore, i) != -1)
                continue;

            randval -= weightings[i];

            if (randval < 0)
            {
                index = i;
                return objects[i];
            }
        }

        index = -1;

        return objects[0];
    }
}
