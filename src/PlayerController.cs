/*
 * The game loop calls LogicalUpdate on the player each fixed step. It first handles item use or
 * item change when the state machine allows it, then runs the current state. Awake builds the
 * input set, the tweener, the machine and one object of each state, each linked back to this
 * controller, and Start enters the fall state. The states call back into the shared helpers for
 * gravity, ground and ceiling checks, running, jumping, attacking and wall grabbing, and into the
 * To...State methods to switch. Gravity and jump charges come from the attribute provider behind
 * StateDispatcher, which has to be set up before the player runs.
 */
using UnityEngine;

/// <summary>
/// The player: owns the state machine and one object of each state, and gives the states the
/// movement helpers they share. The game loop runs it each fixed step and moves it by its velocity.
/// </summary>
public class PlayerController : MonoBehaviour, ILogical
{
    public Vector3 velocity;
    /// <summary>
    /// Only the y part is used here, as the fastest fall speed in ApplyGravity.
    /// </summary>
    public Vector3 maxVelocity = new Vector3(200, 300);
    public Vector2 forceVelocity;
    public float moveSpeed = 100f;
    /// <summary>
    /// +1 faces right and -1 faces left; it sets the sprite group's flip and the spirit
    /// projectile's direction.
    /// </summary>
    public float facing = 1f;
    public bool isGrounded;
    /// <summary>
    /// Set back to true whenever GetVerticalCheck lands the player with changeState.
    /// </summary>
    public bool canPunchAgain = true;
    public bool checkHit;
    public bool stillStunned;
    /// <summary>
    /// AttemptJump compares it with "GrabWallState" to let a wall jump skip the jump-charge cost.
    /// </summary>
    public string currentState;
    /// <summary>
    /// Reused scale vector: only x changes, to the facing sign, so spriteGroup flips horizontally
    /// with y and z kept at 1.
    /// </summary>
    public Vector3 regOne = Vector3.one;
    public TouchContacts touchContacts;

    public GameObject spriteGroup;
    public tk2dSprite tkSprite;
    public tk2dSpriteAnimator tkSpriteAnimator;
    public Transform spiritPunchLaunchSpot;
    public tk2dSpriteAttachPoint _attachPoints;
    public BoxCollisionMask collisionBox;
    public PlayerTweener playerTweener;
    public PlayerActions playerActions;

    PlayerStateMachine stateMachine;
    PlayerOnGroundState groundState;
    PlayerJumpState jumpState;
    PlayerFallState fallState;
    PlayerAttackState attackState;
    PlayerGrabbingWallState grabWallState;
    PlayerBounceOffState bounceOffState;
    PlayerHurtState hurtState;
    PlayerAirDashState airDashState;
    PlayerJetPackState jetPackState;
    PlayerUseItemState useItemState;

    public AttributeProvider attributeProvider
    {
        get { return StateDispatcher.playerUpgradeProvider.attributeProvider; }
    }

    /// <summary>
    /// Gravity uses the attribute's max value, while jumpCharges uses its runtime value, which
    /// AttemptJump lowers and GetVerticalCheck refills to the max.
    /// </summary>
    public float gravity
    {
        get { return attributeProvider.GetMaxValue("gravity"); }
    }

    public float jumpCharges
    {
        get { return attributeProvider.GetRuntimeValue("jumpCharges"); }
    }

    public float timeStep
    {
        get { return StateDispatcher.timeStep; }
    }

    public float fixedElapsedTime
    {
        get { return StateDispatcher.fixedElapsedTime; }
    }

    void Awake()
    {
        playerActions = PlayerActions.CreateWithDefaultBindings();
        // The tweener squashes tkSprite's transform, not spriteGroup, which GetHorizontalMovement
        // flips.
        playerTweener = new PlayerTweener(tkSprite.transform);
        stateMachine = new PlayerStateMachine();

        // Items can be used from the states where the player moves freely.
        groundState = NewState(new PlayerOnGroundState(), true);
        jumpState = NewState(new PlayerJumpState(), true);
        fallState = NewState(new PlayerFallState(), true);
        bounceOffState = NewState(new PlayerBounceOffState(), true);
        // The second argument becomes each state's canUseItem: the four free-moving states above
        // get true, these six get false.
        attackState = NewState(new PlayerAttackState(), false);
        grabWallState = NewState(new PlayerGrabbingWallState(), false);
        hurtState = NewState(new PlayerHurtState(), false);
        airDashState = NewState(new PlayerAirDashState(), false);
        jetPackState = NewState(new PlayerJetPackState(), false);
        useItemState = NewState(new PlayerUseItemState(), false);

        jumpState.jumpStartAnimationName = "StartJump";
        hurtState.delay = 0.3f;
    }

    /// <summary>
    /// Generic so each field keeps its concrete state type; it links the state to this controller
    /// and returns the same object.
    /// </summary>
    T NewState<T>(T state, bool canUseItem) where T : PlayerState
    {
        state.playerController = this;
        state.canUseItem = canUseItem;
        return state;
    }

    void Start()
    {
        // Awake has already built every state, since Unity runs Awake before Start, so the machine
        // can begin in the fall state.
        stateMachine.BeginState(fallState);
    }

    public void LogicalUpdate()
    {
        // Item input is read before the state runs; when both buttons are pressed in one step only
        // UseItem acts, as ChangeItem sits in the else.
        if (stateMachine.CanUseItem())
        {
            if (playerActions.UseItem.WasPressed)
                StateDispatcher.usableItemProvider.UseItem();
            else if (playerActions.ChangeItem.WasPressed)
                StateDispatcher.usableItemProvider.ChangeItem();
        }
        stateMachine.RunState();
    }

    public void ApplyGravity(float multiplier)
    {
        // With gravity 1000, multiplier 1 and timeStep 0.02, velocity.y drops 20 per step; from
        // -290 it would reach -310 but is held at -300.
        velocity.y = Mathf.Max(velocity.y - gravity * multiplier * timeStep, -maxVelocity.y);
    }

    /// <summary>
    /// Standing on a solid while not rising is being grounded; with changeState, landing also gives
    /// back the jump charges and the punch refill.
    /// </summary>
    public void GetVerticalCheck(float multiplier, bool changeState)
    {
        // Touching below while rising does not count as grounded, so the step right after a jump
        // starts is airborne.
        isGrounded = touchContacts.down && velocity.y <= 0;
        if (touchContacts.up && velocity.y > 0)
        {
            // Hitting a ceiling while rising stops the upward speed at once.
            velocity.y = 0;
        }
        if (isGrounded && changeState)
        {
            // Refill only runs with changeState; jump charges go back to their max and the punch
            // comes back.
            if (!attributeProvider.AtMax("jumpCharges"))
                attributeProvider.SetIn("jumpCharges", attributeProvider.GetMaxValue("jumpCharges"));
            canPunchAgain = true;
        }
    }

    /// <summary>
    /// Left and Right set the run speed, reached at the rate deltaSpeed; changefacing turns the
    /// sprite group toward the pressed direction.
    /// </summary>
    public void GetHorizontalMovement(float multiplier, bool changefacing, bool canControl, float deltaSpeed)
    {
        // Gives -1, 0 or 1; holding both directions cancels to 0.
        float direction = (playerActions.Right.IsPressed ? 1f : 0f) - (playerActions.Left.IsPressed ? 1f : 0f);
        if (canControl)
        {
            // Mathf.Lerp clamps deltaSpeed to 0..1; from 0 toward 100 with 0.2 the speed goes 20,
            // 36, 48.8, and 1 reaches it at once.
            velocity.x = Mathf.Lerp(velocity.x, direction * moveSpeed * multiplier, deltaSpeed);
            // Lerp only nears zero, so speeds under 1 are snapped to a stop.
            if (Mathf.Abs(velocity.x) < 1f)
                velocity.x = 0;
        }
        // With no direction pressed the last facing is kept; facing can change even when
        // canControl is false.
        if (changefacing && direction != 0)
        {
            facing = direction;
            regOne.x = facing;
            spriteGroup.transform.localScale = regOne;
        }
    }

    /// <summary>
    /// In the air, pressing toward a wall being touched grabs it.
    /// </summary>
    public bool GrabWallAction()
    {
        if (isGrounded || !touchContacts.canGrabWall)
            return false;
        // Only pressing toward the side that touches the wall grabs it; the return value tells the
        // caller a switch happened.
        if ((touchContacts.left && playerActions.Left.IsPressed) || (touchContacts.right && playerActions.Right.IsPressed))
        {
            stateMachine.SwitchState(grabWallState);
            return true;
        }
        return false;
    }

    public void TryAttack()
    {
        // WasPressed is true only on the step the button goes down, so holding Fire attacks once.
        if (playerActions.Fire.WasPressed)
        {
            stateMachine.SwitchState(attackState);
        }
    }

    /// <summary>
    /// Jump pressed on the ground or on a wall jumps; in the air it spends a jump charge.
    /// </summary>
    public bool AttemptJump()
    {
        if (!playerActions.Jump.WasPressed)
            return false;
        // On the ground or on a wall the jump is free; in the air, 1 charge left allows one more
        // jump and then presses return false.
        if (!isGrounded && currentState != "GrabWallState")
        {
            if (jumpCharges <= 0)
                return false;
            attributeProvider.IncreaseRValue("jumpCharges", -1);
        }
        stateMachine.SwitchState(jumpState);
        return true;
    }

    public void Jump(float force)
    {
        // Jump speed scales with gravity: gravity 1000 and force 0.4 give 400 upward.
        // ApplyGravity's clamp only bounds falling, not this.
        velocity.y = gravity * force;
    }

    public void MovePosition(Vector3 position)
    {
        transform.position = position;
    }

    public void LauncSpiritProjectile(float speed)
    {
        // Each launch instantiates a new projectile from the "spiritpunch" prefab.
        LinearProjectile projectile = StateDispatcher.gameLoop.projectileFactory.GetNewGameObject<LinearProjectile>("spiritpunch");
        projectile.speed = speed;
        // Flies horizontally along the facing from the launch spot.
        projectile.Launch(spiritPunchLaunchSpot.position, new Vector2(facing, 0));
    }

    public void ToGroundState()
    {
        stateMachine.SwitchState(groundState);
    }

    public void ToFallState()
    {
        stateMachine.SwitchState(fallState);
    }

    public void ToAirDashState()
    {
        stateMachine.SwitchState(airDashState);
    }

    public void ToJetPackState()
    {
        stateMachine.SwitchState(jetPackState);
    }

    public void ToUseItemState(string anim)
    {
        // The animation name is stored before the switch so the state has it when it is entered.
        useItemState.useItemAnim = anim;
        stateMachine.SwitchState(useItemState);
    }

    public void ToBounceOffState()
    {
        stateMachine.SwitchState(bounceOffState);
    }

    public void ToHurtState()
    {
        // The red tint is set here; nothing in this class sets the colour back.
        tkSprite.color = Color.red;
        stateMachine.SwitchState(hurtState);
    }
}
