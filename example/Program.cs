/*
 * Runs the library end to end in the pl-PL culture. It first writes two transfers from one payer
 * to a PKO BP transfer file in the temp folder and prints that file. It then schedules a 12-month
 * credit at a flat 8 % and prints each installment. If the file cannot be generated, the
 * per-transfer errors are printed and the process exits with 1 before the credit part runs;
 * otherwise it exits with 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Velletec.Library.Utils2.BankTransfers;
using Velletec.Library.Utils2.Calculators.Common;
using Velletec.Library.Utils2.Calculators.CreditCalculator;

namespace Example
{
    class Program
    {
        static int Main(string[] args)
        {
            // Biblioteka była używana w polskiej kulturze (przecinek dziesiętny).
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");

            var date = new DateTime(2024, 3, 15);
            var payer = new Payer("58102010550000001234567890", "PKO BP", date, "Spółdzielnia Mieszkaniowa", "ul. Długa 1", "Kłodzko", "57-300");
            var transfers = new List<SingleBankTransfer>
            {
                new SingleBankTransfer("37105000991234560000000002", "ING", "Jan Kowalski", "Zwrot nadpłaty czynszu za luty 2024", 1234.56m, date),
                new SingleBankTransfer("41124000011234567890123456", "Pekao", "Anna Nowak", "Wynagrodzenie za marzec", 78.90m, date)
            };

            var generator = new BankTransferGenerator(transfers, payer, BankTransferFormat.PKOBP);
            string path = Path.Combine(Path.GetTempPath(), "przelewy.txt");
            // Generate returns false when any transfer is rejected, and Errors then maps the
            // zero-based position of each rejected transfer to its message.
            if (!generator.Generate(path))
            {
                foreach (var error in generator.Errors)
                    Console.WriteLine("Przelew {0}: {1}", error.Key, error.Value);
                return 1;
            }
            Console.WriteLine("Plik przelewów ({0}):", path);
            Console.WriteLine(File.ReadAllText(path, System.Text.Encoding.Default));

            // The calculator is disposable, so the using block ends its lifetime after the
            // schedule is printed.
            using (var calculator = new CreditCalculator())
            {
                // One rate dated before the start date covers the whole term, so the schedule uses
                // 8 % throughout.
                calculator.Initialize(new List<Rate> { new Rate(new DateTime(2024, 1, 1), 0.08m) });
                // With these inputs each payment comes to about 1043.86; the first splits into
                // 80.00 interest (12000 * 8 % / 12) and 963.86 capital.
                var schedule = calculator.Calculate(12000m, date, 12, CapitalizationTypes.Monthly, InstallmentTypes.Equal, CalculateInterestsTypes.Monthly);
                Console.WriteLine("Harmonogram kredytu 12000 zł, 12 rat równych, 8 %:");
                foreach (var installment in schedule.Installments)
                    Console.WriteLine("{0,3} {1:yyyy-MM-dd} kapitał {2,10:N2} odsetki {3,8:N2} rata {4,10:N2}",
                        installment.No, installment.Date, installment.AmountOfCapital, installment.AmountOfInterest, installment.AmountOfPayment);
                Console.WriteLine("Odsetki razem: {0:N2}, koszt kredytu: {1:N2}", schedule.AmountOfInterest, schedule.CostOfCredit);
            }
            return 0;
        }
    }
}
