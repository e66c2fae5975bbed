// Builds each scene when the game loads it, as Unity would load it from its scene file: the objects
// whose scripts the game holds for that scene, with the fields those scripts read set. No art.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
    /// <summary>
    /// Scene names built as play areas. Only "MidHall" counts as a hall, which gets no enemy.
    /// </summary>
    static readonly string[] Areas = { "FullAreaGenerator", "JacoBossScene", "BirdroBossScene", "PeakMasterBossScene", "FinalArea", "MidHall" };
    static readonly string[] Powers = { "glidepunch", "spiritpunch", "plumbercape", "greed" };
    /// <summary>
    /// Root objects of the scene being built. Build clears the list first and wakes every object in
    /// it at the end.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>Whether the run has the touch screen's scenes (else the keyboard's).</summary>
    public static bool touch;

    /// <summary>
    /// Call this once. Each call adds another sceneLoaded handler, and every handler builds the
    /// scene again.
    /// </summary>
    public static void Install(bool touchScreen)
    {
        touch = touchScreen;
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
    }

    /// <summary>
    /// The builder is chosen by exact scene name, except for announcers, which match on the
    /// "AreaAnnouncer" suffix. An unknown name gets a message and no objects.
    /// </summary>
    static void Build(string name)
    {
        roots.Clear();
        // Only a play area sets this. It runs after the scene's objects are awake.
        Action afterwards = null;
        if (name == "TitleScreen") TitleScreen();
        else if (name == "Mobile_TitleScreen") MobileTitleScreen();
        else if (name == "IntroScene" || name == "Mobile_IntroScene") Story(name, "Game");
        else if (name == "OutroScene") Story(name, "GameOver");
        else if (name.EndsWith("AreaAnnouncer")) AreaAnnouncer(name);
        else if (name == "HallAnnouncer") Add<HallAnnouncerUI>(Root(name));
        else if (Areas.Contains(name)) afterwards = Area(name == "MidHall");
        else if (name == "Mobile_PowerUpScene") MobilePowerUpScene();
        else if (name == "PowerUpScene") PowerUpScene();
        else if (name == "LifeLossScene") LifeLossScene();
        else if (name == "Mobile_GameOverScene") GameOverScene();
        else if (name == "Results") ResultsScene();
        else Console.WriteLine("(no script for scene " + name + ": it is loaded empty)");

        // Roots wake in the order they were created. Roots made with show false are not in the
        // list and stay inactive.
        foreach (GameObject root in roots.ToList())
            root.SetActive(true);
        // Runs after activation, when GameLoop's Awake has already registered the loop with
        // StateDispatcher.
        afterwards?.Invoke();
    }

    static void TitleScreen()
    {
        GameObject go = Root("TitleScreen");
        TitleScreenRoot root = Add<TitleScreenRoot>(go);
        root.titleScreenMusic = new AudioClip { name = "TitleScreenMusic" };
        root.happyCursor = new Texture2D { name = "HappyCursor" };
        root.selector = Add<SpriteRenderer>(Child(go, "Selector"));
        // Each menu's options come as pairs of shown text and state-changer name.
        root.menus = new List<TitleScreenMenu>
        {
            Menu(go, root, "MainMenu", "Press Start", "openMainMenu"),
            Menu(go, root, "GameMenu", "Start Game", "startGame", "Easy", "easy", "Quit", "quit")
        };
        // Each link is a button whose click calls the root's method, and whose hover toggles also
        // reach OnHoverSimple on the same object.
        foreach (var link in new (string, Action)[] { ("Twitter", root.GoToTwitter), ("Buy", root.GoToBuyPage) })
            Add<tk2dUIHoverItem>(Button(go, link.Item1, link.Item2)).OnToggleHover += root.OnHoverSimple;
    }

    static TitleScreenMenu Menu(GameObject parent, TitleScreenRoot root, string name, params string[] options)
    {
        GameObject go = Child(parent, name);
        TitleScreenMenu menu = Add<TitleScreenMenu>(go);
        menu.titleScreenRoot = root;
        menu.menuOptions = new List<TitleScreenMenuItem>();
        // Options are read in pairs. An odd count throws on the last, unpaired entry.
        for (int i = 0; i < options.Length; i += 2)
        {
            // The y offset uses the pair's first index, so items sit 20 apart. For GameMenu: Start
            // Game at 0, Easy at -20 and Quit at -40.
            TitleScreenMenuItem item = Add<TitleScreenMenuItem>(Child(go, options[i], 0, -10 * i));
            item.stateChanger = options[i + 1];
            item.textMesh = Add<tk2dTextMesh>(item.gameObject);
            item.textMesh.text = options[i];
            menu.menuOptions.Add(item);
        }
        return menu;
    }

    static void MobileTitleScreen()
    {
        tk2dCamera camera = Add<tk2dCamera>(Root("Camera"));
        GameObject go = Root("Mobile_TitleScreen");
        MobileTitleScreenRoot root = Add<MobileTitleScreenRoot>(go);
        root.placeCamera = camera;
        root.titleScreen = new Vector3(0, 300, -10);
        root.titleScreenMusic = new AudioClip { name = "TitleScreenMusic" };
        Button(go, "Start", root.StartGame);
        Button(go, "Buy", root.GoToBuyPage);
    }

    /// <summary>
    /// The intro ends with "Game", the outro with "GameOver". Each shows a continue text after a
    /// 1.5 delay.
    /// </summary>
    static void Story(string name, string endType)
    {
        GameObject go = Root(name);
        StoryRootComponent story = Add<StoryRootComponent>(go);
        story.continueButton = Text(go, "Continue", "Press any key");
        story.delay = 1.5f;
        story.endType = endType;
    }

    static void AreaAnnouncer(string name)
    {
        GameObject go = Root(name);
        // The area label starts empty.
        Add<AreaAnnouncerUI>(go).areaName = Text(go, "AreaName");
    }

    /// <summary>
    /// A play scene: the level's solid boxes, the player, an enemy (not in halls), a vending
    /// machine, the HUD, the pause overlay and the exit; loot to pick up is dropped once it runs.
    /// </summary>
    static Action Area(bool hall)
    {
        // GameLoop is the first root, so it wakes before the player, HUD and bodies built after
        // it.
        GameLoop loop = Add<GameLoop>(Root("GameLoop"));
        Add<EffectsManager>(Root("EffectsManager"));
        // The floor's top is at y 0 and it spans x -220 to 420. The walls are 32 wide and flush
        // with the floor's ends: the left one spans x -252 to -220, the right one 420 to 452. Both
        // rise from y 0 to 200.
        loop.solids = new List<BoxCollisionMask>
        {
            Box(Root("Floor", 100, -16), 640, 32),
            Box(Root("LeftWall", -236, 100), 32, 200),
            Box(Root("RightWall", 436, 100), 32, 200)
        };
        // The exit spans x 392 to 408 and y 0 to 48, so it stands on the floor just left of the
        // right wall.
        loop.exit = Box(Root("Exit", 400, 24), 16, 48);
        loop.playerController = Player();
        if (!hall)
            Enemy(150);
        // The machine sits at x 200 in a hall and x 260 elsewhere. Its box is not among the
        // solids, so it never blocks movement.
        VendingMachine(hall ? 200 : 260);
        loop.uiAdapter = Hud();
        // If an object tagged PauseRoot can already be found, it is used and no second overlay is
        // made.
        if (GameObject.FindGameObjectWithTag("PauseRoot") == null)
            PauseOverlay();
        // Returned rather than run, so Build drops the loot only after the scene is awake.
        return () => StateDispatcher.DropLoot(new Vector3(80, 8), 2, 0);
    }

    static PlayerController Player()
    {
        // The 16x24 box centred at y 12 puts the player's feet at y 0, on the floor.
        GameObject go = Root("Player", 0, 12);
        PlayerController player = Add<PlayerController>(go);
        player.collisionBox = Box(go, 16, 24);
        player.spriteGroup = Child(go, "SpriteGroup");
        GameObject sprite = Child(player.spriteGroup, "Sprite");
        player.tkSprite = Add<tk2dSprite>(sprite);
        player.tkSpriteAnimator = Add<tk2dSpriteAnimator>(sprite);
        // The clip file is read again each time a play area is built.
        player.tkSpriteAnimator.Library = PlayerClips();
        player._attachPoints = Add<tk2dSpriteAttachPoint>(sprite);
        player.spiritPunchLaunchSpot = Child(player.spriteGroup, "LaunchSpot", 12, 0).transform;
        return player;
    }

    /// <summary>
    /// Each line of PlayerClips.txt beside the executable is one clip: a name, fps, "loop" or
    /// anything else for Once, then one token per frame, where "-" means no event. For example,
    /// "Run 12 loop - step - step" gives a looping 12 fps clip with events "", "step", "", "step".
    /// The "#" test applies to the untrimmed line, and a missing file throws.
    /// </summary>
    static tk2dSpriteAnimation PlayerClips()
    {
        var clips = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "PlayerClips.txt"))
            .Where(line => line.Trim().Length > 0 && !line.StartsWith("#"))
            .Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            .Select(words => new tk2dSpriteAnimationClip
            {
                name = words[0],
                fps = float.Parse(words[1], CultureInfo.InvariantCulture),
                wrapMode = words[2] == "loop" ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once,
                frames = words.Skip(3).Select(e => new tk2dSpriteAnimationFrame { eventInfo = e == "-" ? string.Empty : e }).ToArray()
            });
        // The query is deferred, so the file is read here.
        return new tk2dSpriteAnimation { clips = clips.ToArray() };
    }

    static void Enemy(float x)
    {
        GameObject go = Root("Enemy", x, 8);
        ArcadeBody body = Add<ArcadeBody>(go);
        body.life = 2;
        body.gravity = 800;
        body.useFriction = true;
        body.frictionAmount = 300;
        body.stunTime = 1.3f;
        // The collision box and hit box are the same component. The enemy sits at y 8 with a
        // 16-high box, so its bottom is on the floor.
        body.collisionBox = body.hitBox = Box(go, 16, 16);
        body.spriteGroup = Child(go, "SpriteGroup");
        body.tk2dSpriteAnimator = Add<tk2dSpriteAnimator>(Child(body.spriteGroup, "Sprite"));
        body.deathAnime = "Death";
        body.explosion = "MainExplosion";
    }

    static void VendingMachine(float x)
    {
        GameObject go = Root("VendingMachine", x, 24);
        Box(go, 32, 48);
        VendingMachine machine = Add<VendingMachine>(go);
        // Built with show false, so the screen stays out of roots and remains inactive after
        // Build.
        GameObject screen = Root("VendingScreen", 0, 0, false);
        // Touch runs get the tap-driven shop, and keyboard runs get the slot-and-selector one.
        if (touch)
        {
            Mobile_VendingMachineUI ui = Add<Mobile_VendingMachineUI>(screen);
            ui.vendingMachine = machine;
            ui.PurchasePrompt = Child(screen, "PurchasePrompt");
            ui.itemNameLabel = Text(ui.PurchasePrompt, "ItemName");
            ui.itemDescriptionLabel = Text(ui.PurchasePrompt, "ItemDescription");
            Button(ui.PurchasePrompt, "Buy", ui.BuyItem);
            Button(ui.PurchasePrompt, "Cancel", ui.ClosePrompter);
            ui.playerCash = Text(screen, "PlayerCash");
            // Three buy buttons named Item1 to Item3, each with texts such as Item1Label and
            // Item1Price.
            ui.buyButtons = Enumerable.Range(1, 3).Select(i => Configure(screen, "Item" + i)).ToList();
            Button(screen, "Close", ui.CloseShop);
            machine.mobileVendingMachineUI = ui;
        }
        else
        {
            VendingMachineUI ui = Add<VendingMachineUI>(screen);
            ui.vendingMachine = machine;
            ui.itemNameLabel = Text(screen, "ItemName");
            ui.itemDescriptionLabel = Text(screen, "ItemDescription");
            ui.playerCash = Text(screen, "PlayerCash");
            ui.costLabel = Text(screen, "Cost");
            // Slots sit at y -20, -40 and -60, and each holds its own Item text.
            ui.items = Enumerable.Range(1, 3).Select(i => Add<tk2dUIItem>(Child(screen, "Slot" + i, 0, -20 * i))).ToList();
            ui.itemNames = ui.items.Select((item, i) => Text(item.gameObject, "Item" + (i + 1))).ToList();
            ui.selector = Child(screen, "Selector");
            machine.vendingMachineUI = ui;
        }
    }

    /// <summary>
    /// ButtonConfigure is a plain object, not a component. It groups the touch button with its two
    /// texts.
    /// </summary>
    static ButtonConfigure Configure(GameObject parent, string name)
    {
        ButtonAdapter button = TouchButton(parent, name);
        return new ButtonConfigure
        {
            buttonAdapter = button,
            itemLabel = Text(button.gameObject, name + "Label"),
            itemPrice = Text(button.gameObject, name + "Price")
        };
    }

    static UIAdapter Hud()
    {
        GameObject go = Root("HUD");
        UIAdapter hud = Add<UIAdapter>(go);
        hud.lifeSprite = Child(go, "Life");
        // Eight chunks, LifeChunk1 to LifeChunk8, each with a sprite and a helper. Program.Print
        // reads them in this order to draw the life bar.
        hud.lifeChunksInOrder = Enumerable.Range(1, 8).Select(i =>
        {
            GameObject chunk = Child(hud.lifeSprite, "LifeChunk" + i);
            Add<tk2dSprite>(chunk);
            return Add<LifeChunkUiHelper>(chunk);
        }).ToList();
        hud.jumpChargesObjects = Enumerable.Range(1, 3).Select(i => Child(go, "JumpCharge" + i)).ToArray();
        hud.gemCountSprite = Child(go, "GemBar");
        hud.cashCount = Text(go, "Cash");
        hud.currentItem = Text(go, "Items");
        hud.powerUps = Text(go, "Powers");
        hud.livesLeft = Text(go, "Lives");
        hud.itemIcon = Add<tk2dSprite>(Child(go, "ItemIcon"));
        hud.bossLife = Add<SpriteRenderer>(Child(go, "BossLife"));
        hud.fps = Text(go, "Fps");
        hud.pauseScreen = Child(go, "PauseScreen");
        // Hidden at build. GameLoop.PromptPause hides it again when unpausing.
        hud.pauseScreen.SetActive(false);
        hud.itemInfo = Text(hud.pauseScreen, "ItemInfo");
        hud.itemImage = Add<tk2dSprite>(Child(hud.pauseScreen, "ItemImage"));
        hud.areaName = Text(hud.pauseScreen, "AreaName");
        return hud;
    }

    static void PauseOverlay()
    {
        GameObject go = Root("PauseRoot");
        // The tag is what Area looks for to avoid building a second overlay.
        go.tag = "PauseRoot";
        Mobile_PauseUI pause = Add<Mobile_PauseUI>(go);
        pause.borderlessPauseButton = Button(go, "Pause", () =>
        {
            // Pressed outside a play area, the button does nothing.
            if (StateDispatcher.gameLoop != null) StateDispatcher.gameLoop.PromptPause();
        });
        pause.screenBlocker = Child(go, "ScreenBlocker");
        pause.baseRoot = Child(go, "PauseMenu");
        pause.uiCam = Add<Camera>(Child(pause.baseRoot, "UICamera"));
        pause.mainScreen = Child(pause.baseRoot, "MainScreen");
        pause.powerScreen = Child(pause.baseRoot, "PowersScreen", 400, 0);
        Button(pause.mainScreen, "Resume", pause.CloseWindow);
        Button(pause.mainScreen, "Item", pause.ViewItem);
        Button(pause.mainScreen, "ShowPowers", pause.ToPowersScreen);
        Button(pause.powerScreen, "Back", pause.ToMainScreen);
        pause.powersCollection = Child(pause.powerScreen, "PowersCollection");
        // One touch button per power, whose PowerAdapter key equals the button's name.
        foreach (string key in Powers)
            Add<PowerAdapter>(TouchButton(pause.powersCollection, key).gameObject).key = key;
        pause.prompter = Child(pause.baseRoot, "Prompt");
        pause.titleLabel = Text(pause.prompter, "Title");
        pause.descriptionLabel = Text(pause.prompter, "Description");
        Button(pause.prompter, "ClosePrompt", pause.ClosePrompt);
    }

    static void MobilePowerUpScene()
    {
        GameObject go = Root("Mobile_PowerUpScene");
        Mobile_PowerUpUI ui = Add<Mobile_PowerUpUI>(go);
        ui.purchasePrompt = Child(go, "PurchasePrompt");
        ui.powerName = Text(ui.purchasePrompt, "PowerName");
        ui.powerDescription = Text(ui.purchasePrompt, "PowerDescription");
        Button(ui.purchasePrompt, "Buy", ui.BuyItem);
        Button(ui.purchasePrompt, "Cancel", ui.ClosePrompter);
        ui.buyButtons = Enumerable.Range(1, 4).Select(i => Configure(go, "Power" + i)).ToList();
    }

    static void PowerUpScene()
    {
        // Added only when no InControlManager exists yet.
        if (UnityEngine.Object.FindObjectOfType<InControlManager>() == null)
            Add<InControlManager>(Root("InControl"));
        GameObject go = Root("PowerUpScene");
        PowerUpUI ui = Add<PowerUpUI>(go);
        ui.itemDescriptionLabel = Text(go, "Description");
        ui.selectSquare = Child(go, "SelectSquare");
        ui.items = Enumerable.Range(1, 4).Select(i => Add<tk2dUIItem>(Child(go, "Slot" + i, 0, -20 * i))).ToList();
        ui.powersName = ui.items.Select((item, i) => Text(item.gameObject, "Power" + (i + 1))).ToList();
    }

    static void LifeLossScene()
    {
        GameObject go = Root("LifeLossScene");
        LifeLossRoot root = Add<LifeLossRoot>(go);
        root.livesLeft = Text(go, "LivesLeft");
        root.timer = 1f;
    }

    static void GameOverScene()
    {
        GameObject go = Root("Mobile_GameOverScene");
        GameOverRoot root = Add<GameOverRoot>(go);
        root.retry = Text(go, "Retry", "Retry");
        // Placed 20 below Retry.
        root.giveUp = Text(go, "GiveUp", "Give up", 0, -20);
        root.selector = Add<SpriteRenderer>(Child(go, "Selector"));
        GameObject hero = Child(go, "Hero");
        Add<tk2dSprite>(hero);
        root.tk2dAnimator = Add<tk2dSpriteAnimator>(hero);
        Button(go, "TryAgain", root.TryAgain);
        Button(go, "ToTitleScreen", root.ToTitleScreen);
    }

    static void ResultsScene()
    {
        GameObject go = Root("Results");
        ResultsUI ui = Add<ResultsUI>(go);
        ui.resultsNumbers = Text(go, "ResultsNumbers");
        ui.pressEnterContinue = Text(go, "PressToContinue", "Press jump or fire");
        // Hidden at build.
        ui.pressEnterContinue.gameObject.SetActive(false);
    }

    // Objects are built inactive and woken together once the scene is complete, so each script's
    // fields are set before its Awake, as when Unity loads a scene.
    static GameObject Root(string name, float x = 0, float y = 0, bool show = true)
    {
        GameObject go = new GameObject(name);
        // Deactivated before any component is added, so no Awake runs yet.
        go.SetActive(false);
        go.transform.position = new Vector3(x, y);
        // A root made with show false stays inactive after Build.
        if (show)
            roots.Add(go);
        return go;
    }

    /// <summary>
    /// Children are left active themselves. They stay asleep only because their root is inactive,
    /// and they wake with it.
    /// </summary>
    static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component, new() => go.AddComponent<T>();

    static tk2dTextMesh Text(GameObject parent, string name, string text = "", float x = 0, float y = 0)
    {
        tk2dTextMesh mesh = Add<tk2dTextMesh>(Child(parent, name, x, y));
        mesh.text = text;
        return mesh;
    }

    /// <summary>
    /// The mask goes on the given object itself and is centred on it, with the full width and
    /// height.
    /// </summary>
    static BoxCollisionMask Box(GameObject go, float width, float height)
    {
        BoxCollisionMask box = Add<BoxCollisionMask>(go);
        box.size = new Vector2(width, height);
        return box;
    }

    /// <summary>A UI button whose click calls the given method.</summary>
    static GameObject Button(GameObject parent, string name, Action onClick)
    {
        GameObject go = Child(parent, name);
        // The enabled BoxCollider2D is what Program.Print lists as a button.
        Add<BoxCollider2D>(go);
        Add<tk2dUIItem>(go).OnClick += onClick;
        return go;
    }

    /// <summary>
    /// Only a collider and a ButtonAdapter are added. Nothing is wired to onUp here.
    /// </summary>
    static ButtonAdapter TouchButton(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        Add<BoxCollider2D>(go);
        return Add<ButtonAdapter>(go);
    }
}
