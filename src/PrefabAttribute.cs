/*
 * Class attribute carrying an optional name string; the parameterless form stores an empty string.
 */
using System;
using UnityEngine;

/// <summary>
/// At most one per class, and subclasses inherit it through reflection.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
public class PrefabAttribute : Attribute
{
    String _name;

    public PrefabAttribute()
    {
        _name = String.Empty;
    }

    public PrefabAttribute(String name)
    {
        _name = name;
    }

    public string Name
    {
        get
        {
            return _name;
        }
    }
}
