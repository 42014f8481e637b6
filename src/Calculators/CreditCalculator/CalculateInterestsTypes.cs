/*
 * Basis for interest calculation in credit calculations: monthly (0) or daily (1).
 */
namespace Velletec.Library.Utils2.Calculators.CreditCalculator
{
   public enum CalculateInterestsTypes
   {
      Monthly = 0,
      Daily = 1
   }
}
