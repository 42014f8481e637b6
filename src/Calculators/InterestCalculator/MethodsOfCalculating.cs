using System.ComponentModel;

namespace Velletec.Library.Utils2.Calculators.InterestCalculator
{
   /// <summary>
   /// Typ wyliczeń dla haseł typu INT
   /// </summary>
   [Description("Metody naliczania odsetek")]
   public enum MethodsOfCalculating
   {
      [Description("Roczny")]
      Yearly = 0,
      [Description("Dzienny")]
      Daily = 1
   }
}
