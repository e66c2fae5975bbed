/*
 * Item-use state: plays useItemAnim, applies only gravity and ground checks meanwhile, and returns
 * to the ground state when a clip completes.
 */
using UnityEngine;


public class PlayerUseItemState : PlayerState, IPlayerState
{
    public string useItemAnim;
    public PlayerUseItemState()
    {

    }
    //CONSTANTS
    public bool IsStateLocked()
    {
        return false;
    }
    public void EnterState()
    {
        tkSpriteAnimator.Play(useItemAnim);
        // Subscribed here and removed in ExitState so each use adds one handler.
        tkSpriteAnimator.AnimationCompleted += OnAnimDone;
    }
    public void ExitState()
    {
        tkSpriteAnimator.AnimationCompleted -= OnAnimDone;
    }
    //UPDATE FUNCTION
    public void RunState()
    {
        GetGroundAndApplyGravity(1f);
    }

    public void OnAnimDone(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        if(clip.name == "AirDash")
        {
            playerController.ToGroundState();
        }
        else
        {
            playerController.ToGroundState();
        }
    }
}
