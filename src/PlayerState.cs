/*
 * Base class for player states: its properties and helpers forward to the shared PlayerController,
 * so states read and write the same grounded flag, velocity and timing; playerController must be
 * assigned before any of them is used.
 */
using UnityEngine;

public class PlayerState
{
    public PlayerController playerController;
    public bool canUseItem;

    public PlayerState()
    {

    }

    public bool isGrounded
    {
        get { return playerController.isGrounded; }
        set { playerController.isGrounded = value; }
    }

    public tk2dSpriteAnimator tkSpriteAnimator
    {
        get { return playerController.tkSpriteAnimator; }
    }

    /// <summary>
    /// Velocity is a Vector3 on the controller; assigning a Vector2 sets z to 0 through the
    /// implicit conversion.
    /// </summary>
    public Vector3 velocity
    {
        get { return playerController.velocity; }
        set { playerController.velocity = value; }
    }

    public Vector3 maxVelocity
    {
        get { return playerController.maxVelocity; }
        set { playerController.maxVelocity = value; }
    }

    public float gravity
    {
        get { return playerController.gravity; }
    }

    public PlayerActions playerActions
    {
        get { return playerController.playerActions; }
    }

    public tk2dSpriteAttachPoint AttachPoints
    {
        get { return playerController._attachPoints; }
    }

    public float fixedElapsedTime
    {
        get { return playerController.fixedElapsedTime; }
    }

    public void ApplyGravity(float multiplier)
    {
        playerController.ApplyGravity(multiplier);
    }

    public void GetGroundCheck(float multiplier = 1f, bool changeState = true)
    {
        playerController.GetVerticalCheck(multiplier, changeState);
    }

    /// <summary>
    /// Gravity is applied before the vertical check, with the same multiplier passed to both.
    /// </summary>
    public void GetGroundAndApplyGravity(float multiplier = 1f, bool changeState = true)
    {
        playerController.ApplyGravity(multiplier);
        playerController.GetVerticalCheck(multiplier, changeState);
    }

    public void GetHorizontalMovement(float multiplier = 1f, bool changefacing = true, bool canControl = true, float deltaSpeed = 1f)
    {
        playerController.GetHorizontalMovement(multiplier, changefacing, canControl, deltaSpeed);
    }

    public bool GrabWallAction()
    {
        return playerController.GrabWallAction();
    }

    public virtual void GizmosDraw()
    {
    }

    /// <summary>
    /// canUseItem is false unless set, so a state allows item use only when it is turned on or this
    /// is overridden.
    /// </summary>
    public virtual bool CanUseItem()
    {
        return canUseItem;
    }
}
