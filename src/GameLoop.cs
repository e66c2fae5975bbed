/*
 * Runs one play area as a fixed-step simulation. Each FixedUpdate, unless blocked, paused or
 * inside a short pause, advances StateDispatcher's time values and runs due delayed events. It
 * then moves the player and every living obstacle and consumable by velocity times step, pushes
 * each out of the solid boxes, and settles the player's contacts with bodies: collecting,
 * punching, stomping or taking damage. A death or reaching the exit sets blockUpdate, which stops
 * all later steps and the Escape pause toggle. Awake registers the loop in StateDispatcher, and
 * bodies join or leave the two lists through the public Add and Remove methods.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs an area: each fixed step it keeps the time values, runs the player and every registered
/// body, moves them against the level's solid boxes and resolves what the player touches.
/// </summary>
public class GameLoop : MonoBehaviour
{
    /// <summary>
    /// The punch zone's width in front of the player, and how far below a body's top the player's
    /// feet may be and still stomp.
    /// </summary>
    const float PunchReach = 16f;
    const float StompDepth = 8f;

    public PlayerController playerController;
    public UIAdapter uiAdapter;
    public List<BoxCollisionMask> solids = new List<BoxCollisionMask>();
    public BoxCollisionMask exit;

    public bool blockUpdate;
    public float effectsTimeScale = 1f;
    public GameEventCollection gameEventCollection = new GameEventCollection();
    public ProjectileFactory projectileFactory = new ProjectileFactory();

    public List<ArcadeBody> consumables = new List<ArcadeBody>();
    public List<ArcadeBody> obstacles = new List<ArcadeBody>();

    bool paused;
    float shortPauseEnd;
    /// <summary>
    /// Bodies already hit in the current punch window. The list is emptied whenever checkHit is
    /// off, so each punch hits a body at most once.
    /// </summary>
    List<ArcadeBody> punched = new List<ArcadeBody>();

    AttributeProvider attributes
    {
        get { return StateDispatcher.playerUpgradeProvider.attributeProvider; }
    }

    void Awake()
    {
        StateDispatcher.gameLoop = this;
    }

    void Start()
    {
        // Back in play after a lost life: the new try costs that life and starts at full hp.
        if (attributes.hp <= 0)
        {
            // IncreaseRValue caps at the max, so adding -1 just lowers lives by one.
            attributes.IncreaseRValue("lives", -1);
            attributes.SetIn("hp", attributes.GetMaxValue("hp"));
        }
        uiAdapter.SetUp();
        uiAdapter.UpdateAll();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !blockUpdate)
        {
            PromptPause();
        }
    }

    void FixedUpdate()
    {
        // The early return also stops fixedElapsedTime, so delayed events wait through any block
        // or pause.
        if (blockUpdate || paused || Time.time < shortPauseEnd)
            return;

        StateDispatcher.timeStep = Time.fixedDeltaTime;
        StateDispatcher.scaledtimeStep = Time.fixedDeltaTime * effectsTimeScale;
        // Time advances before events run, so an event made with delay 0 runs on the next step
        // rather than this one.
        StateDispatcher.fixedElapsedTime += Time.fixedDeltaTime;
        gameEventCollection.RunDueEvents();

        playerController.LogicalUpdate();
        playerController.transform.position += playerController.velocity * StateDispatcher.timeStep;
        Collide(playerController.collisionBox, ref playerController.velocity, ref playerController.touchContacts);

        // A copy is walked, so a body's LogicalUpdate may add to or remove from the lists without
        // breaking the loop.
        List<ArcadeBody> bodies = new List<ArcadeBody>(obstacles);
        bodies.AddRange(consumables);
        foreach (ArcadeBody body in bodies)
        {
            if (body.isDead)
                continue;
            body.LogicalUpdate();
            float step = body.useNormalTimeStep ? StateDispatcher.timeStep : StateDispatcher.scaledtimeStep;
            // Grounded bodies slow toward zero. With frictionAmount 300 and a step of 0.02, a
            // speed of 20 drops to 14.
            if (body.useFriction && body.isGrounded)
                body.velocity.x = Mathf.MoveTowards(body.velocity.x, 0, body.frictionAmount * step);
            body.MoveStep(step);
            // Bodies marked noCollideTilemap skip Collide, so their contacts stay reset.
            body.ResetTouchContacts();
            if (!body.noCollideTilemap)
                Collide(body.collisionBox, ref body.velocity, ref body.touchContacts);
        }

        // After a death the exit is not checked.
        if (ResolvePlayerContacts())
            return;

        // blockUpdate stops every later step, so ClearArea is called once.
        if (exit != null && exit.Overlaps(playerController.collisionBox))
        {
            blockUpdate = true;
            StateDispatcher.gameModeProvider.ClearArea();
        }
    }

    /// <summary>
    /// Pushes the box's object out of every solid box it entered, stops its velocity into them,
    /// then records which sides touch a solid.
    /// </summary>
    void Collide(BoxCollisionMask box, ref Vector3 velocity, ref TouchContacts contacts)
    {
        Transform mover = box.transform;
        foreach (BoxCollisionMask solid in solids)
        {
            Vector3 d = box.transform.position - solid.transform.position;
            float overlapX = (box.size.x + solid.size.x) / 2 - Mathf.Abs(d.x);
            float overlapY = (box.size.y + solid.size.y) / 2 - Mathf.Abs(d.y);
            if (overlapX <= 0 || overlapY <= 0)
                continue;
            // Each solid is resolved along the axis of smaller overlap. Take the player at y 11
            // over the floor: overlapY is (24+32)/2 - 27 = 1, which is below overlapX, so the
            // player moves up 1 to y 12 and any downward speed is zeroed.
            if (overlapX < overlapY)
            {
                mover.position += Vector3.right * overlapX * Mathf.Sign(d.x);
                // Velocity is zeroed only when it points into the solid. Velocity moving away from
                // the solid is kept.
                if (velocity.x * d.x < 0) velocity.x = 0;
            }
            else
            {
                mover.position += Vector3.up * overlapY * Mathf.Sign(d.y);
                if (velocity.y * d.y < 0) velocity.y = 0;
            }
        }
        // Each probe moves the box by 1. Since Overlaps is strict, a box resting exactly on the
        // floor is not inside it, yet its downward probe is. For example, at y 12 the probe at y
        // 11 gives 27 < 28.
        contacts.down = Touches(box, 0, -1);
        contacts.up = Touches(box, 0, 1);
        contacts.left = Touches(box, -1, 0);
        contacts.right = Touches(box, 1, 0);
        contacts.canGrabWall = contacts.left || contacts.right;
    }

    bool Touches(BoxCollisionMask box, float dx, float dy)
    {
        Vector3 probe = box.transform.position + new Vector3(dx, dy);
        foreach (BoxCollisionMask solid in solids)
        {
            if (solid.Overlaps(probe, box.size))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Consumables touched are collected; in the punch's hit window a body in front is punched;
    /// landing on a stompable body stomps it; any other touch hurts the player. Returns true when
    /// the player died and the scene was left.
    /// </summary>
    bool ResolvePlayerContacts()
    {
        BoxCollisionMask box = playerController.collisionBox;

        // A copy is walked, so onDead or Kill may remove the body from consumables.
        foreach (ArcadeBody body in consumables.ToArray())
        {
            if (!body.isDead && box.Overlaps(body.collisionBox))
            {
                if (body.onDead != null) body.onDead();
                else body.Kill();
            }
        }

        if (!playerController.checkHit)
            punched.Clear();

        float power = attributes.GetRuntimeValue("power");
        // Centred half the player's width plus half the reach ahead. With facing 1 and a 16-wide
        // box, the centre is 16 ahead, so the zone spans from the player's front edge to 24 out.
        Vector3 punchCenter = box.transform.position + Vector3.right * playerController.facing * (box.size.x + PunchReach) / 2;
        foreach (ArcadeBody body in obstacles.ToArray())
        {
            if (body.isDead)
                continue;

            // A body inside the punch zone while checkHit is on is neither stomped nor hurts the
            // player this step.
            if (playerController.checkHit && body.collisionBox.Overlaps(punchCenter, new Vector2(PunchReach, box.size.y)))
            {
                if (!punched.Contains(body))
                {
                    punched.Add(body);
                    body.GetPunched((int)playerController.facing);
                    body.TakeDamage(power);
                    if (box.Overlaps(body.collisionBox)) body.PunchOverlapDisplace();
                }
                continue;
            }

            if (!box.Overlaps(body.collisionBox))
                continue;

            float feet = box.transform.position.y - box.size.y / 2;
            float top = body.collisionBox.transform.position.y + body.collisionBox.size.y / 2;
            // A stomp needs the player to be falling, with feet above the body's top minus 8. For
            // a top at 16, feet must be above 8.
            if (!body.noStompable && playerController.velocity.y < 0 && feet > top - StompDepth)
            {
                body.TakeDamage(power);
                playerController.ToBounceOffState();
            }
            else if (!playerController.stillStunned && HurtPlayer(body.dealDamage))
            {
                return true;
            }
        }
        return false;
    }

    bool HurtPlayer(float damage)
    {
        attributes.IncreaseRValue("hp", -damage);
        if (attributes.hp > 0)
        {
            playerController.ToHurtState();
            return false;
        }

        // The last hp: a life is lost, or the game is over when none is left.
        blockUpdate = true;
        // With one life left, a death ends the game. Otherwise hp stays at or below 0, which the
        // next GameLoop's Start reads to charge that life.
        if (attributes.GetRuntimeValue("lives") > 1)
            StateDispatcher.gameModeProvider.PlayerDeathRestart();
        else
            StateDispatcher.gameModeProvider.ToGameOver();
        return true;
    }

    public void PromptPause()
    {
        // Both Escape and the pause overlay's button call this toggle.
        paused = !paused;
        if (paused)
        {
            uiAdapter.PauseScreen();
            uiAdapter.mobilePause.Open();
        }
        else
        {
            uiAdapter.pauseScreen.SetActive(false);
            uiAdapter.mobilePause.Close();
        }
    }

    public void DoShortPause(float duration)
    {
        // Measured against Time.time, and a later call replaces the earlier end.
        shortPauseEnd = Time.time + duration;
    }

    public void AddToConsumables(ArcadeBody body)
    {
        consumables.Add(body);
    }

    public void AddToObstacles(ArcadeBody body)
    {
        obstacles.Add(body);
    }

    public void RemoveToConsumables(ArcadeBody body)
    {
        consumables.Remove(body);
    }

    public void RemoveFromObstacles(ArcadeBody body)
    {
        obstacles.Remove(body);
    }

    public void RemoveFromPlay(ArcadeBody body)
    {
        // Only CleanUp is called here. The body stays in either list until removed by the Remove
        // methods.
        body.CleanUp();
    }

    public void ResetConsumables()
    {
        consumables.Clear();
    }
}
