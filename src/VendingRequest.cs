using System.Collections.Generic;

/// <summary>
/// A vending machine's stock: its kind and the items on sale.
/// </summary>
public struct VendingRequest
{
    public string r_type;
    public List<VendRequestItem> items;
}
