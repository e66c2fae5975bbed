/*
 * Jet burst that ends in the fall state after 0.2 s; its strength depends on how long ago the
 * previous burst was.
 */
using UnityEngine;

public class PlayerJetPackState : PlayerState, IPlayerState
{
    private float timer;
    EffectsManager efm;
    private float Uses;
    private float lastTime;
    private float blastTimer = 0.65f;
    public PlayerJetPackState()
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
        tkSpriteAnimator.Play("FallCharges");
        if(efm == null)
        {
            efm = GameObject.FindObjectOfType<EffectsManager>();
        }
        efm.SpawnMainExplosion(playerController.transform.position, "MainExplosion", 1);
        // Lerp from 0 to 1 returns its clamped argument, so Uses is time since the last burst over
        // 0.65, capped at 1; e.g. 0.325 s after the previous burst gives 0.5, lifting 1 unit with
        // vertical speed 100.
        Uses = Mathf.Lerp(0f, 1f, Mathf.Clamp(StateDispatcher.fixedElapsedTime - lastTime, 0f, blastTimer)/blastTimer);
        playerController.MovePosition(playerController.transform.position + Vector3.up * 2f * Uses);
        playerController.velocity.y = Uses * 200f;
        lastTime = StateDispatcher.fixedElapsedTime;
    }
    public void ExitState()
    {

    }
    //UPDATE FUNCTION
    public void RunState()
    {
        timer += StateDispatcher.timeStep;

        if (timer > 0.2f)
        {
            playerController.ToFallState();
        }
        GetGroundAndApplyGravity(1f);
        GetHorizontalMovement(0.7f);
    }

}
