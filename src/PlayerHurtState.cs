/*
 * Stun state that locks the state machine: IsStateLocked returns true until the timer passes
 * delay, so other switches are refused while the player is driven down at -200.
 */
using UnityEngine;
public class PlayerHurtState : PlayerState, IPlayerState
{
    public string useItemAnim;
    public float timer;
    public float delay;
    bool stateLock;
    public PlayerHurtState()
    {

    }
    public bool IsStateLocked()
    {
        return stateLock;
    }
    public void EnterState()
    {
        stateLock = true;
        timer = 0f;
        playerController.stillStunned = true;
        playerController.velocity.y = -200f;
        playerController.tkSpriteAnimator.Play("Hurt");
    }

    public void ExitState()
    {
        // Stun and sprite tint end 0.4 s after leaving, through DelayedEvent.
        StateDispatcher.gameLoop.gameEventCollection.CreateNewEvent(0.4f, DelayedEvent);
    }
    //UPDATE FUNCTION
    public void RunState()
    {
        playerController.velocity.y = -200f;
        timer += StateDispatcher.timeStep;
        if(timer > delay)
        {
            // The lock must be lifted before ToFallState, or the state machine would refuse the
            // switch.
            stateLock= false;
            playerController.ToFallState();
        }
    }

    public void DelayedEvent()
    {
         playerController.stillStunned = false;
         playerController.tkSprite.color = Color.white;
    }
}
