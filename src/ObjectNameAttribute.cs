/*
 * Inspector attribute that records which asset type a string field names.
 */
using UnityEngine;
using System;

public class ObjectNameAttribute : PropertyAttribute
{
    public Type type;

    public ObjectNameAttribute(Type _type)
    {
        type = _type;
    }
}
