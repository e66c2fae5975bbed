/*
 * Wall grab and slide: entry turns the player toward the touched wall and plays StartGrabWall, and
 * only when that clip completes does OnAnimDone set beginFall, letting CheckOffWall start the
 * slide; until then the player hangs with no gravity. Each frame RunState runs CheckOffWall, then
 * tries a wall jump, and otherwise drops to the ground state once wall contact is lost or ground
 * is touched. OnAnimDone is subscribed on entry and removed on exit.
 */
using UnityEngine;

public class PlayerGrabbingWallState : PlayerState, IPlayerState
{
    private bool grabbingWall;
    private float delayTimer;
    private bool beginFall;
    public PlayerGrabbingWallState()
    {

    }
    public bool IsStateLocked()
    {
        return false;
    }
    public void EnterState()
    {
        beginFall = false;
        playerController.currentState = "GrabWallState";
        GrabbedWall();
        grabbingWall = true;
        tkSpriteAnimator.Play("StartGrabWall");
        tkSpriteAnimator.AnimationCompleted += OnAnimDone;
        delayTimer = 0f;
        playerController.velocity.x = 0;
    }
    public void ExitState()
    {
        grabbingWall = false;
        tkSpriteAnimator.AnimationCompleted -= OnAnimDone;
    }
    public void RunState()
    {
        //Get off wall logic
        CheckOffWall();
        //Jump logic
        if (playerController.AttemptJump() == true)
        {
            //jumped off wall direction
            if (playerController.touchContacts.left)
            {
                // A wall jump pushes away from the wall at 100 and shifts the player 2 units clear
                // of it.
                playerController.velocity.x = 100f;
                playerController.MovePosition(playerController.transform.position + Vector3.right * 2f);
            }
            //jumped off wall direction
            else if (playerController.touchContacts.right)
            {
                playerController.velocity.x = -100f;
                playerController.MovePosition(playerController.transform.position - Vector3.right * 2f);
            }
            // The contact flags and canGrabWall are cleared so the wall just left no longer reads
            // as touched.
            playerController.touchContacts.left = false;
            playerController.touchContacts.right = false;
            playerController.touchContacts.canGrabWall = false;
        }
        else
        {
            // Losing both wall contacts or touching ground ends the grab only after beginFall;
            // during the opening clip the state stays even without contact.
            if((!playerController.touchContacts.left && !playerController.touchContacts.right) || playerController.touchContacts.down)
            {
                Debug.Log("failed to grabb " + playerController.touchContacts.left + "  " + playerController.touchContacts.right);
                if(beginFall)
                {
                    playerController.ToGroundState();
                    // Set after the switch, so the new state starts with a downward speed of half
                    // maxVelocity.y.
                    velocity = new Vector2(0, -maxVelocity.y * 0.5f);
                    grabbingWall = false;
                }
            }
        }
    }

    public void CheckOffWall()
    {
        // Sliding runs only after the grab clip finished: gravity at 0.4 and horizontal input
        // without turning the player around.
        if (beginFall && grabbingWall)
        {
            delayTimer += playerController.timeStep;
            GetGroundAndApplyGravity(0.4f);
            GetHorizontalMovement(1f, false);
            // After 0.09 s of sliding, input that drives velocity away from the wall (negative
            // against a right wall, positive against a left one) moves the player 2 units out into
            // the fall state.
            if (delayTimer > 0.09f)
            {
                if (playerController.touchContacts.right == true)
                {
                   
                    if(velocity.x < 0)
                    {
                        Debug.Log("get off wall");
                        playerController.MovePosition(playerController.transform.position - Vector3.right * 2f);
                        playerController.ToFallState();
                        // Set after ToFallState so it replaces the -50 the fall state sets on
                        // entry: the player leaves at move speed away from the wall and half
                        // maxVelocity.y downward.
                        velocity = new Vector3(-playerController.moveSpeed, -maxVelocity.y * 0.5f);
                        grabbingWall = false;
                    }
                }
                else if (playerController.touchContacts.left == true)
                {
                    if(velocity.x > 0)
                    {
                        Debug.Log("get off wall");
                        playerController.MovePosition(playerController.transform.position + Vector3.right * 2f);
                        playerController.ToFallState();
                        velocity = new Vector3(playerController.moveSpeed, -maxVelocity.y * 0.5f);
                        grabbingWall = false;
                    }
                }
            }
        }
    }

    public void GrabbedWall()
    {
        //Start wall grab logic
        if (playerController.touchContacts.left)
        {

            // Facing is -1 for a left wall and 1 for a right one, and is copied into the sprite
            // group's x scale to flip the sprite.
            playerController.facing = -1f;
        }
        else if (playerController.touchContacts.right)
        {
            playerController.facing = 1f;
        }
        playerController.regOne.x = playerController.facing;
        playerController.spriteGroup.transform.localScale = playerController.regOne;
        playerController.playerTweener.TweenShrinkExpand();
        playerController.velocity.x = playerController.facing * playerController.moveSpeed;
        playerController.velocity.y = 0;
    }

     public void OnAnimDone(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        // Only the end of the start clip switches to the looping grab clip and unlocks sliding.
        if(clip.name == "StartGrabWall")
        {
            tkSpriteAnimator.Play("GrabbingWall");
            beginFall = true;
        }
    }
}
