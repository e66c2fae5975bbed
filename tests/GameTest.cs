using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh: no objects, no services, and scenes built by the start's
/// scene builder; it fails if a script threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Engine.Reset();
        foreach (FieldInfo field in typeof(StateDispatcher).GetFields(BindingFlags.Public | BindingFlags.Static))
            field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        Application.quitRequested = false;
        Application.lastOpenedURL = null;
        Cursor.current = null;
    }

    public void Dispose()
    {
        Assert.Empty(Engine.exceptions);
    }

    protected static AttributeProvider Attributes => StateDispatcher.playerUpgradeProvider.attributeProvider;

    protected static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>Starts at a scene as the start does: services first, unless it is a title screen.</summary>
    protected static void Start(string scene, bool touch = false) => Program.Begin(scene, touch);

    protected static void Wait(float seconds) => Program.Wait(seconds);

    protected static void Press(KeyCode key) => Program.Press(key);

    protected static void Hold(KeyCode key, float seconds)
    {
        Input.SetKey(key, true);
        Wait(seconds);
        Input.SetKey(key, false);
    }

    protected static void Tap(string button)
    {
        Assert.True(Engine.Tap(button), "no button " + button);
        Engine.Step();
    }

    /// <summary>The text shown by the active object of that name, or null when none is shown.</summary>
    protected static tk2dTextMesh Text(string name)
        => Engine.Objects.Where(g => g.name == name).Select(g => g.GetComponent<tk2dTextMesh>()).FirstOrDefault(t => t != null);

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
}
