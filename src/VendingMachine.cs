using UnityEngine;

/// <summary>
/// A vending machine in a hall or area: its stock comes from the VendingProvider when it appears,
/// and pressing Up while the player stands at it opens its screen.
/// </summary>
public class VendingMachine : MonoBehaviour
{
    public VendingRequest vr;

    // The screen this run uses: keys or touch.
    public VendingMachineUI vendingMachineUI;
    public Mobile_VendingMachineUI mobileVendingMachineUI;

    TitleScreenKeyActions keys;

    void Start()
    {
        vr = new VendingProvider().GetVendingRequest();
        keys = TitleScreenKeyActions.CreateWithDefaultBindings();
    }

    void Update()
    {
        GameLoop gameLoop = StateDispatcher.gameLoop;

        if (keys.Up.WasPressed && !gameLoop.blockUpdate
            && GetComponent<BoxCollisionMask>().Overlaps(gameLoop.playerController.collisionBox))
        {
            OpenShop();
        }
    }

    public void OpenShop()
    {
        if (vendingMachineUI != null)
        {
            vendingMachineUI.gameObject.SetActive(true);
            vendingMachineUI.OpenShop();
        }
        else
        {
            mobileVendingMachineUI.gameObject.SetActive(true);
            mobileVendingMachineUI.OpenShop();
        }
    }
}
