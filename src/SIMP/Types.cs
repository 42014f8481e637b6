/*
 * Statement position direction, stored as a byte: Credit is 0, Charge is 1.
 */
using System.ComponentModel;

namespace Velletec.Library.Utils2.SIMP
{
   public enum Types : byte
   {
      [Description("Uznanie")]
      Credit = 0,
      [Description("Obciążenie")]
      Charge = 1
   }
}
