/*
 * Runs a mobile shop for four charted power-ups. Start closes the prompt and initializes
 * StateDispatcher. It then builds four request items from GetChartedUpgrades, labels four buttons,
 * hooks each button to a handler, and disables the virtual controls. A handler sets the current
 * index and opens the purchase prompt. BuyItem runs that item's purchase callback, marks it
 * bought, takes the gems, turns the controls back on and clears the area.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mobile_PowerUpUI : MonoBehaviour
{
    public GameObject purchasePrompt;
    public tk2dTextMesh powerName;
    public tk2dTextMesh powerDescription;

    public List<ButtonConfigure> buyButtons;


    /// <summary>
    /// This index into pwri is what CurrentVRI reads and writes; the four selection handlers set it
    /// to 0, 1, 2 or 3.
    /// </summary>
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
		get
		{
			return StateDispatcher.playerUpgradeProvider
			.attributeProvider.Cash;
		}
	}

    List<PowerUpRequestItem> pwri;
    int current;

    float timer;

    void Start ()
	{
		ClosePrompter();
		// Init comes before OpenShop, which reads the power-up provider.
		StateDispatcher.Init();
        OpenShop();

        current = 0;
        DisplayCorrectedNames();

        timer = 0 ;

        StateDispatcher.virtualController.ToggleControls(false);
	}

    public void DisplayCorrectedNames()
    {
        // The loop runs over pwri, which holds four items. Together with the fixed listener lines,
        // this needs at least four buyButtons.
        for (int i = 0; i < pwri.Count; i++)
        {
            buyButtons[i].itemLabel.text = pwri[i].name;
        }

		// Listeners are added without removing earlier ones; Start is the only caller within this
		// class.
		buyButtons[0].buttonAdapter.onUp.AddListener(FirstItemSelected);
		buyButtons[1].buttonAdapter.onUp.AddListener(SecondItemSelected);
		buyButtons[2].buttonAdapter.onUp.AddListener(ThirdItemSelected);
		buyButtons[3].buttonAdapter.onUp.AddListener(FourItemSelected);
    }



    public void CloseShop()
	{
		this.gameObject.SetActive(false);
	}
	public void ClosePrompter()
	{
		purchasePrompt.gameObject.SetActive(false);
	}
	public void OpenShop()
	{
		// Indices 0 to 3 are read, so GetChartedUpgrades must return at least four names, each a
		// key in powerups.
		string[] powerUpString = StateDispatcher.playerUpgradeProvider
			.powerUpsProvider.GetChartedUpgrades();

		pwri = new List<PowerUpRequestItem>();

		PowerUpRequestItem newPWRI = new PowerUpRequestItem();

		newPWRI.name = powerUpString[0];
		newPWRI.description = StateDispatcher.playerUpgradeProvider
			.powerUpsProvider.powerups[powerUpString[0]].description;
		// Every item gets the same GetPowerUp callback. It is passed the item itself when a
		// purchase happens.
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

    public void FourItemSelected()
    {
        currentIndexVRI = 3;
		ShowPrompter(CurrentVRI);


    }
	/// <summary>
	/// The parameter shadows the pwri list field; inside this method it is the single item passed
	/// in.
	/// </summary>
	public void ShowPrompter(PowerUpRequestItem pwri)
	{
		purchasePrompt.gameObject.SetActive(true);
		powerName.text = pwri.name;
		powerDescription.text = pwri.description;
	}

    /// <summary>
    /// A purchase costs 2 gems; with fewer, the tap does nothing.
    /// </summary>
    public void BuyItem()
    {
        if (StateDispatcher.playerUpgradeProvider.attributeProvider.Gems < 2) return;
        Debug.Log("buy item");
		// The order is: callback, then BuyThis, then the gem deduction. For example, 5 gems leave
		// 3.
		CurrentVRI.purchaseCallback(CurrentVRI);
        CurrentVRI.BuyThis();
        StateDispatcher.playerUpgradeProvider.attributeProvider.Gems -= 2;

        StateDispatcher.virtualController.ToggleControls(true);
        StateDispatcher.gameModeProvider.ClearArea();
    }
}
