/*
 * Shows the upcoming scene's name as spaced words. Once 1.3 seconds have passed since Start, it
 * clears the announced area.
 */
using System;
using UnityEngine;

public class AreaAnnouncerUI : MonoBehaviour
{
    public tk2dTextMesh areaName;

    float timer;

    void Start()
    {
        // The split turns "DarkForestHall" into "Dark", "Forest" and "Hall", so the label reads
        // "Dark Forest Hall " with a trailing space.
        var words = SplitCamelCase(StateDispatcher.gameModeProvider.nextScene);

        areaName.text = string.Empty;
        for(int i = 0; i < words.Length; i++)
        {
            areaName.text += words[i] + " ";
        }

        timer = Time.time;
    }

    void Update()
    {
        if(timer > 0 && Time.time - timer > 1.3f)
        {
            StateDispatcher.gameModeProvider.ClearArea();
            // Setting timer to -1 makes the guard fail from then on, so ClearArea runs only once.
            timer = -1;
        }
    }

    string[] SplitCamelCase(string source)
    {
        // The lookahead splits before each capital letter. The (?<!^) part skips position zero, so
        // the result has no empty first entry.
        return System.Text.RegularExpressions.
            Regex.Split(source, @"(?<!^)(?=[A-Z])");
    }

}
