/*
 * Maps each ReaderType value to a new instance of the matching bank statement reader, returned as
 * AbstractReader so callers can stay independent of the format. Each matched call constructs a
 * fresh reader, so no reader instance is shared between calls.
 */
using System;

namespace Velletec.Library.Utils2.SIMP.Readers
{
   public static class ReadersFactory
   {
      public enum ReaderType
      {
         ING,
         PoznanskiBankSpoldzielczy,
         PKOBPElixir,
         BankSpoldzielczyBaborow,
         PowislanskiBankSpoldzielczy,
         BankBGZElixir,
         BankBZWBK,
         PowiatowyBankSpoldzielczyZlotoryja,
         BankSpoldzielczyWidawa,
         RejonowyBankSpoldzielczyWBychawie,
         BankSpoldzielczyKoronowo,
         /// <summary>
         /// Still handled in GetReader, so selecting this member keeps working, while the compiler
         /// warns callers toward AssecoMT940.
         /// </summary>
         [Obsolete("Nieaktualny, użyć AssecoMT940")]
         BankSpoldzielczyKrotoszyn,
         NovumBankEnterprise,
         AssecoMT942_MT942Multicash,
         AssecoMT940
      }

      /// <summary>
      /// Each of the fifteen ReaderType members has its own case here, so a member added to the
      /// enum also needs a matching case.
      /// </summary>
      public static AbstractReader GetReader(ReaderType type)
      {
         switch (type)
         {
            case ReaderType.ING:
               return new INGReader();
            case ReaderType.PoznanskiBankSpoldzielczy:
               return new PoznanskiBankSpoldzielczyReader();
            case ReaderType.PKOBPElixir:
               return new PKOBPElixir();
            case ReaderType.BankSpoldzielczyBaborow:
               return new BankSpoldzielczyBaborow();
            case ReaderType.PowislanskiBankSpoldzielczy:
               return new PowislanskiBankSpoldzielczy();
            case ReaderType.BankBGZElixir:
               return new BankBGZElixir();
            case ReaderType.BankBZWBK:
               return new BankBZWBK();
            case ReaderType.PowiatowyBankSpoldzielczyZlotoryja:
               return new PowiatowyBankSpoldzielczyZlotoryja();
            case ReaderType.BankSpoldzielczyWidawa:
               return new BankSpoldzielczyWidawa();
            case ReaderType.RejonowyBankSpoldzielczyWBychawie:
               return new RejonowyBankSpoldzielczyWBychawie();
            case ReaderType.BankSpoldzielczyKoronowo:
               return new BankSpoldzielczyKoronowo();
            case ReaderType.BankSpoldzielczyKrotoszyn:
               return new BankSpoldzielczyKrotoszyn();
            case ReaderType.NovumBankEnterprise:
               return new NovumBankEnterpriseReader();
            case ReaderType.AssecoMT942_MT942Multicash:
               return new AssecoMT942_MT942MulticashReader();
            case ReaderType.AssecoMT940:
               return new AssecoMT940Reader();
         }
         // Reached only for a value outside the enum, such as (ReaderType)99; callers then get
         // null instead of an exception.
         return null;
      }
   }
}
