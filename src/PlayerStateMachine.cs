/*
 * Holds one current player state, runs it each frame and swaps states through EnterState and
 * ExitState.
 */
using UnityEngine;


public class PlayerStateMachine
{
    private IPlayerState currentState;

    public PlayerStateMachine()
    {

    }

    /// <summary>
    /// Enters without exiting a previous state; SwitchState needs this called first.
    /// </summary>
    public void BeginState(IPlayerState playerState)
    {
        currentState = playerState;
        currentState.EnterState();
    }

     public void SwitchState(IPlayerState playerState)
     {
        // A locked state drops the request; the new state is not queued.
        if(!currentState.IsStateLocked())
        {
            currentState.ExitState();
            currentState = playerState;
            currentState.EnterState();
        }
    }

     public void RunState()
     {
        currentState.RunState();
     }
     public void GizmosDraw()
     {
        currentState.GizmosDraw();
     }
     public bool CanUseItem()
     {
       return currentState.CanUseItem();
     }
}
