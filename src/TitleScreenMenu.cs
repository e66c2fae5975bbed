/*
 * Drives one vertical title menu. Each frame it reads the root's shared key actions, moves
 * currentOption with wrap-around, recolors the options so only the current one is red, and asks
 * the root to move the selector. Accept passes the chosen item's stateChanger to
 * TitleScreenRoot.ChangeState.
 */
using UnityEngine;
using System.Collections.Generic;

public class TitleScreenMenu : MonoBehaviour
{
    public List<TitleScreenMenuItem> menuOptions;
    public TitleScreenRoot titleScreenRoot;
    public int currentOption;

    void Start ()
    {
        currentOption = 0;
    }

    public void GainFocus ()
    {
    }

    void Update ()
    {
        bool update = false;

        var up = titleScreenRoot.titleScreenKeyActions.Move.Up.WasPressed;
        var down = titleScreenRoot.titleScreenKeyActions.Move.Down.WasPressed;

        var accept = titleScreenRoot.titleScreenKeyActions.Accept.WasPressed;

        if (down || up)
        {
            update = true;
        }

        // Up wins when both are pressed in the same frame.
        if (up)
        {
            currentOption--;
        }
        else if (down)
        {
            currentOption++;
        }
        

        if (update)
        {
            // Mathf.Repeat wraps both ways: with 3 options, -1 becomes 2 and 3 becomes 0.
            currentOption = (int)Mathf.Repeat(currentOption, menuOptions.Count);
            UpdateSelector(menuOptions[currentOption].transform.position);
        }

        if (accept)
        {
            Debug.Log("Accept was pressed");
            OnSelected();
        }
    }

    public void UpdateSelector(Vector3 pos)
    {
        ClearColor();
        titleScreenRoot.UpdateSelector(pos);
        menuOptions[currentOption].textMesh.color = Color.red;
    }

    public void HighlightCurrent()
    {
        menuOptions[currentOption].textMesh.color = Color.red;
    }

    public void ClearColor ()
    {
        for (int i = 0; i < menuOptions.Count; i++)
        {
            menuOptions[i].textMesh.color = Color.white;
        }
    }

    public void OnSelected()
    {
        titleScreenRoot.ChangeState(menuOptions[currentOption].stateChanger);
    }
}
