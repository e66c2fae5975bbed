/*
 * Clears the announced area once, 1.3 seconds after Start; timer then becomes -1 so the check
 * stops passing.
 */
using UnityEngine;

public class HallAnnouncerUI : MonoBehaviour
{
    float timer;

    void Start()
    {
        timer = Time.time;
    }

    void Update()
    {
        if(timer > 0 && Time.time - timer > 1.3f)
        {
            StateDispatcher.gameModeProvider.ClearArea();
            timer = -1;
        }
    }
}
