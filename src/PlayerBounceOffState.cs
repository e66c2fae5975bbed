/*
 * Bounce after a stomp: entry squashes the sprite, plays the stomp-jump clip, clears
 * forceVelocity, emits 12 jump particles and launches the player upward; RunState then acts like a
 * jump until landing, a wall grab or the start of descent.
 */
using UnityEngine;

public class PlayerBounceOffState : PlayerState, IPlayerState
{
    private float timer;
    private float timedJump;
    private float jumpTimer;
    public PlayerBounceOffState()
    {

    }
    public bool IsStateLocked()
    {
        return false;
    }
    public void EnterState()
    {
        playerController.currentState = "BounceOffState";
        playerController.playerTweener.TweenSquishHorizontal();
        playerController.tkSpriteAnimator.Play("StompJump");
        timer = 0f;
        playerController.forceVelocity = Vector2.zero;
        EffectsManager efm = GameObject.FindObjectOfType<EffectsManager>();
        efm.EmitJumpParticles(playerController.transform.position, 12);
        UpwardMovement();
    }
    public void ExitState()
    {

    }
    //UPDATE FUNCTION
    public void RunState()
    {
        GetGroundAndApplyGravity(1f);
        if (isGrounded)
        {
            playerController.ToGroundState();
            return;
        }
        if (!GrabWallAction())
        {
            isGrounded = false;
            GetHorizontalMovement(1.1f);
            // This subtraction comes on top of the ApplyGravity call above and uses
            // Time.deltaTime; once vertical speed turns negative the fall state takes over.
            playerController.velocity.y -= playerController.gravity * Time.deltaTime;
            if (playerController.velocity.y < 0)
            {
                playerController.ToFallState();
            }
            playerController.TryAttack();
        }
    }

    #region Jumping
    public void UpwardMovement()
    {
        // Vertical speed becomes 185 and the player is moved 4 units up before this state runs any
        // ground check.
        velocity = new Vector2(velocity.x, 185f);
        playerController.MovePosition(playerController.transform.position + Vector3.up * 4f);
        isGrounded = false;
        jumpTimer = 0f;
        timedJump = 0f;
    }

    public void CheckJumpHold()
    { 
        if(playerActions.Jump.IsPressed == false)
        {
            timedJump = -1f; 
        }
        else if(playerActions.Jump.IsPressed && jumpTimer < 0.2f && timedJump > -1f)
        {
            velocity = new Vector2(velocity.x, gravity * 0.3f);
            jumpTimer += Time.deltaTime;
        }
    }
    #endregion
}
