/*
 * Variable-height jump: entry launches through playerController.Jump and plays
 * jumpStartAnimationName, and RunState refreshes upward speed while Jump is held, switching to the
 * fall state once vertical speed goes negative.
 */
using UnityEngine;

public class PlayerJumpState : PlayerState, IPlayerState
{
    private float timedJump; 
    //The timer / Max timer of how much you can hold the jump button
    private float jumpTimer;
    //Start jump animations
    public string jumpStartAnimationName;

    public PlayerJumpState()
    {

    }

    //CONSTANTS
    public bool IsStateLocked()
    {
        return false;
    }
    public void EnterState()
    {
        playerController.currentState = "JumpState";
        playerController.playerTweener.TweenSquishHorizontal();
        tkSpriteAnimator.AnimationCompleted += OnAnimDone;
        Jump();
    }
    public void ExitState()
    {
        tkSpriteAnimator.AnimationCompleted -= OnAnimDone;
    }
    public void RunState()
    {
        GetGroundAndApplyGravity(1f);

        // When a wall is grabbed the air movement below is skipped for this frame, but the jump
        // attempt still runs.
        if (!GrabWallAction())
        {
            isGrounded = false;
            GetHorizontalMovement(1.1f);
            playerController.velocity.y -= playerController.gravity * playerController.timeStep;

            if (playerController.velocity.y < 0)
            {
                playerController.ToFallState();
            }
            CheckJumpHold();
            playerController.TryAttack();
        }
        playerController.AttemptJump();
    }

    #region Jumping
    public void Jump()
    {
        playerController.Jump(0.4f);
        isGrounded = false;
        jumpTimer = 0f;
        timedJump = 0f;        
        playerController.tkSpriteAnimator.Play(jumpStartAnimationName);
    }

    public void OnAnimDone(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        // Any of these start clips hands over to the looping "Jump" clip when it finishes.
        if(clip.name == "StartJump" || clip.name =="PunchJump" || clip.name == "WallJump" || clip.name == "StompJump")
        {
            playerController.tkSpriteAnimator.Play("Jump");
        }
    }

    public void CheckJumpHold()
    { 
        // Releasing Jump sets timedJump to -1, which blocks further boost until Jump resets it;
        // while held, vertical speed is set to 30% of the maximum gravity value each frame, for at
        // most 0.2 s of accumulated timeStep.
        if(playerActions.Jump.IsPressed == false)
        {
            timedJump = -1f;
        }
        else if(playerActions.Jump.IsPressed && jumpTimer < 0.2f && timedJump > -1f)
        {
             
            velocity = new Vector2 (velocity.x, StateDispatcher.playerUpgradeProvider.attributeProvider.GetMaxValue("gravity") * 0.3f);
            jumpTimer += playerController.timeStep;
        }
    }
    #endregion

}
