// The start: plays Unity's part for the game's scripts. It loads the first scene, then reads one
// command a line from standard input, runs frames for it, and prints what is on screen.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// The first argument names the starting scene, TitleScreen by default, and a name starting
    /// "Mobile_" turns on the touch scenes. Input is read until it ends, a quit command arrives or
    /// the game requests quit, and each of these returns 0.
    /// </summary>
    public static int Main(string[] args)
    {
        string start = args.Length > 0 ? args[0] : "TitleScreen";
        // Subscribed before Begin, so the first scene's load is reported too.
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + scene.name);
        Begin(start, start.StartsWith("Mobile_"));
        Print();

        string line;
        // quitRequested is tested before each read, so a quit raised during a command's frames
        // ends the loop without waiting for another line.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Words are split on single spaces only. Blank lines give no words and are skipped, as
            // are lines whose first word starts with "#".
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            Console.WriteLine("> " + line.Trim());
            // Run returns false only for "quit", and then nothing more is printed.
            if (!Run(words))
                return 0;
            Print();
        }
        if (Application.quitRequested)
            Console.WriteLine("the game quit");
        return 0;
    }

    /// <summary>
    /// The first word, in any case, is the command and the second is its argument, empty if absent.
    /// Further words are ignored. A word that matches no command is treated as a key to press.
    /// </summary>
    static bool Run(string[] words)
    {
        string command = words[0].ToLowerInvariant();
        string argument = words.Length > 1 ? words[1] : string.Empty;
        switch (command)
        {
            case "quit":
                return false;
            case "wait":
                // The invariant culture makes "0.5" parse in any locale. A missing or malformed
                // number throws, and nothing here catches it.
                Wait(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "hold":
            case "release":
                // A held key stays down through later frames until "release". An unknown key name
                // still runs one frame.
                if (Key(argument, out KeyCode held))
                    Input.SetKey(held, command == "hold");
                Engine.Step();
                break;
            case "tap":
                if (!Engine.Tap(argument))
                    Console.WriteLine("no button " + argument + " on screen");
                Engine.Step();
                break;
            case "load":
                SceneManager.LoadScene(argument);
                Engine.Step();
                break;
            case "hover":
            case "unhover":
                // Matches the object's name exactly and case-sensitively, and takes the first
                // match. If nothing matches, nothing hovers, but a frame still runs.
                var item = Engine.Objects.Select(g => g.GetComponent<tk2dUIHoverItem>()).FirstOrDefault(h => h != null && h.gameObject.name == argument);
                item?.SetHover(command == "hover");
                Engine.Step();
                break;
            default:
                if (Key(words[0], out KeyCode key))
                    Press(key);
                break;
        }
        return true;
    }

    /// <summary>
    /// Starts at a scene: the services first, unless it is a title screen, then the scene and one
    /// frame. With touch, the scenes get the touch screens.
    /// </summary>
    public static void Begin(string scene, bool touch)
    {
        // Installing first subscribes Scenes.Build before the load, so the first scene gets built.
        // The Preload call is skipped for every name ending in "TitleScreen", including
        // "Mobile_TitleScreen".
        Scenes.Install(touch);
        if (!scene.EndsWith("TitleScreen"))
            StateDispatcher.Preload();
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    /// <summary>Runs frames for that long.</summary>
    public static void Wait(float seconds)
    {
        // The bound is re-evaluated on each pass. With a deltaTime of 0.25, 1 second runs 4 frames
        // and 1.1 seconds runs 5. Zero or negative seconds run none.
        for (int i = 0; i < Mathf.CeilToInt(seconds / Time.deltaTime); i++)
            Engine.Step();
    }

    /// <summary>Presses the key for one frame, then releases it for one.</summary>
    public static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Step();
        // The release frame leaves the key up before the next command, so a repeated press reads
        // as a new press.
        Input.SetKey(key, false);
        Engine.Step();
    }

    /// <summary>
    /// "Up", "Down", "Left" and "Right", in any case, become the arrow key names, and "Enter"
    /// becomes Return. The result is then parsed as a KeyCode, ignoring case. On failure the
    /// message shows the rewritten name.
    /// </summary>
    static bool Key(string name, out KeyCode key)
    {
        string[] arrows = { "Up", "Down", "Left", "Right" };
        if (arrows.Contains(name, StringComparer.OrdinalIgnoreCase))
            name += "Arrow";
        if (name.Equals("Enter", StringComparison.OrdinalIgnoreCase))
            name = "Return";
        if (Enum.TryParse(name, true, out key))
            return true;
        Console.WriteLine("unknown command or key: " + name);
        return false;
    }

    /// <summary>
    /// What would be on screen: the texts (with their colour where it is not white), the buttons,
    /// the camera, and in play the player, the bodies and the HUD's bars; and what would sound.
    /// </summary>
    static void Print()
    {
        Console.WriteLine("[" + SceneManager.GetActiveScene().name + "]");
        // A snapshot, so the text, button and camera passes all walk the same set of objects.
        var shown = Engine.Objects.ToList();
        // Texts that are empty or whitespace are skipped, and line breaks are printed as " | " so
        // each text stays on one line.
        foreach (var text in shown.Select(g => g.GetComponent<tk2dTextMesh>()).Where(t => t != null && t.text.Trim().Length > 0))
            Console.WriteLine("  " + text.gameObject.name + ": " + text.text.Trim().Replace("\n", " | ")
                + (text.color == Color.white ? "" : " (" + text.color + ")"));
        // Only objects with an enabled BoxCollider2D count as buttons, listed in the order
        // Engine.Objects gives.
        var buttons = shown.Where(g => g.GetComponent<BoxCollider2D>() is BoxCollider2D b && b.enabled).Select(g => g.name).ToList();
        if (buttons.Count > 0)
            Console.WriteLine("  buttons: " + string.Join(", ", buttons));
        foreach (var camera in shown.Where(g => g.GetComponent<tk2dCamera>() != null || g.GetComponent<Camera>() != null))
            Console.WriteLine("  camera " + camera.name + " at " + camera.transform.position);
        if (Cursor.current != null)
            Console.WriteLine("  cursor: " + Cursor.current.name);

        GameLoop loop = StateDispatcher.gameLoop;
        // The play block is skipped while StateDispatcher holds no game loop. GameLoop.Awake is
        // what sets it.
        if (loop != null)
        {
            PlayerController player = loop.playerController;
            var attributes = StateDispatcher.playerUpgradeProvider.attributeProvider;
            Console.WriteLine("  player at " + (Vector2)player.transform.position + ", " + player.currentState
                + (player.facing > 0 ? ", facing right" : ", facing left") + (loop.blockUpdate ? ", play blocked" : ""));
            // Obstacles are printed first, then consumables. Consumables get no life or stun
            // suffix.
            foreach (ArcadeBody body in loop.obstacles.Concat(loop.consumables))
                Console.WriteLine("  " + body.gameObject.name + " at " + (Vector2)body.transform.position
                    + (body.isConsumable ? "" : ", life " + body.life + (body.isStunned() ? ", stunned" : "")));
            UIAdapter hud = loop.uiAdapter;
            // One character per active chunk: "#" when its red sprite is named "HpPiece",
            // otherwise "-".
            string life = string.Concat(hud.lifeChunksInOrder.Where(c => c.gameObject.activeSelf).Select(c => c.lifeRed.spriteName == "HpPiece" ? "#" : "-"));
            Console.WriteLine("  HUD: life [" + life + "], jump charges " + hud.jumpChargesObjects.Count(o => o.activeSelf)
                + ", gem bar " + hud.gemCountSprite.transform.localScale.y);
        }
        AudioManager audio = StateDispatcher.audioManager;
        if (audio != null)
        {
            Console.WriteLine("  sound: " + (audio.currentSong ?? "no song") + (audio.paused ? " (paused)" : "") + (audio.muted ? " (muted)" : "")
                + (audio.oneShots.Count > 0 ? "; " + string.Join(", ", audio.oneShots) : ""));
            // Cleared after printing, so each print lists only the one-shots played since the
            // previous print.
            audio.oneShots.Clear();
        }
    }
}
