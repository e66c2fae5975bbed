using System;

/// <summary>
/// One power on offer in the power-up shop; purchaseCallback grants it.
/// </summary>
public class PowerUpRequestItem
{
    public string name;
    public string description;
    public bool bought;
    public Action<PowerUpRequestItem> purchaseCallback;

    public void BuyThis()
    {
        bought = true;
    }
}
