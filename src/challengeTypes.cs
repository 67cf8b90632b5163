/*
 * Challenge kinds; the last value, size, equals 5, the count before it.
 */
using UnityEngine;
public enum challengeTypes
{
    none,
    FloorIsLava,
    Cave,
    Beach,
    BitsLand,
    size
}
