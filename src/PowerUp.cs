/// <summary>
/// One power on offer: its shown name and what it does.
/// </summary>
public class PowerUp
{
    public string name;
    public string description;

    public PowerUp(string _name, string _description)
    {
        name = _name;
        description = _description;
    }
}
