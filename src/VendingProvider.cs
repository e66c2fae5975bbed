/*
 * Builds vending machine offers. GetVendingRequest picks one of three shop types at random and
 * fills it with items from UsableItemProvider, each carrying its catalogue description and price.
 * It may then swap in a medical or a max-hp entry depending on the player's hp and the stage, and
 * finally shuffles the list. Each offer carries a purchase callback: the three processors subtract
 * the cost from cash and then grant the item, one hp, or a max-hp level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class VendingProvider 
{
   public const string VEN_CASHSMALL = "cash small drop";
   public const string VEN_CASHBIG = "cash big drop";
   public const string VEN_ACTION = "3 action item shop";
   public const string VEN_PASSIVE = "2 passive item shop";
   public const string VEN_BOOST = "1 boost item shop";
   public const string VEN_MEDICAL = "Medical station";
   public const string VEN_HPUPGRADE = "Hp Upgrade Shop";
   public const string VEN_ENEMY = "Enemy Vending Machine";
   public const string VEN_ITEM = "Drop 1 item";

   /// <summary>
   /// Only these three types are chosen at random; the medical and hp-upgrade types come from the
   /// overrides applied later in GetVendingRequest.
   /// </summary>
   string[] r_types = 
   {
      VEN_ACTION,
      VEN_PASSIVE,
      VEN_BOOST
   };

   public const string HP_UPGRADE = "hp upgrade";
   public const string HP_RECOVER = "hp recover";

   public VendingProvider()
   {
   }


   /// <summary>
   /// Builds a single-entry request offering one max hp for 7000 through MaxHpProcessor.
   /// </summary>
   public VendingRequest PromptHPUpgrade(  )
   {
      VendingRequest vr = new VendingRequest();
      vr.r_type = VEN_HPUPGRADE;

      vr.items = new List<VendRequestItem>();
      
      VendRequestItem hp = new VendRequestItem();
      
      hp.name = HP_UPGRADE;
      hp.description = "+1 Max Hp";
      hp.cost = 7000;
      
      hp.purchaseCallback = MaxHpProcessor;

      vr.items.Add( hp );

      return vr;
   }


   public VendingRequest GetVendingRequest()
   {
      int r = UnityEngine.Random.Range( 0 , r_types.Length );

      // C# only lets an unassigned local like this be used once its fields are set if it is a
      // value type, so VendingRequest is a struct.
      VendingRequest tempVendingRequest;
      float playerhp = StateDispatcher.playerUpgradeProvider.attributeProvider.hp;

      tempVendingRequest.r_type = r_types[ r ];
      tempVendingRequest.items = new List<VendRequestItem>();

      string[] l;

      switch( tempVendingRequest.r_type )
      {
      case VEN_ACTION:
         
         // Three distinct items out of the four action items.
         l = StateDispatcher.usableItemProvider.GetMulitpleRandomActionItems( 3 );

         for( int i = 0; i < l.Length; i++ )
         {
            VendRequestItem vri = new VendRequestItem();

            vri.name = l[i];
            vri.description = StateDispatcher.usableItemProvider.usableItems[ vri.name ].description;
            vri.cost = StateDispatcher.usableItemProvider.usableItems[ vri.name ].price;
            vri.purchaseCallback = PurchaseProcessor;
            
            tempVendingRequest.items.Add( vri );
         }
         
         break;
      case VEN_PASSIVE:
         
         // Three distinct items out of the six passive items.
         l = StateDispatcher.usableItemProvider.GetMulitpleRandomPassiveItems( 3 );

         for( int i = 0; i < l.Length; i++ )
         {
            VendRequestItem vri = new VendRequestItem();

            vri.name = l[i];
            vri.description = StateDispatcher.usableItemProvider.usableItems[ vri.name ].description;
            vri.cost = StateDispatcher.usableItemProvider.usableItems[ vri.name ].price;
            vri.purchaseCallback = PurchaseProcessor;
            
            tempVendingRequest.items.Add( vri );
         }

         break;
      case VEN_BOOST:
      {
         var g = new string[3];

         // Two passive picks and one action pick, drawn independently, so both passive slots can
         // show the same item.
         g[0] = StateDispatcher.usableItemProvider.GetRandomPassiveItem();
         g[1] = StateDispatcher.usableItemProvider.GetRandomPassiveItem();
         g[2] = StateDispatcher.usableItemProvider.GetRandomActionItem();

         for( int i = 0; i < g.Length; i++ )
         {
            VendRequestItem vri = new VendRequestItem();

            vri.name = g[i];
            vri.description = StateDispatcher.usableItemProvider.usableItems[ vri.name ].description;
            vri.cost = StateDispatcher.usableItemProvider.usableItems[ vri.name ].price;
            vri.purchaseCallback = PurchaseProcessor;
            
            tempVendingRequest.items.Add( vri );
         }
      }
         break;
      default:
         
         l = new string[3];

         // Two distinct picks from the combined pool plus one passive pick, which may repeat
         // either of the first two.
         var v = StateDispatcher.usableItemProvider.GetMulitpleRandomActionPassiveItems( 2 );
         
         l[0] = v[0];
         l[1] = v[1];

         l[2] = StateDispatcher.usableItemProvider.GetRandomPassiveItem();

         for( int i = 0; i < l.Length; i++ )
         {
            VendRequestItem vri = new VendRequestItem();

            vri.name = l[i];
            vri.description = StateDispatcher.usableItemProvider.usableItems[ vri.name ].description;
            vri.cost = StateDispatcher.usableItemProvider.usableItems[ vri.name ].price;
            vri.purchaseCallback = PurchaseProcessor;
            
            tempVendingRequest.items.Add( vri );
         }
         
         break;
      }

      //comapre player's hp . If low , there is a chance for this vending machine to include a HPRECOVER item
      if( playerhp <= 3 )
      {
         // Only odd stages qualify, and then with an 89% chance. For example, at stage 3 with hp
         // 2, a draw of 0.5 turns this into a medical station.
         if( StateDispatcher.gameModeProvider.currentStage % 2 != 0 )
         {
            float p = UnityEngine.Random.Range( 0f , 1f );
            if( p < 0.89f )
            {
               tempVendingRequest.r_type = VEN_MEDICAL;

               VendRequestItem vri = new VendRequestItem();
               vri.name = HP_RECOVER;
               vri.description = "Recover 1 of hp";
               vri.cost = 4500;
               vri.purchaseCallback = MedicalProcessor;
            
               // Dropping the first entry keeps the offer at three items when the new one is
               // added.
               if( tempVendingRequest.items.Count == 3 )
                  tempVendingRequest.items.RemoveAt( 0 );

               tempVendingRequest.items.Add( vri );
            }
         }
      }

      // Stages 0, 4, 8 and so on become hp-upgrade shops. An odd stage is never a multiple of 4,
      // so at most one of the two swaps happens on any stage.
      if( StateDispatcher.gameModeProvider.currentStage % 4 == 0 )
      {
         tempVendingRequest.r_type = VEN_HPUPGRADE;

         VendRequestItem vri = new VendRequestItem();
         vri.name = HP_UPGRADE;
         vri.description = "Max hp + 1";
         vri.cost = 7000;
         vri.purchaseCallback = MaxHpProcessor;
      
         if( tempVendingRequest.items.Count == 3 )
            tempVendingRequest.items.RemoveAt( 0 );

         tempVendingRequest.items.Add( vri );
      }

      tempVendingRequest.items.Shuffle<VendRequestItem>();

      return tempVendingRequest;
   }

   public void PurchaseProcessor( VendRequestItem vri )
   {
      // Cash becomes current cash minus cost; for example 5000 cash and a 3500 item leave 1500.
      // The item then goes into the selected slot, replacing what was there.
      float previousCash = StateDispatcher.playerUpgradeProvider.attributeProvider.Cash;
      float cost = vri.cost;
      float newCash = previousCash - cost;

      StateDispatcher.playerUpgradeProvider.attributeProvider.SetIn( "cash", newCash );
      
      StateDispatcher.usableItemProvider.PickUpItem( vri.name );
   }

   public void MedicalProcessor( VendRequestItem vri )
   {
      float previousCash = StateDispatcher.playerUpgradeProvider.attributeProvider.Cash;
      float cost = vri.cost;
      float newCash = previousCash - cost;

      StateDispatcher.playerUpgradeProvider.attributeProvider.SetIn( "cash", newCash );

      // After paying 4500, current hp rises by one.
      StateDispatcher.playerUpgradeProvider.attributeProvider.IncreaseRValue( "hp" , 1 );
   }

   public void MaxHpProcessor( VendRequestItem vri )
   {
      float previousCash = StateDispatcher.playerUpgradeProvider.attributeProvider.Cash;
      float cost = vri.cost;
      float newCash = previousCash - cost;

      StateDispatcher.playerUpgradeProvider.attributeProvider.SetIn( "cash", newCash );

      // The hp level is raised first, then current hp is increased by one.
      StateDispatcher.playerUpgradeProvider.attributeProvider.LevelUp( "hp" );
      StateDispatcher.playerUpgradeProvider.attributeProvider.IncreaseRValue( "hp" , 1 );
   }

}
