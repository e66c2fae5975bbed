/*
 * Grounded state: entry plays the landing splat and Land clip, and once Land completes RunState
 * picks Idle, StartRun or Run each frame from horizontal speed, while gravity, ground checks and
 * input decide whether to fall, attack or jump.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerOnGroundState : PlayerState, IPlayerState
{
    bool outOfLand;
    bool canRun;
    public PlayerOnGroundState()
    {

    }
    //CONSTANTS
    public bool IsStateLocked()
    {
        return false;
    }

    public void EnterState()
    {
        outOfLand = false;
        playerController.currentState = "OnGroundState";
        playerController.playerTweener.TweenSplatFloor();
        tkSpriteAnimator.Play("Land");
        tkSpriteAnimator.AnimationCompleted += OnAnimDone;
    }
    public void ExitState()
    {
        tkSpriteAnimator.AnimationCompleted -= OnAnimDone;
    }
    //UPDATE FUNCTION
    public void RunState()
    {
        if (outOfLand)
        {
            if (playerController.velocity.x != 0)
            {
                // StartRun plays until its clip completes and sets canRun; stopping resets canRun,
                // so the next start plays StartRun again.
                if(!canRun)
                {
                    playerController.tkSpriteAnimator.Play("StartRun");
                }
                else
                {
                    playerController.tkSpriteAnimator.Play("Run");
                }
            }
            else
            {
                playerController.tkSpriteAnimator.Play("Idle");
                canRun = false;
            }
        }

        playerController.GetVerticalCheck(1f, true);
        GetGroundAndApplyGravity(1f);
        playerController.GetHorizontalMovement(1f, true, true, 0.6f);

        // Losing the ground after these checks sends the player to the fall state.
        if (!isGrounded)
        {
            playerController.ToFallState();
        }
        playerController.TryAttack();
        playerController.AttemptJump();
    }

    public void OnAnimDone(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        if(clip.name == "Land")
        {
            outOfLand = true;
        }
        else if(clip.name == "StartRun")
        {
            canRun = true;
        }
    }

}
