using System.Collections.Generic;
using UnityEngine;

public class BoolStateProvider
{
    //Controlls all the bool state
    private Dictionary<string, bool> _boolDictionary;
    public BoolStateProvider()
    {
        _boolDictionary = new Dictionary<string, bool>();
    }

    //Set bool data, can create more data
    public void SetBool(string key, bool value)
    {
        if(_boolDictionary.ContainsKey(key))
        {
            _boolDictionary[key] = value;
        }
        else
        {
            _boolDictionary.Add(key, value);
        }
    }

    //Returns bool data, can save to different bool statusse
    public bool GetBool(string key, out bool saveTo)
    {
        return _boolDictionary.TryGetValue(key, out saveTo);
    }

    //Check for bool data
    public bool ContainsKey(string key)
    {
        return _boolDictionary.ContainsKey(key);
    }
}
