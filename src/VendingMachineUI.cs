/*
 * Runs the vending machine menu over the items in vendingMachine.vr. OpenShop shows one slot per
 * item, labeled with its name or SOLD OUT, resets the selection to the first item, grounds the
 * player and sets gameLoop.blockUpdate; CloseShop clears the flag again. Update reads its own key
 * action set to move the selection with wrap-around, buy or close. ResolveIndex maps the selection
 * to a slot index that DisplayVRI shows and uses to decide canBuy. BuyItem runs the item's
 * purchase callback, marks it bought and closes the shop.
 */
using UnityEngine;
using System.Collections.Generic;

public class VendingMachineUI : MonoBehaviour
{
    public tk2dTextMesh itemNameLabel;
    public tk2dTextMesh itemDescriptionLabel;
    public tk2dTextMesh playerCash;
    public tk2dTextMesh costLabel;

    public List<tk2dUIItem> items;

    public List<tk2dTextMesh> itemNames;

    public VendingMachine vendingMachine;

    /// <summary>
    /// Both accessors use currentIndexVRI, which only the three ...ItemSelected methods set.
    /// </summary>
    public VendRequestItem CurrentVRI {
        get {
            return vendingMachine.vr.items [currentIndexVRI];
        }

        set {
            vendingMachine.vr.items [currentIndexVRI] = value;
        }
    }

    public float cash {
        get {
            return StateDispatcher.playerUpgradeProvider.attributeProvider.Cash;
        }
    }

    public PlayerActions playerActions {
        get {
            return StateDispatcher.gameLoop.playerController.playerActions;
        }
    }

    public GameObject selector;

    int current;
    int currentIndexVRI;

    bool canBuy;

    float timer;

    TitleScreenKeyActions titleScreenKeys;

    void Start ()
    {
        canBuy = false;
        current = 0;
        ResolveIndex ();
        // A separate instance from TitleScreenRoot's, built with the same default bindings.
        titleScreenKeys = TitleScreenKeyActions.CreateWithDefaultBindings ();
    }

    public void CloseShop ()
    {
        gameObject.SetActive (false);
        StateDispatcher.gameLoop.blockUpdate = false;
    }

    public void OpenShop ()
    {
        playerCash.text = "cash: " + StateDispatcher.playerUpgradeProvider.attributeProvider.Cash.ToString ("0000");

        for (var i = 0; i < items.Count; i++)
        {
            items [i].gameObject.SetActive (false);
        }

        // items and itemNames need at least as many entries as vr.items.
        for (var i = 0; i < vendingMachine.vr.items.Count; i++)
        {
            items [i].gameObject.SetActive (true);

            if (!vendingMachine.vr.items [i].bought)
            {
                itemNames [i].text = vendingMachine.vr.items [i].name;
            }
            else
            {
                itemNames [i].text = "SOLD OUT";
            }
        }
        current = 0;
        ResolveIndex ();

        StateDispatcher.gameLoop.playerController.ToGroundState ();
        // blockUpdate stays true until CloseShop.
        StateDispatcher.gameLoop.blockUpdate = true;
        StateDispatcher.virtualController.UseNormalUpdate ();
        StateDispatcher.audioManager.PlayOneShot ("VendingMachine");

        // Restarts the input delay checked in Update.
        timer = 0;
    }

    void Update ()
    {
        timer +=	Time.deltaTime;

        // Input is ignored for the first 0.7 s after OpenShop.
        if (timer > 0.7) {
            if (titleScreenKeys.Up.WasPressed) {
                current--;

                if (current < 0) {
                    current = vendingMachine.vr.items.Count - 1;
                }

                StateDispatcher.audioManager.PlayOneShot ("MoveInVend");
                ResolveIndex ();
            }
            else if (titleScreenKeys.Down.WasPressed) {
                current++;

                if (current > vendingMachine.vr.items.Count - 1) {
                    current = 0;
                }

                StateDispatcher.audioManager.PlayOneShot ("MoveInVend");
                ResolveIndex ();
            }

            // Back buys and Accept closes; with the default bindings, X, Backspace or Action1
            // buys, and Z, Return, Action2 or Start closes.
            if (titleScreenKeys.Back.WasPressed) {
                BuyItem ();
            }
            else if (titleScreenKeys.Accept.WasPressed) {
                StateDispatcher.audioManager.PlayOneShot ("ExitVendingMachine");
                CloseShop ();
            }
        }
    }

    public void ResolveIndex ()
    {
        // Only selections 0 to 2 are mapped; any higher current leaves the displayed item
        // unchanged.
        switch (current)
        {
            case 0:
                FirstItemSelected ();
                break;

            case 1:
                SecondItemSelected ();
                break;

            case 2:
                ThirdItemSelected ();
                break;

            default:
                break;
        }
    }

    public void NoItemSelected ()
    {
        itemNameLabel.text = string.Empty;
        itemDescriptionLabel.text = "tap an item to view";
        costLabel.text = string.Empty;
    }

    public void FirstItemSelected ()
    {
        currentIndexVRI = 0;
        DisplayVRI (CurrentVRI);
    }

    public void SecondItemSelected ()
    {
        currentIndexVRI = 1;
        DisplayVRI (CurrentVRI);
    }

    public void ThirdItemSelected ()
    {
        currentIndexVRI = 2;
        DisplayVRI (CurrentVRI);
    }

    public void DisplayVRI (VendRequestItem vri)
    {
        // Keeps the selector's x and takes the slot's y and z.
        Vector3 pos = items [currentIndexVRI].transform.position;
        pos.x = selector.transform.position.x;

        selector.transform.position = pos;

        if (!vri.bought)
        {
            itemDescriptionLabel.text = vri.description;
            costLabel.text = "price: " + vri.cost.ToString ("000");

            // canBuy reflects cash at the moment of display and is refreshed only when DisplayVRI
            // runs again.
            if (cash >= CurrentVRI.cost)
            {
                canBuy = true;
            }
            else
            {
                canBuy = false;
            }
        }
        else
        {
            itemNames [currentIndexVRI].text = "SOLD OUT";
            itemDescriptionLabel.text = string.Empty;
            costLabel.text = "price:";
            canBuy = false;
        }
    }

    public void BuyItem ()
    {
        if (canBuy)
        {
            StateDispatcher.audioManager.PlayOneShot ("BUy");
            // The callback receives the item before BuyThis runs; DisplayVRI then redraws it from
            // its bought state.
            CurrentVRI.purchaseCallback.Invoke (CurrentVRI);
            CurrentVRI.BuyThis ();
            DisplayVRI (CurrentVRI);
            playerCash.text = "cash: " + StateDispatcher.playerUpgradeProvider.attributeProvider.Cash.ToString ("0000");

            itemNames [currentIndexVRI].text = "SOLD OUT";
            // A successful purchase always closes the shop.
            CloseShop ();
        }
    }
}
