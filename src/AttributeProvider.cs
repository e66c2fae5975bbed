using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's attributes: a runtime value and a max value per key. Every change tells the stat
/// listeners which key changed.
/// </summary>
public class AttributeProvider
{
    // Starting runtime and max values; skillpoints are banked across runs.
    static readonly Dictionary<string, float[]> startValues = new Dictionary<string, float[]>
    {
        { "hp", new float[] { 5, 5 } },
        { "lives", new float[] { 3, 3 } },
        { "jumpCharges", new float[] { 1, 1 } },
        { "activeGems", new float[] { 0, 2 } },
        { "cash", new float[] { 5000, 99999 } },
        { "gravity", new float[] { 800, 800 } },
        { "itemSlots", new float[] { 2, 2 } },
        { "max_damage", new float[] { 0, 0 } },
        { "power", new float[] { 1, 1 } },
        { "skillpoints", new float[] { 0, float.MaxValue } }
    };

    Dictionary<string, float> runtimeValues = new Dictionary<string, float>();
    Dictionary<string, float> maxValues = new Dictionary<string, float>();

    public Action<string> onAttributeChange;

    public float Cash
    {
        get { return GetRuntimeValue("cash"); }
        set { SetIn("cash", value); }
    }

    public float Gems
    {
        get { return GetRuntimeValue("activeGems"); }
        set { SetIn("activeGems", value); }
    }

    public float hp
    {
        get { return GetRuntimeValue("hp"); }
    }

    public float GetRuntimeValue(string key)
    {
        return runtimeValues[key];
    }

    public float GetMaxValue(string key)
    {
        return maxValues[key];
    }

    public void SetIn(string key, float value)
    {
        runtimeValues[key] = value;
        Changed(key);
    }

    /// <summary>
    /// Adds to the runtime value, never past the max.
    /// </summary>
    public void IncreaseRValue(string key, float amount)
    {
        SetIn(key, Mathf.Min(runtimeValues[key] + amount, maxValues[key]));
    }

    public void LevelUp(string key)
    {
        maxValues[key] += 1;
        Changed(key);
    }

    public bool AtMax(string key)
    {
        return runtimeValues[key] >= maxValues[key];
    }

    /// <summary>
    /// Gems needed to fill the gem bar.
    /// </summary>
    public float ExpForNextLevel()
    {
        return GetMaxValue("activeGems");
    }

    public void ClearListeners()
    {
        onAttributeChange = null;
    }

    public void Reset()
    {
        foreach (var start in startValues)
        {
            runtimeValues[start.Key] = start.Value[0];
            maxValues[start.Key] = start.Value[1];
        }
    }

    /// <summary>
    /// Starts a new run: every value back to its start but the banked skill points.
    /// </summary>
    public void SoftReset()
    {
        float skillpoints = runtimeValues["skillpoints"];
        Reset();
        runtimeValues["skillpoints"] = skillpoints;
    }

    void Changed(string key)
    {
        if (onAttributeChange != null)
            onAttributeChange(key);
    }
}
