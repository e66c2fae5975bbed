/*
 * Owns the attribute and power-up providers: Reset replaces both with fresh objects, while
 * SoftReset keeps the same objects, drops the attribute listeners and then soft-resets each
 * provider.
 */
using UnityEngine;

public class PlayerUpgradeProvider
{
   public AttributeProvider attributeProvider;
   public PowerUpProvider powerUpsProvider;

   public PlayerUpgradeProvider()
   {
      Reset();
   }

   public void Reset()
   {
      attributeProvider = new AttributeProvider();
      attributeProvider.Reset();

      powerUpsProvider = new PowerUpProvider();
      powerUpsProvider.Reset();
   }

   public void SoftReset()
   {
      attributeProvider.ClearListeners();

      attributeProvider.SoftReset();
      powerUpsProvider.SoftReset();
   }

}
