using System;
using System.Collections.Generic;

/// <summary>
/// The powers on offer and the ones the player owns.
/// </summary>
public class PowerUpProvider
{
    public Dictionary<string, PowerUp> powerups;
    public Action onNewPower;

    List<string> owned = new List<string>();

    public void Reset()
    {
        powerups = new Dictionary<string, PowerUp>
        {
            { "glidepunch", new PowerUp("Glide Punch", "Punching in the air slows your fall") },
            { "spiritpunch", new PowerUp("Spirit Punch", "Your punch launches a spirit fist") },
            { "plumbercape", new PowerUp("Plumber Cape", "Hold jump with no charges left to glide") },
            { "greed", new PowerUp("Greed", "Boost items last twice as long") }
        };
        SoftReset();
    }

    public void SoftReset()
    {
        owned.Clear();
    }

    public List<string> GetPowersList()
    {
        return new List<string>(powerups.Keys);
    }

    public bool HasPowerUp(string key)
    {
        return owned.Contains(key);
    }

    /// <summary>
    /// The four powers the shop offers.
    /// </summary>
    public string[] GetChartedUpgrades()
    {
        return GetPowersList().ToArray();
    }

    public void GetPowerUp(PowerUpRequestItem pwri)
    {
        if (!owned.Contains(pwri.name))
            owned.Add(pwri.name);

        if (onNewPower != null)
            onNewPower();
    }

    /// <summary>
    /// The owned powers' names, one a line, for the HUD.
    /// </summary>
    public string GetPowers()
    {
        return string.Join("\n", owned.ConvertAll(key => powerups[key].name));
    }
}
