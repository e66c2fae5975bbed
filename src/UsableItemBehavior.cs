/*
 * Runs a fixed pool of five item timers, checking them every frame and calling onDone with an
 * item's key once its wait has elapsed. StartTimer claims the first free timer and does nothing if
 * all five are busy. The wait is lengthened by 0.4 seconds while the greed power-up is held.
 * KillTimers frees every timer without firing onDone.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class UsableItemBehavior: MonoBehaviour
{
   public System.Action< int > onDone;
   public List< ItemTimer > timers;

   void Awake()
   {
      timers = new List<ItemTimer>();
      for( int i = 0; i < 5; i++ )
      {
         timers.Add( new ItemTimer() );
      }
   }

   void Update()
   {
      for( int i = 0; i < timers.Count; i++ )
      {
         // Tick frees the timer on the frame it fires, so each started timer reports exactly once.
         if( timers[i].Tick() )
         {
            if( onDone != null )
               onDone( timers[i].itemKey );
         }
      }
   }

   public void KillTimers()
   {
      for( int i = 0; i < timers.Count; i++ )
      {
         timers[i].Kill();
      }
   }

   public void StartTimer( float _waitTime,int itemKey ) 
   {
      //find usable timer
      int n = -1;
      for( int i = 0; i < timers.Count; i++ )
      {
         if(! timers[i].inUse )
         {
            n = i;
            
            break;
         }
      }

      if( n == -1 )
         return;
      
      timers[n].inUse = true;

      if( StateDispatcher.playerUpgradeProvider.powerUpsProvider.HasPowerUp( "greed" ) )
         timers[n].waitTimer = _waitTime + 0.4f;
      else
         timers[n].waitTimer = _waitTime;

      // Tick compares elapsed Time.time against waitTimer with a strict greater-than, so a 2
      // second wait started at 10 fires on the first frame after 12.
      timers[n].timer = Time.time;
      timers[n].itemKey = itemKey;
   }
}



public class ItemTimer
{
   public float waitTimer;
   public bool inUse;
   public float timer;
   public int itemKey;

   public ItemTimer()
   {
      inUse = false;
   }

   public bool Tick()
   {
      // A timer that is not in use never fires, even if its fields still hold old values.
      if(! inUse )
         return false;

      if( inUse && Time.time - timer > waitTimer )
      {
         inUse = false;
         return true;
      }

      return false;
   }

   public void Kill()
   {
      inUse = false;
      timer = 0;
      itemKey = 0;
      waitTimer = 0;
   }
}
