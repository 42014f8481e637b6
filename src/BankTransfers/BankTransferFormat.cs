/*
 * Bank transfer formats numbered from 1 up to 10, so the default value 0 names none of them.
 */
namespace Velletec.Library.Utils2.BankTransfers
{
   public enum BankTransferFormat
   {
      INGBankOnLine = 1,
      Minibank24,
      FortisBank,
      MilleniumESOBIG,
      BPHVideoTEL,
      BPHMultiCashPRO,
      PKOBP,
      CUIDuszniki,
      SETIZHomeBanking,
      VideoTEL_pole12
  }
}
