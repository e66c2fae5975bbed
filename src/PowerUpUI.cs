/*
 * Runs a key-driven picker for four charted power-ups. Start initializes StateDispatcher, builds
 * the items, shows their names, selects the first and switches the scene's InControlManager to
 * regular updates. After a 0.75-second delay, Up and Down move a wrapping cursor, and ResolveIndex
 * maps it to a handler that shows the description and moves the select square. Back buys the
 * current item for 2 gems, restores fixed-update input and clears the area.
 */
using System.Collections.Generic;
using UnityEngine;
using InControl;

public class PowerUpUI : MonoBehaviour
{
    public tk2dTextMesh itemDescriptionLabel;

    public GameObject selectSquare;

    public List<tk2dUIItem> items;

    public List<tk2dTextMesh> powersName;

    int currentIndexVRI;

	public PowerUpRequestItem CurrentVRI
	{
		get
		{
			return pwri[currentIndexVRI];
		}
		set
		{
			pwri[currentIndexVRI] = value;
		}
	}

	public float cash
	{
		get{
			return StateDispatcher.playerUpgradeProvider
			.attributeProvider.Cash;
		}
	}

    TitleScreenKeyActions titleScreenKeys;
    List<PowerUpRequestItem> pwri;
    /// <summary>
    /// current is the keyboard cursor. ResolveIndex passes it on to the handlers, which copy it
    /// into currentIndexVRI.
    /// </summary>
    int current;

    InControlManager inControlManager;

    float timer;

    void Start ()
	{
		StateDispatcher.Init();
        OpenShop();

        titleScreenKeys = TitleScreenKeyActions.CreateWithDefaultBindings();
        current = 0;
        DisplayCorrectedNames();
        ResolveIndex();

        // FindObjectOfType expects an InControlManager already present in the scene; this class
        // does not create one.
        inControlManager = FindObjectOfType<InControlManager>();
        inControlManager.useFixedUpdate = false;

        timer = 0 ;
	}
	
	void Update ()
	{

        // Input is ignored until timer passes 0.75 seconds; after that the timer stops growing.
        if (timer < 0.75f)
        {
            timer += Time.deltaTime;
            return;
        }
		
		if(titleScreenKeys.Up.WasPressed)
		{
			current--;
			// Wrapping with four items: Up at 0 goes to 3, and Down at 3 goes to 0.
			if (current < 0)
			{
				current = items.Count - 1;
			}
			ResolveIndex();
		}
		else if(titleScreenKeys.Down.WasPressed)
		{
			current ++;
			if(current > items.Count - 1)
			{
				current = 0;
			}
			ResolveIndex();
		}

        // The Back action, not Accept, triggers the purchase.
        if(titleScreenKeys.Back.WasPressed)
        {
            BuyItem();
        }
	}

	public void DisplayCorrectedNames()
	{
		for (int i = 0; i < pwri.Count; i++)
		{
			powersName[i].text = pwri[i].name;
		}
	}

	public void ResolveIndex()
	{
		// Only cursor values 0 to 3 map to handlers; any other value does nothing.
		switch(current)
		{
			case 0:
				FirstItemSelected();
				break;
			case 1:
				SecondItemSelected();
				break;
			case 2:
				ThirdItemSelected();
				break;
			case 3:
				FourItemSelected();
				break;
		}
	}

	public void CloseShop()
	{
		this.gameObject.SetActive(false);
	}

    public void OpenShop()
    {
        NoItemSelected();
		// All slots are hidden first, and only the first pwri.Count of them (four) are shown again
		// at the end.
		for(int i = 0; i < items.Count; i++)
		{
			items[i].gameObject.SetActive(false);
		}

		string[] powerUpString = StateDispatcher.playerUpgradeProvider
			.powerUpsProvider.GetChartedUpgrades();

		pwri = new List<PowerUpRequestItem>();

		PowerUpRequestItem newPWRI = new PowerUpRequestItem();

		newPWRI.name = powerUpString[0];
		newPWRI.description = StateDispatcher.playerUpgradeProvider
			.powerUpsProvider.powerups[powerUpString[0]].description;
		newPWRI.purchaseCallback = StateDispatcher.playerUpgradeProvider
			.powerUpsProvider.GetPowerUp;

		pwri.Add(newPWRI);


		newPWRI = new PowerUpRequestItem();

		newPWRI.name = powerUpString[1];
		newPWRI.description = StateDispatcher.playerUpgradeProvider
			.powerUpsProvider.powerups[powerUpString[1]].description;
		newPWRI.purchaseCallback = StateDispatcher.playerUpgradeProvider
			.powerUpsProvider.GetPowerUp;

		pwri.Add(newPWRI);

		newPWRI = new PowerUpRequestItem();

		newPWRI.name = powerUpString[2];
		newPWRI.description = StateDispatcher.playerUpgradeProvider
			.powerUpsProvider.powerups[powerUpString[2]].description;
		newPWRI.purchaseCallback = StateDispatcher.playerUpgradeProvider
			.powerUpsProvider.GetPowerUp;

		pwri.Add(newPWRI);


		newPWRI = new PowerUpRequestItem();

		newPWRI.name = powerUpString[3];
		newPWRI.description = StateDispatcher.playerUpgradeProvider
			.powerUpsProvider.powerups[powerUpString[3]].description;
		newPWRI.purchaseCallback = StateDispatcher.playerUpgradeProvider
			.powerUpsProvider.GetPowerUp;

		pwri.Add(newPWRI);


		// This needs items to hold at least four entries.
		for (int i = 0; i < pwri.Count; i++)
		{
			items[i].gameObject.SetActive(true);
		}
	}


    public void NoItemSelected()
    {
       itemDescriptionLabel.text = "tap an item to view";
    }

    public void FirstItemSelected()
	{
		currentIndexVRI = 0;

		DisplayVRI(CurrentVRI);
	}

    public void SecondItemSelected()
	{
		currentIndexVRI = 1;
		DisplayVRI(CurrentVRI);

	}

    public void ThirdItemSelected()
	{
		currentIndexVRI = 2;
		DisplayVRI(CurrentVRI);
	}

    public void FourItemSelected()
	{
		currentIndexVRI = 3;
		DisplayVRI(CurrentVRI);


	}

    public void DisplayVRI(PowerUpRequestItem pwri)
    {
        // For a bought item, the description changes to a thank-you line and the square stays
        // where it was.
        if (!pwri.bought)
        {
            itemDescriptionLabel.text = pwri.description;
            selectSquare.transform.position = items[currentIndexVRI].transform.position;
        }
        else
        {
            itemDescriptionLabel.text = "THANK YOU";
        }
    }

    public void BuyItem()
    {
        if (StateDispatcher.playerUpgradeProvider.attributeProvider.Gems < 2) return;
		Debug.Log("buy item");
        // The order is: callback, BuyThis, then DisplayVRI showing the bought state, then the gem
        // deduction. For example, 3 gems leave 1.
        CurrentVRI.purchaseCallback(CurrentVRI);
        CurrentVRI.BuyThis();
        DisplayVRI(CurrentVRI);
        StateDispatcher.playerUpgradeProvider.attributeProvider.Gems -= 2;
        // Turning fixed update back on reverses what Start set.
        inControlManager.useFixedUpdate = true;
        StateDispatcher.gameModeProvider.ClearArea();
    }
}
