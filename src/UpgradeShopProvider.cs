/*
 * Holds fixed upgrade tables for four stages of game progression and exposes the table for the
 * current stage. progressionList gives the order of the stages, and upgradeShopOrder maps each
 * stage key to its table. currentGameProgression indexes progressionList, so currentShopUpgrades
 * and GetGameProgression always read the same stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeShopProvider
{
   public const string TUTORIAL_UPGRADES = "tutorialUpgrades";
   public const string PREJACOUPGRADES = "prejaco";
   public const string POSTJACOUPGRADES = "postjaco";
   public const string REACHEDBIRDROUPGRADES = "reachedbirdro";
   

   //for this version, we will just hardcode upgrades list
   public string[] progressionList;

   /// <summary>
   /// Each entry maps an upgrade key to an array of integers whose length differs per key and
   /// table; hp has one value here but three in the last table. The tables are static, and the
   /// constructor adds the same dictionary objects to upgradeShopOrder, so every instance shares
   /// them and a change made through one instance is seen by all.
   /// </summary>
   static Dictionary<string,int[]> TutorialUpgradeDefine = new Dictionary<string,int[]>
   {
      { "hp", new int[] { 0 } }
   };

   static Dictionary<string,int[]> PreJacoUpgrades = new Dictionary<string,int[]>
   {
      { "hp", new int[] { 0,500 } },
      { "spiritpunch", new int[] { 400 } }
   };

   static Dictionary<string,int[]> PostJacoUpgrades = new Dictionary<string,int[]>
   {
      { "hp", new int[] { 0,500 } },
      { "power", new int[] { 600 } },
      { "spiritpunch", new int[] { 400 } },
      { "cashmultiplier", new int[] { 450, 850 } }
   };

   static Dictionary<string,int[]> ReachedBirdroUpgrades = new Dictionary<string,int[]>
   {
      { "hp", new int[] { 0 , 500, 1500 } },
      { "power", new int[] { 600 } },
      { "speed", new int[] { 900 } },
      { "shoptiers", new int[] { 900 } },
      { "spiritpunch", new int[] { 400,1200 } },
      { "itemSlots", new int[] { 2500 } },
      { "skillpointsm", new int[] { 1500 } },
      { "cashmultiplier", new int[] { 450, 850, 1300 } }
   };

   public Dictionary<string,Dictionary<string,int[]>> upgradeShopOrder;
   public int currentGameProgression;



   public UpgradeShopProvider()
   {

      progressionList = new string[]{
         TUTORIAL_UPGRADES,
         PREJACOUPGRADES,
         POSTJACOUPGRADES,
         REACHEDBIRDROUPGRADES
      };

      upgradeShopOrder = new Dictionary<string,Dictionary<string,int[]>>();

      upgradeShopOrder.Add( TUTORIAL_UPGRADES, TutorialUpgradeDefine );
      upgradeShopOrder.Add( PREJACOUPGRADES, PreJacoUpgrades );
      upgradeShopOrder.Add( POSTJACOUPGRADES, PostJacoUpgrades );
      upgradeShopOrder.Add( REACHEDBIRDROUPGRADES, ReachedBirdroUpgrades );

      // Starts at the tutorial table, index 0 of progressionList.
      currentGameProgression = 0;
   }

   public Dictionary<string,int[]> currentShopUpgrades
   {
      get
      {
         // Works only while currentGameProgression is 0 to 3, the four entries of progressionList;
         // any other value makes the array index throw.
         return upgradeShopOrder[progressionList[currentGameProgression]];
      }
   }

   public void IncreaseGameProgression()
   {
      // After three calls the value reaches 3, the last stage. Since the readers accept only 0 to
      // 3, callers must stop advancing there.
      currentGameProgression += 1;
   }

   public string GetGameProgression()
   {
      return progressionList[currentGameProgression];
   }
}
