/*
 * Manages the item catalogue, the player's item slots and the item drop pool. Reset defines every
 * item with its price, description and category, sorts the keys into action, passive and boost
 * lists, and creates three empty slots, with currentItem marking the selected one. The constructor
 * also creates an ItemEffectBehavior that survives scene loads and counts down runtimeEffectItems,
 * and builds allotedItemDrops, a weighted pool that DropChartItem draws from without replacement
 * until SoftReset refills it. UseItem dispatches on the selected item's category and name. Every
 * slot change raises onItemChanges so listeners can refresh.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class UsableItemProvider
{
   public Dictionary<string, UsableItemDefine> usableItems;
   public Dictionary<string, EffectItemContainer> runtimeEffectItems;
   /// <summary>
   /// Index into items of the selected slot; ChangeItem wraps it by the itemSlots maximum.
   /// </summary>
   public int currentItem; //not yet accounted for code expansion
   /// <summary>
   /// Three slots, filled by Reset, in which an empty string marks an empty slot.
   /// </summary>
   public List<UseItemStruct> items;

   public List<string> activeItemEffects;
   public ItemEffectBehavior itemEffectBehavior;

   public System.Action onItemChanges;

   public const string SWORD_SWIPE = "swordswipe";
   public const string GIANT_PUNCH = "giantpunch";
   public const string THROW_AXES = "throwaxes";
   public const string JUMP = "jump";
   public const string AIR_DASH = "airdash";
   public const string JETPACK = "jetpack";
   public const string HP_POTION = "hppotion";
   public const string ESCAPE_DOLL = "escapedoll";
   public const string CASH_CHARM = "cashcharm";
   public const string ONE_STOMP = "onestomp";
   public const string SWORD_STORM = "swordstorm";
   public const string CAPE = "cape";
   public const string FIREBALL = "fireball";
   public const string BOMB_THROW = "bombthrow";
   public const string REFLECT_BADGE = "reflectbadge";
   public const string FAST_MOVE = "fastmove";
   public const string PUNCH_GLIDE = "punchslide";

   public List<string> actionItems;
   public List<string> passiveItems;
   public List<string> boostItems;

   public enum Categories
   {
      BOOST = 400,
      ACTION = 240,
      PASSIVE = 1000,
      MULTIUSE = 1400
   }

   public string[] categories = new string[]{ "Boost", "Action","Passive","MultiUse" };
   

   /// <summary>
   /// Holds one string per copy, so items with a higher weight appear more often and are picked
   /// more often by a uniform random index.
   /// </summary>
   public List<string> allotedItemDrops;//determines item rates

   /// <summary>
   /// The order matters: position i is paired with weight i of GameStatsProvider.negaJailItemDrop
   /// when the pool is built.
   /// </summary>
   public string[] itemsThatDrop = new string[]{
      SWORD_SWIPE,
      GIANT_PUNCH,
      THROW_AXES,
      JUMP,
      AIR_DASH,
      JETPACK,
      ESCAPE_DOLL,
      CASH_CHARM,
      ONE_STOMP,
      CAPE,
      FAST_MOVE,
      PUNCH_GLIDE
   };


   public UsableItemProvider()
   {
      Reset();
      // A MonoBehaviour needs a GameObject to live on, and DontDestroyOnLoad keeps the effect
      // countdown running across scene changes.
      itemEffectBehavior = new GameObject( "ItemEffectBehavior" ).AddComponent<ItemEffectBehavior>();
      GameObject.DontDestroyOnLoad( itemEffectBehavior.gameObject );
      
      this.allotedItemDrops = new List<string>();
      // Each weight times 50 gives the number of copies of the item at the same index. A weight of
      // 0.5 adds 25 copies and a weight of 2 adds 100. The weight array must not be longer than
      // itemsThatDrop's twelve entries, or the index throws.
      for( int i = 0; i < GameStatsProvider.negaJailItemDrop.Length; i++ )
      {
         for( int j = 0; j < ( GameStatsProvider.negaJailItemDrop[ i ] * 50 ); j++ )
         {
            this.allotedItemDrops.Add( itemsThatDrop[i] );
         }
      }

      activeItemEffects = new List<string>();
   }


   /// <summary>
   /// Replaces the catalogue, the runtime effects and the slots with new objects, so all of them
   /// start empty. The drop pool is not rebuilt here.
   /// </summary>
   public void Reset()
   {
      usableItems = new Dictionary<string, UsableItemDefine>();
      runtimeEffectItems = new Dictionary<string, EffectItemContainer>();
      items = new List<UseItemStruct>();

      items.Add( new UseItemStruct() );
      items.Add( new UseItemStruct() );
      items.Add( new UseItemStruct() );

      currentItem = 0;

      // No duration argument is passed, so every definition here gets the default duration of 0,
      // which PickUpItem copies into the slot.
      usableItems.Add( HP_POTION, new UsableItemDefine( HP_POTION, 5000, "Use to recover hp", Categories.ACTION ) );
      usableItems.Add( GIANT_PUNCH, new UsableItemDefine( GIANT_PUNCH, 3000, "Releases a Giant Punch", Categories.ACTION ) );
      usableItems.Add( SWORD_SWIPE, new UsableItemDefine( SWORD_SWIPE, 3500, "Swipe a sword", Categories.ACTION ) );
      usableItems.Add( JUMP, new UsableItemDefine( JUMP, 1000, "Get an additional jump", Categories.ACTION ) );

      usableItems.Add( ESCAPE_DOLL, new UsableItemDefine( ESCAPE_DOLL, 8000, "Nullifies all damage once", Categories.PASSIVE ) );
      usableItems.Add( CASH_CHARM, new UsableItemDefine( CASH_CHARM, 4000, "Cash is attracted to you!", Categories.PASSIVE ) );
      usableItems.Add( ONE_STOMP, new UsableItemDefine( ONE_STOMP, 3500, "Destroy most enemies in 1 stomp" , Categories.PASSIVE ) );
      usableItems.Add( CAPE, new UsableItemDefine( CAPE, 3500, "Out of Jumps? Hover now with this brand new cape" , Categories.PASSIVE ) );
      usableItems.Add( FAST_MOVE, new UsableItemDefine( FAST_MOVE, 6000, "Reach that special someone's heart faster with this!" , Categories.PASSIVE ) );
      usableItems.Add( PUNCH_GLIDE, new UsableItemDefine( PUNCH_GLIDE, 2000, "Your falling! With Style!" , Categories.PASSIVE ) );


      usableItems.Add( AIR_DASH, new UsableItemDefine( AIR_DASH, 12000, "Dash quickly foward", Categories.MULTIUSE ) );
      usableItems.Add( JETPACK, new UsableItemDefine( JETPACK, 10000, "sends player flying straight up" , Categories.MULTIUSE ) );
      usableItems.Add( THROW_AXES, new UsableItemDefine( THROW_AXES, 15000, "Throws 3 axes in the air", Categories.MULTIUSE ) );

      passiveItems = new List<string>();
      actionItems = new List<string>();
      boostItems = new List<string>();

      // MULTIUSE items match none of the branches, so they land in no list and the random pickers
      // below never return them. No item here is BOOST, so boostItems stays empty.
      foreach ( var item in usableItems )
      {
         if( item.Value.category == Categories.BOOST ){
            boostItems.Add( item.Key );
            continue;
         }

         if( item.Value.category == Categories.ACTION ){
            actionItems.Add( item.Key );
            continue;
         }

         if( item.Value.category == Categories.PASSIVE ){
            passiveItems.Add( item.Key );
            continue;
         }
      }

   }


   /// <summary>
   /// Clears the slot names but not their durations, and refills the drop pool so items drawn
   /// during the run become available again. The catalogue and runtime effects are left as they
   /// are.
   /// </summary>
   public void SoftReset()
   {
      currentItem = 0;
      for( int i = 0; i < items.Count; i++ )
      {
         items[i].itemName = string.Empty;
      }

      this.allotedItemDrops = new List<string>();

      for( int i = 0; i < GameStatsProvider.negaJailItemDrop.Length; i++ )
      {
         for( int j = 0; j < ( GameStatsProvider.negaJailItemDrop[ i ] * 50 ); j++ )
         {
            this.allotedItemDrops.Add( itemsThatDrop[i] );
         }
      }
      
   }


   public void SetupArea()
   {

     
   }


   public string DropChartItem( string ruleset )
   {
      // When hp is 2 or lower there is a 25% chance of a potion instead. A potion is not in the
      // pool, so this path leaves the pool unchanged.
      if( StateDispatcher.playerUpgradeProvider.attributeProvider.hp <= 2 && Random.Range( 0f, 1f ) < 0.25f ){
         return UsableItemProvider.HP_POTION;
      }

      // Needs a non-empty pool: with zero entries Random.Range(0, 0) returns 0 and the list index
      // throws. Removing the drawn copy makes each copy drop once per refill.
      int r = UnityEngine.Random.Range( 0, allotedItemDrops.Count );
      string itemKey = allotedItemDrops[ r ];
      allotedItemDrops.RemoveAt( r );
      
      return itemKey;
   }

   /// <summary>
   /// Picks uniformly over the whole catalogue, MULTIUSE items included, building a fresh key list
   /// on every call.
   /// </summary>
   public string DropRandomItem(){
      
      List< string > items = new List<string>();

      foreach( var item in usableItems )
      {
         items.Add( item.Key );
      }

      return items[ Random.Range( 0, items.Count ) ];
   }


   public string GetRandomActionItem()
   {
      // The integer Random.Range excludes its upper bound, so any index of the list can be
      // returned.
      return actionItems[ Random.Range( 0 , actionItems.Count ) ];
   }


   /// <summary>
   /// Draws without repeats by removing each pick from a copy, leaving actionItems untouched.
   /// amount must not exceed the list size; with the four action items defined, asking for 3 leaves
   /// one out.
   /// </summary>
   public string[] GetMulitpleRandomActionItems( int amount )
   {
      string[] l = new string[ amount ];

      var clone = new List< string >( actionItems.ToArray() );

      for( int i = 0; i < amount; i++ )
      {
         int r;
         l[i] = clone[ r = Random.Range( 0 , clone.Count ) ];
         clone.RemoveAt( r );
      }

      return l;
   }


   public string GetRandomPassiveItem()
   {
      return passiveItems[ Random.Range( 0 , passiveItems.Count ) ];
   }


   public string[] GetMulitpleRandomPassiveItems( int amount )
   {
       string[] l = new string[ amount ];

      var clone = new List< string >( passiveItems.ToArray() );

      for( int i = 0; i < amount; i++ )
      {
         int r;
         l[i] = clone[ r = Random.Range( 0 , clone.Count ) ];
         clone.RemoveAt( r );
      }

      return l;
   }

   /// <summary>
   /// The combined pool holds the six passive and four action items, so up to 10 distinct picks are
   /// possible.
   /// </summary>
   public string[] GetMulitpleRandomActionPassiveItems( int amount )
   {
       string[] l = new string[ amount ];

      var clone = new List< string >( passiveItems.ToArray() );
      clone.AddRange( actionItems.ToArray() );

      for( int i = 0; i < amount; i++ )
      {
         int r;
         l[i] = clone[ r = Random.Range( 0 , clone.Count ) ];
         clone.RemoveAt( r );
      }

      return l;
   }

   /// <summary>
   /// Number keys place items into the current slot, and key 1 first selects slot 0. Holding Shift
   /// while pressing 1 triggers both key 1 checks, so ONE_STOMP is placed and then overwritten by
   /// JETPACK in the same slot.
   /// </summary>
   public void DebugItemTester()
   {
      if( Input.GetKeyDown( KeyCode.Alpha1 ) )
      {
         currentItem = 0;
         PickUpItem( ONE_STOMP );
      }

      if( Input.GetKeyDown( KeyCode.Alpha6 ) )
      {
         PickUpItem( GIANT_PUNCH );
      }

      if( Input.GetKeyDown( KeyCode.Alpha2 ) )
      {
         PickUpItem( THROW_AXES );
      }

      if( Input.GetKeyDown( KeyCode.Alpha3 ) )
      {
         PickUpItem( AIR_DASH );
      }
    
      if( Input.GetKey( KeyCode.LeftShift ) && Input.GetKeyDown( KeyCode.Alpha1 ) )
      {
         PickUpItem( JETPACK );
      }

   }

   /// <summary>
   /// Returns an empty string when the selected slot is empty.
   /// </summary>
   public string ActiveItem()
   {
      return items[ currentItem ].itemName;
   }

   public Categories ActiveCategory()
   {
      // An empty slot's name is not a catalogue key, so the lookup throws; check HasItem first.
      return usableItems[ items[ currentItem ].itemName ].category;
   }

   public string GetItemsString()
   {
      string ret = string.Empty;
      for( int i = 0; i < items.Count; i++ )
      {
         // Every slot adds a line, empty ones included, so three slots always give three newlines.
         ret += items[i].itemName + "\n";
      }
      return ret;
   }

   /// <summary>
   /// Overwrites whatever the selected slot holds. The name must be a catalogue key, or the
   /// duration lookup throws.
   /// </summary>
   public void PickUpItem( string item )
   {
      items[currentItem].itemName = item;
      items[currentItem].duration = usableItems[ item ].duration;

      if( onItemChanges != null )
         onItemChanges.Invoke();
   }

   public void ChangeItem()
   {
      int bank = (int)StateDispatcher.playerUpgradeProvider.attributeProvider.GetMaxValue( "itemSlots" );

      // Mathf.Repeat wraps the index. With 2 slots and currentItem 1, Repeat(2, 2) gives 0. The
      // itemSlots maximum has to stay within the three entries of items for the index to be valid.
      currentItem = (int)Mathf.Repeat( currentItem + 1, bank );
      if( onItemChanges != null )
         onItemChanges.Invoke();
   }
   
   public void UseItem()
   {
      // An empty slot returns before onItemChanges, so listeners are not notified.
      if( items[ currentItem ].itemName == string.Empty )
         return;
      
      //this is for buffs
      
      if( usableItems[ items[ currentItem ].itemName ].category == Categories.BOOST )
      {
         runtimeEffectItems[ items[ currentItem ].itemName ].active = true;

         // The duration is doubled while greed is held, so 5 becomes 10. The countdown in
         // ItemEffectBehavior caps timeLeft at 10, so any excess is dropped.
         float timerWait = items[ currentItem ].duration;

         if( StateDispatcher.playerUpgradeProvider.powerUpsProvider.HasPowerUp( "greed" ) )
            timerWait *= 2;

         runtimeEffectItems[ items[ currentItem ].itemName ].timeLeft += timerWait;

         var playerController = StateDispatcher.gameLoop.playerController;
         playerController.ToUseItemState( "UseItem" );
         
         ItemUsed();
      }
      //this is for direct use
      else
      {
         var playerController = StateDispatcher.gameLoop.playerController;

         switch( items[ currentItem ].itemName )
         {
         case HP_POTION:
   
            // At full hp the potion is neither consumed nor used, and stays in the slot.
            if(! StateDispatcher.playerUpgradeProvider.attributeProvider.AtMax( "hp" ) )
            {
               StateDispatcher.playerUpgradeProvider.attributeProvider.IncreaseRValue( "hp", 1 );
               ItemUsed();

               playerController.ToUseItemState( "UseItem" );
            }
            break;
         case JUMP:

            playerController.Jump(0.4f);

            ItemUsed();
            playerController.ToUseItemState( "UseItem" );
            
            break;
         case GIANT_PUNCH:

            LinearProjectile lp = StateDispatcher.gameLoop.projectileFactory.GetNewGameObject<LinearProjectile>( GIANT_PUNCH );
            lp.Launch( playerController.spiritPunchLaunchSpot.position, new Vector2( playerController.facing, 0 ) );
            
            playerController.ToUseItemState( "UseItem" );

            ItemUsed();
            
            break;
         case SWORD_SWIPE:

            SwordSwing sf = Resources.Load<SwordSwing>( "Projectiles/Player/SwordSwipe" );
            
            GameObject.Instantiate( sf, playerController.spiritPunchLaunchSpot.position, Quaternion.identity );
             
            playerController.ToUseItemState( "UseItem" );

            ItemUsed();
            break;
         // The air dash, jetpack and axe cases never call ItemUsed, so these items stay in the
         // slot after use. Passive items fall to the default case and also stay.
         case AIR_DASH:

            playerController.ToAirDashState();
            StateDispatcher.gameLoop.DoShortPause( 0.3f );
            break;
         case JETPACK:

            playerController.ToJetPackState();
            break;
         case THROW_AXES:

            LinearProjectile l = StateDispatcher.gameLoop.projectileFactory.GetNewGameObject<LinearProjectile>( THROW_AXES );
            // The launch direction has a vertical component of 2, where the giant punch uses 0.
            l.Launch( playerController.spiritPunchLaunchSpot.position, new Vector2( playerController.facing,2 ) );
            
             
            playerController.ToUseItemState( "UseItem" );

            break;
         default:

            Debug.Log( "no items" );

            break;
         }

      }
      // Runs after every use of a non-empty slot, even when nothing was consumed. ItemUsed has
      // already notified once, so a consumed item raises the event twice.
      if( onItemChanges != null )
         onItemChanges.Invoke();
   }

   /// <summary>
   /// Clears the slot at the given index, which need not be the selected one.
   /// </summary>
   public void ItemUsed( int specify )
   {
      items[ specify ].itemName = string.Empty;
      if( onItemChanges != null )
         onItemChanges.Invoke();
   }

   public void ItemUsed()
   {
      items[ currentItem ].itemName = string.Empty;
      if( onItemChanges != null )
         onItemChanges.Invoke();
   }

   public void ItemBreak()
   {
      items[ currentItem ].itemName = string.Empty;
      if( onItemChanges != null )
         onItemChanges.Invoke();
   }



   public bool HasItem()
   { 
      if( items[ currentItem ].itemName != string.Empty )
         return true;
      else
         return false;
   }

   /// <summary>
   /// Compares against the selected slot only; an item held in another slot gives false.
   /// </summary>
   public bool HasItem( string item )
   { 
      if( items[ currentItem ].itemName == item )
         return true;
      else
         return false;
   }

   public bool IsEffectActive( string effectName )
   {
      // The effect name must already be a key of runtimeEffectItems, or the lookup throws.
      return runtimeEffectItems[ effectName ].active;
   }

}


/// <summary>
/// This is a class, so code such as items[i].itemName = x changes the stored slot in place. A
/// struct would need the list element reassigned.
/// </summary>
public class UseItemStruct
{
   public float duration;
   public string itemName;

   public UseItemStruct()
   {
      itemName = string.Empty;
   }
}



/// <summary>
/// UseItem sets active and adds to timeLeft; ItemEffectBehavior counts timeLeft down and clears
/// active when it reaches zero.
/// </summary>
public class EffectItemContainer
{
   //if I want to attach more varialbles for each item i'll use this class.
   public string key;
   public bool active;
   public float timeLeft;

   public EffectItemContainer( string _key )
   {
      key = _key;
      active = false;
      timeLeft = 0;
   }
}

public class UsableItemDefine
{
   public string name;
   public UsableItemProvider.Categories category;
   public float duration;
   public string description;
   public int price;

   public UsableItemDefine( string _name, int _price, string desc, UsableItemProvider.Categories _category, float _duration = 0 )
   {
      name = _name;
      category = _category;
      duration = _duration;
      description = desc;
      price = _price;
   }
}
