using System;
using System.Collections.Generic;

/// <summary>
/// Actions that run once, after a delay in the game loop's fixed time.
/// </summary>
public class GameEventCollection
{
    List<KeyValuePair<float, Action>> events = new List<KeyValuePair<float, Action>>();

    public void CreateNewEvent(float delay, Action action)
    {
        events.Add(new KeyValuePair<float, Action>(StateDispatcher.fixedElapsedTime + delay, action));
    }

    public void RunDueEvents()
    {
        var due = events.FindAll(e => e.Key <= StateDispatcher.fixedElapsedTime);
        events.RemoveAll(e => e.Key <= StateDispatcher.fixedElapsedTime);
        foreach (var e in due)
            e.Value();
    }
}
