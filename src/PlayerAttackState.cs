/*
 * Punch state driven by the sprite animator: EnterState subscribes to clip completion and frame
 * events, which set animDone, checkHit and spiritOn, and RunState reads those flags each frame to
 * decide when the punch bounces back or ends. Holding Fire keeps the punch going; releasing it
 * after the clip ends or after the "spirit" frame plays the bounce-back, which leads to the fall
 * state 0.06 s later. Effects run at 0.7 time scale while the state is active.
 */
using UnityEngine;

public class PlayerAttackState : PlayerState, IPlayerState
{
    //Variables that control the state
    private float lastVelocityY;
    private float timer;
    private float horTimer;
    private float spiritTimer;
    public bool longHit;
    public bool animDone;
    private bool spiritOn;
    private bool punchDone;
    public PlayerAttackState()
    {

    }
    //CONSTANTS
    public bool IsStateLocked()
    {
        return false;
    }
    public void EnterState()
    {
        punchDone = false;
        spiritOn = false;
        tkSpriteAnimator.Play("Punch");
        // Each EnterState adds these handlers, so ExitState must remove them or repeated punches
        // would stack duplicate callbacks.
        tkSpriteAnimator.AnimationCompleted += OnAttackAnimDone;
        tkSpriteAnimator.AnimationEventTriggered += HandleAnimationEvent;
        playerController.checkHit = false;
        playerController.currentState = "AttackState";
        lastVelocityY = playerController.velocity.y;
        playerController.velocity.y = 0f;
        timer = fixedElapsedTime;
        horTimer = fixedElapsedTime;
        spiritTimer = fixedElapsedTime;
        // A punch with no jump charges left restores one charge, but only once until canPunchAgain
        // is set true again.
        if(playerController.jumpCharges == 0 && playerController.canPunchAgain)
        {
            playerController.canPunchAgain = false;
            playerController.attributeProvider.SetIn("jumpCharges", 1f);
        }
        longHit = false;
        playerController.velocity.x *= 0.3f;
        StateDispatcher.gameLoop.effectsTimeScale = 0.7f;
        animDone = false;
    }
    public void ExitState()
    {
        tkSpriteAnimator.AnimationCompleted -= OnAttackAnimDone;
        tkSpriteAnimator.AnimationEventTriggered -= HandleAnimationEvent;
        playerController.checkHit = false;
        StateDispatcher.gameLoop.effectsTimeScale = 1f;
    }
    //UPDATE FUNCTION
    public void RunState()
    {
        if(punchDone)
        {
            if(fixedElapsedTime - timer > 0.06f)
            {
                playerController.ToFallState();
            }
            playerController.AttemptJump();
            return;
        }
       

        // For 0.11 s after entry the player hangs in the air if it entered with vertical speed;
        // the int cast treats any speed between -1 and 1 as none, so those entries get gravity at
        // once.
        if (fixedElapsedTime - timer < 0.11f && (int)lastVelocityY != 0)
        {
            playerController.velocity.y = 0;
        }
        else
        {
            // Glide punch, from either a power-up or a usable item, halves gravity.
            if(StateDispatcher.playerUpgradeProvider.powerUpsProvider.HasPowerUp("glidepunch") ||
            StateDispatcher.usableItemProvider.HasItem(UsableItemProvider.PUNCH_GLIDE))
            {
                ApplyGravity(0.5f);
            }
            else
            {
                ApplyGravity(1f);
            }
            if(!playerActions.Fire.IsPressed)
            {
                //Start punch bounce back animation
                if(animDone || spiritOn)
                {
                    punchDone = true;
                    timer = fixedElapsedTime;
                    tkSpriteAnimator.Play("PunchBounceBack");
                    return;
                }
               
            }
        }
        // The ground check runs with changeState false; the transitions are chosen further down in
        // this method.
        GetGroundCheck(changeState: false);
        if(playerController.isGrounded)
        {
            GetHorizontalMovement(1f, false);
            playerController.velocity.x *=  0.55f;
        }
        else
        {
            // In the air the punch carries the player forward at full move speed regardless of
            // input.
            playerController.velocity.x = playerController.facing * playerController.moveSpeed;
        }

        if(animDone)
        {
            if (playerController.isGrounded || playerController.touchContacts.left || playerController.touchContacts.right || playerController.touchContacts.up)
            {
                playerController.ToGroundState();
            }
            else if(playerActions.Left.IsPressed && playerController.facing == 1f || playerActions.Right.IsPressed && playerController.facing == -1f)
            {
                playerController.ToGroundState();
            }
        }
        playerController.AttemptJump();
    }

    public void OnAttackAnimDone(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        animDone = true;

    }
    public void HandleAnimationEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNo)
    {
        tk2dSpriteAnimationFrame frame = clip.GetFrame(frameNo);        
        // "hit" frames turn on checkHit and play the punch sound; "spirit" frames launch a
        // projectile at 400 only with the spiritpunch power-up, but set spiritOn either way, so a
        // Fire release can end the punch from then on.
        if (frame.eventInfo != string.Empty)
        {
            if(frame.eventInfo == "hit")
            {
                playerController.checkHit = true;
                StateDispatcher.audioManager.PlayOneShot("Punch");
            }
            else if(frame.eventInfo == "spirit")
            {
                if(StateDispatcher.playerUpgradeProvider.powerUpsProvider.HasPowerUp("spiritpunch"))
                {
                    playerController.LauncSpiritProjectile(400f);
                }
                spiritOn = true;
            }
        }
    }
    public override void GizmosDraw()
    {
    }
}
