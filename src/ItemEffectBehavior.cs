/*
 * Counts down the time left on each runtime effect item every physics step, and when an active one
 * reaches zero it plays the "ItemDurationDone" sound and switches the effect off.
 */
using UnityEngine;
using DG.Tweening;

public class ItemEffectBehavior : MonoBehaviour
{
   public UsableItemProvider usableItemProvider
   {
      get{ return StateDispatcher.usableItemProvider; }
   }

   void FixedUpdate()
   {
      //this code deals with all active states of bi-state buffs
      foreach( var item in usableItemProvider.runtimeEffectItems )
      {
         item.Value.timeLeft -= Time.fixedDeltaTime;
         // The clamp keeps the timer between 0 and 10 seconds, so any time stacked above 10 is cut
         // off on the next step.
         item.Value.timeLeft = Mathf.Clamp( item.Value.timeLeft, 0, 10 );
         if( Mathf.CeilToInt( item.Value.timeLeft ) <= 0 && item.Value.active )
         {
            StateDispatcher.audioManager.PlayOneShot( "ItemDurationDone" );
            item.Value.active = false;
         }
      }
   }
}
