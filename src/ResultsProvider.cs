/*
 * Accumulates end-of-run score categories in a dictionary keyed by the string constants, then sums
 * them into a randomised skill total that is credited as skill points. Reset builds the dictionary
 * with all five keys at zero, and SoftReset zeroes the same keys in place. The Add methods and
 * GetSkillTotal index those keys directly, so one of the resets must have run first, which the
 * constructor ensures.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultsProvider
{
   //score types
   public const string STAGE_BONUS = "statebonus";
   public const string REGULAR_BONUS = "regularbonus";
   public const string SPECIAL_BONUS = "specialbonus";
   public const string CASH_BONUS = "CASH_BONUS";
   public const string SKILL_TOTAL = "SKILL_TOTAL";

   public Dictionary<string, float> scoreCategories;

   public ResultsProvider()
   {
      Reset();
   }

   public void Reset()
   {
      scoreCategories = new Dictionary<string, float>();
      scoreCategories.Add( STAGE_BONUS, 0 );
      scoreCategories.Add( REGULAR_BONUS, 0 );
      scoreCategories.Add( SPECIAL_BONUS, 0 );
      scoreCategories.Add( CASH_BONUS, 0 );
      scoreCategories.Add( SKILL_TOTAL, 0 );
   }

   public void AddStageBonus( string stage )
   {
      // The stage's score is looked up by name and weighted by 65. Each call adds again, so the
      // same stage passed twice counts twice.
      scoreCategories[ STAGE_BONUS ] += GameStatsProvider.stagesScores[ stage ] * 65;
   }
   
   public void AddRegularBonus( float amount )
   {
      scoreCategories[ REGULAR_BONUS ] += amount;
   }

   public void AddSpecialBonus( float amount )
   {
      scoreCategories[ SPECIAL_BONUS ] += amount;
   }

   public void AddCashBonus( float amount )
   {
      // Cash is weighted by 2.5, so 400 cash adds 1000 points.
      scoreCategories[ CASH_BONUS ] += amount * 2.5f;
   }

   /// <summary>
   /// Returns nothing: the total is stored under SKILL_TOTAL and credited. SKILL_TOTAL itself is
   /// left out of the sum, so calling this twice credits the skill points twice.
   /// </summary>
   public void GetSkillTotal()
   {
      float total = 0;
      //sum all score categories
      total += scoreCategories[ STAGE_BONUS ] + 
         scoreCategories[ REGULAR_BONUS ] + 
         scoreCategories[ SPECIAL_BONUS ] + 
         scoreCategories[ CASH_BONUS ];

      //multiply by skill multiplier
      total *= Random.Range( 1.1f, 1.4f );
      
      scoreCategories[ SKILL_TOTAL ] = total;

      //save to skillpoints
      StateDispatcher.playerUpgradeProvider.attributeProvider.IncreaseRValue( "skillpoints", Mathf.Ceil( total ) );
   }

   public void SoftReset()
   {
      scoreCategories[ STAGE_BONUS ] = 0;
      scoreCategories[ REGULAR_BONUS ] = 0;
      scoreCategories[ SPECIAL_BONUS ] = 0;
      scoreCategories[ CASH_BONUS ] = 0;
      scoreCategories[ SKILL_TOTAL ] = 0;
   }
}
