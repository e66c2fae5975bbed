using System.Collections.Generic;
using UnityEngine;

public class FloatStateProvider
{
    //Controlls all the float state
    private Dictionary<string, float> _floatDictionary;
    public FloatStateProvider()
    {
        _floatDictionary = new Dictionary<string, float>();
    }

    //Set float data, can create more data if not already in 
    public void SetFloat(string key, float value)
    {
        if(_floatDictionary.ContainsKey(key))
        {
            _floatDictionary[key] = value;
        }
        else
        {
            _floatDictionary.Add(key, value);
        }
    }

    //Returns the data and save to a new float if needed
    public bool GetFloat(string key, out float saveTo)
    {
        return _floatDictionary.TryGetValue(key, out saveTo);
    }
    public bool ContainsKey(string key)
    {
        return _floatDictionary.ContainsKey(key);
    }
}
