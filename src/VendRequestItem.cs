using System;

/// <summary>
/// One item on sale in a vending machine; purchaseCallback applies the purchase.
/// </summary>
public class VendRequestItem
{
    public string name;
    public string description;
    public int cost;
    public bool bought;
    public Action<VendRequestItem> purchaseCallback;

    public void BuyThis()
    {
        bought = true;
    }
}
