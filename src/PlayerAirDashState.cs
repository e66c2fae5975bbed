/*
 * Short horizontal dash: entry fires the player along its facing at speed 280 with a small upward
 * speed and spawns an explosion effect, then RunState times the dash and hands over to the ground
 * or fall state.
 */
using UnityEngine;

public class PlayerAirDashState : PlayerState, IPlayerState
{
    private float timer;

    public PlayerAirDashState()
    {

    }
    //CONSTANTS
    public bool IsStateLocked()
    {
        return false;
    }
    public void EnterState()
    {
        timer = 0f;
        playerController.velocity.x = 280f * playerController.facing;
        playerController.velocity.y = 3f;
        tkSpriteAnimator.Play("AirDash");
        EffectsManager efm = GameObject.FindObjectOfType<EffectsManager>();
        efm.SpawnMainExplosion(playerController.transform.position, "MainExplosion", 1);
        Debug.Log("enter dash state");
    }
    public void ExitState()
    {

    }
    //UPDATE FUNCTION
    public void RunState()
    {
        timer += StateDispatcher.timeStep;

        // For the first 0.15 s the entry velocity is untouched; after that vertical speed is
        // forced to 20 each frame, gravity joins after 0.19 s, and the dash ends in the fall state
        // after 0.24 s unless the player lands first.
        if(timer>0.15f)
        {
            playerController.velocity.y = 20f;
            if(timer > 0.19f)
            {
                GetGroundAndApplyGravity(1f);
            }
            GetHorizontalMovement(0.87f);
            if (isGrounded)
            {
                playerController.velocity.x = 0;
                playerController.ToGroundState();
                return;
            }
            else if(timer > 0.24f)
            {
                playerController.ToFallState();
            }
        }
    }
}
