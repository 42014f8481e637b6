/*
 * Capitalization period choices: monthly (0), quarterly (1) or yearly (2).
 */
namespace Velletec.Library.Utils2.Calculators.CreditCalculator
{
   public enum CapitalizationTypes
   {
      Monthly = 0,
      Quarterly = 1,
      Yearly = 2
   }
}
