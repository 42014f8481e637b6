/*
 * Installment schedule kinds for credit calculation: equal (0) or decreasing (1).
 */
namespace Velletec.Library.Utils2.Calculators.CreditCalculator
{
   public enum InstallmentTypes
   {
      Equal = 0,
      Decreasing = 1
   }
}
