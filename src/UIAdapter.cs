/*
 * Keeps the in-game HUD in step with player stats, power-ups and the usable item. SetUp subscribes
 * UpdateUI, UpdatePowerUps and UpdateItems to StateDispatcher's change notifications, hides the
 * boss bar and FPS text, and finds the pause UI by its tag. SoftSetup re-subscribes only the stat
 * listener. UpdateUI dispatches on a stat key string and redraws just that key's widget, while
 * UpdateAll pushes every key plus powers and items at once. PauseScreen fills the pause panel with
 * the active item and the current stage name.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAdapter : MonoBehaviour
{
    public GameObject lifeSprite;
    public GameObject[] jumpChargesObjects;
    public GameObject gemCountSprite;

    public tk2dTextMesh cashCount;
    public tk2dTextMesh currentItem;
    public tk2dTextMesh powerUps;

    public List<LifeChunkUiHelper> lifeChunksInOrder;

    public GameObject pauseScreen;
    public tk2dTextMesh itemInfo;
    public tk2dSprite itemImage;
    public tk2dTextMesh areaName;
    public tk2dSprite itemIcon;
    public tk2dTextMesh livesLeft;

    public SpriteRenderer bossLife;
    public tk2dTextMesh fps;

    public Mobile_PauseUI mobilePause;

    public void SetUp ()
    {
        StateDispatcher.AddOnPlayerStatListener (UpdateUI);
        StateDispatcher.playerUpgradeProvider.powerUpsProvider.onNewPower += UpdatePowerUps;
        StateDispatcher.usableItemProvider.onItemChanges += UpdateItems;

        bossLife.gameObject.SetActive (false);
        fps.gameObject.SetActive (false);

        // Requires an object tagged PauseRoot that carries a Mobile_PauseUI component.
        mobilePause = GameObject.FindGameObjectWithTag ("PauseRoot").GetComponent<Mobile_PauseUI> ();
        mobilePause.SetUpPowers ();
    }

    void Update ()
    {
    }

    public void SoftSetup ()
    {
        StateDispatcher.AddOnPlayerStatListener (UpdateUI);
    }

    public void PauseScreen ()
    {
        pauseScreen.gameObject.SetActive (true);

        if (StateDispatcher.usableItemProvider.HasItem ()) {
            string item = StateDispatcher.usableItemProvider.ActiveItem ();

            // The active item's name is also the key into usableItems for its description.
            itemInfo.text = item + " - " + StateDispatcher.usableItemProvider.usableItems [item].description;

            itemImage.color = Color.white;
        } else {
            itemInfo.text = " none ";
            itemImage.color = Color.black;
        }

        areaName.text = StateDispatcher.gameModeProvider.GetCurrentStage ();
    }

    public void UpdateAll ()
    {
        UpdateUI ("hp");
        UpdateUI ("jumpCharges");
        UpdateUI ("activeGems");
        UpdateUI ("cash");
        UpdateUI ("lives");

        UpdatePowerUps ();
        UpdateItems ();
    }

    private void UpdateItems ()
    {
        currentItem.text = StateDispatcher.usableItemProvider.GetItemsString ();

        if (StateDispatcher.usableItemProvider.HasItem ()) {
            // A category outside these four leaves the icon's previous sprite in place.
            UsableItemProvider.Categories category = StateDispatcher.usableItemProvider.ActiveCategory ();
            itemIcon.gameObject.SetActive (true);
            currentItem.color = Color.white;
            if (category == UsableItemProvider.Categories.BOOST) {
                itemIcon.SetSprite ("ItemDuration");
            } else if (category == UsableItemProvider.Categories.ACTION) {
                itemIcon.SetSprite ("ItemAction");
            } else if (category == UsableItemProvider.Categories.PASSIVE) {
                itemIcon.SetSprite ("ItemPassive");
            } else if (category == UsableItemProvider.Categories.MULTIUSE) {
                itemIcon.SetSprite ("Item");
            }
        } else {
            itemIcon.gameObject.SetActive (false);
        }
    }

    public void UpdatePowerUps ()
    {
        powerUps.text = StateDispatcher.playerUpgradeProvider.powerUpsProvider.GetPowers ();
    }

    void UpdateUI (string key)
    {
        // Keys not matched below are ignored.
        if (key == "hp") {
            float hp = StateDispatcher.playerUpgradeProvider.attributeProvider.hp;
            float maxHp = StateDispatcher.playerUpgradeProvider.attributeProvider.GetMaxValue ("hp");

            // Chunk i+1 is shown when it is within maxHp and filled when it is within hp. Example:
            // with maxHp 4 and hp 2.5, chunks 1 and 2 gain, chunks 3 and 4 lose, and any further
            // chunks stay hidden.
            for (int i = 0; i < lifeChunksInOrder.Count; i++)
            {
                int chunkNumber = i + 1;
                lifeChunksInOrder [i].gameObject.SetActive (false);

                if (chunkNumber <= maxHp)
                {
                    lifeChunksInOrder [i].gameObject.SetActive (true);
                    if (chunkNumber <= hp)
                    {
                        lifeChunksInOrder [i].GainThisLife ();
                    }
                    else
                    {
                        lifeChunksInOrder [i].LoseThisLife ();

                    }
                }
            }
        } else if (key == "jumpCharges") {
            float value = StateDispatcher.playerUpgradeProvider.attributeProvider.GetRuntimeValue ("jumpCharges");

            for (int i = 0; i < jumpChargesObjects.Length; i++)
            {
                jumpChargesObjects [i].gameObject.SetActive (false);
            }

            // Truncates the charge count, so 2.7 shows two objects.
            for (int i = 0; i < (int)value; i++)
            {
                jumpChargesObjects [i].gameObject.SetActive (true);
            }
        } else if (key == "activeGems") {
            float experiance = StateDispatcher.playerUpgradeProvider.attributeProvider.GetRuntimeValue ("activeGems");
            // The fill ratio is clamped to 0..1 and applied as the y scale; for example, 30 of 120
            // gives 0.25.
            float actualValue = Mathf.Clamp (experiance / StateDispatcher.playerUpgradeProvider.attributeProvider.ExpForNextLevel (), 0, 1);

            gemCountSprite.transform.localScale = new Vector3 (1, actualValue, 1);
        } else if (key == "cash") {
            float val = StateDispatcher.playerUpgradeProvider.attributeProvider.GetRuntimeValue ("cash");
            // "00" pads to two digits and rounds: 7 shows x07, 7.6 shows x08 and 123 shows x123.
            cashCount.text = "x" + val.ToString ("00");
        } else if (key == "lives") {
            // Shows one less than the stored value, so 3 shows Lives x2.
            livesLeft.text = "Lives x" + (StateDispatcher.playerUpgradeProvider.attributeProvider.GetRuntimeValue ("lives") - 1);
        }
    }
}
