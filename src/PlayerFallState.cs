/*
 * Falling state with a short hang at its start: for 0.032 s the player floats with horizontal
 * speed damped, then drops at a fixed -100 until 0.05 s, after which gravity, air control, attack,
 * wall grab and jump apply until landing.
 */
using UnityEngine;

public class PlayerFallState : PlayerState, IPlayerState
{
    private float timer;
    private float detailTimer;
    public PlayerFallState()
    {

    }
    public bool IsStateLocked()
    {
        return false;
    }
    public void EnterState()
    {
        detailTimer = fixedElapsedTime;
        playerController.currentState = "FallState";
        // The clip shows whether a jump charge is still available.
        if (playerController.jumpCharges > 0)
        {
            tkSpriteAnimator.Play("FallCharges");
        }
        else
        {
            tkSpriteAnimator.Play("FallNoCharges");
        }

        timer = fixedElapsedTime;
        playerController.velocity.y = -50;
    }
    public void ExitState()
    {

    }
    //UPDATE FUNCTION
    public void RunState()
    {
        // Phases are measured from detailTimer; a frame exactly at 0.032 matches neither of the
        // first two tests and goes straight to normal falling.
        if(fixedElapsedTime - detailTimer < 0.032f)
        {
            playerController.velocity.y = 0;
            playerController.velocity.x *= 0.97f;
            playerController.TryAttack();
            playerController.AttemptJump();
        }
        else if(fixedElapsedTime - detailTimer > 0.032f && fixedElapsedTime - detailTimer < 0.05f)
        {
            playerController.velocity.y = -100f;
            playerController.TryAttack();
            playerController.AttemptJump();
        }
        else
        {
            GetGroundAndApplyGravity(1f);
            GetHorizontalMovement(0.87f);
            if (isGrounded)
            {
                playerController.velocity.x = 0;
                playerController.ToGroundState();
            }
            else
            {
                playerController.TryAttack();
                GrabWallAction();
                // With the cape, from power-up or item, holding Jump with no charges left holds
                // the fall at -35 each frame; with charges left the press is a normal jump
                // attempt.
                if (StateDispatcher.playerUpgradeProvider.powerUpsProvider.HasPowerUp("plumbercape")
                || StateDispatcher.usableItemProvider.HasItem(UsableItemProvider.CAPE))
                {
                    if (playerController.jumpCharges <= 0 && playerActions.Jump.IsPressed)
                    {
                        playerController.velocity.y = -35;
                    }
                    else
                    {
                        playerController.AttemptJump();
                    }
                }
                else
                {
                    playerController.AttemptJump();
                }
            }
        }
    }
}
