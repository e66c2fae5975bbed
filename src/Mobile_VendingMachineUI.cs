/*
 * Runs a vending machine menu over vendingMachine.vr.items. OpenShop labels and prices three
 * buttons, colors each price by whether it is affordable, and marks bought items sold out. It also
 * rebinds handlers, grounds the player, blocks the game loop and disables the virtual controls. A
 * tap picks an index and opens the prompt only for an unbought, affordable item. canBuy carries
 * that result to BuyItem, which purchases the item, refreshes the cash label and sells out the
 * button. CloseShop unblocks the loop and restores the controls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Mobile_VendingMachineUI : MonoBehaviour
{

    public tk2dTextMesh itemNameLabel;
    public tk2dTextMesh itemDescriptionLabel;

    public GameObject PurchasePrompt;

    public tk2dTextMesh playerCash;

    public List<ButtonConfigure> buyButtons;

    public VendingMachine vendingMachine;

    int currentIndexVRI;

    /// <summary>
    /// Only ShowPrompter sets this to true, while Start and ClosePrompter clear it. So BuyItem
    /// works only after an affordable item's prompt has opened.
    /// </summary>
    private bool canBuy;

    public VendRequestItem CurrentVRI
    {
        get
        {
            // CurrentVRI indexes the machine's own item list directly.
            return vendingMachine.vr.items[currentIndexVRI];
        }
        set
        {
            vendingMachine.vr.items[currentIndexVRI] = value;
        }
    }

    public float cash
    {
        get
        {
            return StateDispatcher.playerUpgradeProvider.attributeProvider.Cash;
        }
    }

    float timer;

    void Start ()
    {
        canBuy = false;
	}

	public void CloseShop()
	{
		this.gameObject.SetActive(false);

        // This clears the blockUpdate flag that OpenShop set.
        StateDispatcher.gameLoop.blockUpdate = false;
        StateDispatcher.audioManager.PlayOneShot("ExitVendingMachine");

        StateDispatcher.virtualController.ToggleControls(true);
    }

    public void OpenShop()
    {
        ClosePrompter();
        StateDispatcher.virtualController.ToggleControls(false);

        // The "0000" format pads to at least four digits, e.g. 75 shows as "0075".
        playerCash.text = "cash: " 
            + StateDispatcher.playerUpgradeProvider.attributeProvider.Cash.ToString("0000");

        

        // buyButtons needs at least as many entries as the machine has items.
        for (int i = 0; i < vendingMachine.vr.items.Count; i++)
        {
            if (!vendingMachine.vr.items[i].bought)
            {
                buyButtons[i].itemLabel.text = vendingMachine.vr.items[i].name;
                buyButtons[i].itemPrice.text = vendingMachine.vr.items[i].cost + "";
                // Equal cash counts as affordable: cash 50 against cost 50 shows green, matching
                // the >= test in ShowPrompter.
                if (cash < vendingMachine.vr.items[i].cost)
                {
                    buyButtons[i].itemPrice.color = Color.red;
                }
                else
                {
                    buyButtons[i].itemPrice.color = Color.green;
                }
            }
            else
            {
                SetButtonToSold(buyButtons[i]);
            }
        }

		// Each OpenShop removes the handlers before adding them again, so a tap runs each once.
		buyButtons[0].buttonAdapter.onUp.RemoveListener(FirstItemSelected);
		buyButtons[1].buttonAdapter.onUp.RemoveListener(SecondItemSelected);
		buyButtons[2].buttonAdapter.onUp.RemoveListener(ThirdItemSelected);
		buyButtons[0].buttonAdapter.onUp.AddListener(FirstItemSelected);
		buyButtons[1].buttonAdapter.onUp.AddListener(SecondItemSelected);
		buyButtons[2].buttonAdapter.onUp.AddListener(ThirdItemSelected);

        // The player is put into the ground state before the loop is blocked.
        StateDispatcher.gameLoop.playerController.ToGroundState();
        StateDispatcher.gameLoop.blockUpdate = true;

        StateDispatcher.virtualController.UseNormalUpdate();

        StateDispatcher.audioManager.PlayOneShot("VendingMachine");
        timer = 0f;

    }

    public void SetButtonToSold(ButtonConfigure buttonConfigure)
    {
        buttonConfigure.itemLabel.text = "SOLD OUT";
        buttonConfigure.itemPrice.text = string.Empty;
        // Disabling the collider and removing every onUp listener stops further taps on this
        // button. OnButtonDown is also invoked on its adapter.
        buttonConfigure.buttonAdapter.GetComponent<BoxCollider2D>().enabled = false;
        buttonConfigure.buttonAdapter.OnButtonDown();
        buttonConfigure.buttonAdapter.onUp.RemoveAllListeners();
    }


    public void FirstItemSelected()
    {
        currentIndexVRI = 0;

		ShowPrompter(CurrentVRI);

    }

    public void SecondItemSelected()
    {
        currentIndexVRI = 1;
		ShowPrompter(CurrentVRI);

    }

    public void ThirdItemSelected()
    {
        currentIndexVRI = 2;
		ShowPrompter(CurrentVRI);

    }
	public void ClosePrompter()
	{
        canBuy = false;
		PurchasePrompt.gameObject.SetActive(false);
	}
	public void ShowPrompter(VendRequestItem vri)
	{
		if (!vri.bought)
		{
            // The cost is read from CurrentVRI rather than vri; the handlers always pass
            // CurrentVRI, so the two match.
            if(cash >= CurrentVRI.cost)
            {
                canBuy = true;
                PurchasePrompt.gameObject.SetActive(true);

                itemNameLabel.text = vri.name;
                itemDescriptionLabel.text = vri.description;
            }
            else
            {
                // An unaffordable tap only clears canBuy and leaves the prompt unchanged.
                canBuy = false;
            }
			
		}
	}

    public void BuyItem()
    {
        if (canBuy)
        {
            StateDispatcher.audioManager.PlayOneShot("BUy");
            // The cash label is rebuilt after the callback and BuyThis, so it shows whatever Cash
            // holds after the purchase.
            CurrentVRI.purchaseCallback(CurrentVRI);
            CurrentVRI.BuyThis();
            playerCash.text = "cash: " + StateDispatcher.playerUpgradeProvider
                .attributeProvider.Cash.ToString("0000");
            // currentIndexVRI still points at the tapped button, so that button becomes sold out.
            SetButtonToSold(buyButtons[currentIndexVRI]);
            ClosePrompter();
        }
    }


}

/// <summary>
/// Marked Serializable so each list entry's label, price text and adapter can be set in the
/// inspector.
/// </summary>
[Serializable]
public class ButtonConfigure
{
    public tk2dTextMesh itemLabel;
    public tk2dTextMesh itemPrice;
    public ButtonAdapter buttonAdapter;
}
