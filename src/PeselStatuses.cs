/*
 * Possible results of PESEL validation: Valid, or the reason for rejection.
 */
namespace Velletec.Library.Utils2
{
   public enum PeselStatuses
   {
      InvalidChars,
      InvalidLength,
      InvalidCheckSum,
      InvalidDate,
      Valid,
      InvalidSeries
   }
}
