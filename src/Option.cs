using System;
using UnityEngine;

/// <summary>
/// One setting kept in PlayerPrefs under its key; reads as its value wherever one is expected.
/// </summary>
public class Option<T>
{
    public string key;

    public T defaultValue;

    public Option(string key, T defaultValue)
    {
        this.key = key;
        this.defaultValue = defaultValue;
    }

    public T Value
    {
        get
        {
            return (T)Convert.ChangeType(PlayerPrefs.GetFloat(key, Convert.ToSingle(defaultValue)), typeof(T));
        }
        set
        {
            PlayerPrefs.SetFloat(key, Convert.ToSingle(value));
        }
    }

    public static implicit operator T(Option<T> option)
    {
        return option.Value;
    }
}
