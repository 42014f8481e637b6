/*
 * Checks the transfer file writer in every supported format by generating a file from fixed
 * transfers, reading it back in the chosen encoding and searching its lines for accounts, names,
 * titles, amounts and dates. Further cases cover a rejected payee account, the cut of long titles
 * into four pieces, operation numbering after a failed run, the dashed old account form and a
 * payer without a date. The constructor sets pl-PL, whose decimal separator is a comma, so the
 * dotted amounts in the expected data show that those formats write a dot whatever the culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Velletec.Library.Utils2.BankTransfers;
using Xunit;

namespace Velletec.Library.Utils2.Tests
{
    public class BankTransferGeneratorTests
    {
        const string PayerAccount = "58102010550000001234567890";
        const string Account1 = "37105000991234560000000002";
        const string Account2 = "41124000011234567890123456";
        static readonly DateTime Date = new DateTime(2024, 3, 15);
        /// <summary>
        /// Shared by most tests and built with a date; the last test builds a payer with null
        /// instead, to show that the transfer dates are then used.
        /// </summary>
        static readonly Payer Payer = new Payer(PayerAccount, "PKO BP", Date, "Spółdzielnia Mieszkaniowa", "ul. Długa 1", "Kłodzko", "57-300");

        public BankTransferGeneratorTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
        }

        static SingleBankTransfer Transfer(string account, string name, string title, decimal amount)
        {
            return new SingleBankTransfer(account, "Bank", name, title, amount, Date);
        }

        static List<SingleBankTransfer> TwoTransfers()
        {
            return new List<SingleBankTransfer>
            {
                Transfer(Account1, "Jan Kowalski", "Zwrot nadpłaty czynszu za luty 2024 lokal nr 15", 1234.56m),
                Transfer(Account2, "Józef Ćwikła", "Wynagrodzenie", 78.90m)
            };
        }

        /// <summary>
        /// Generates into a fresh temp file and fails the test, with all error messages joined, if
        /// generation returns false. Otherwise it returns the file's lines, read in the same
        /// encoding, and deletes the file.
        /// </summary>
        static string[] Generate(IList<SingleBankTransfer> transfers, Payer payer, BankTransferFormat format, Encoding encoding)
        {
            var generator = new BankTransferGenerator(transfers, payer, format);
            string path = Path.GetTempFileName();
            Assert.True(generator.Generate(path, false, encoding), string.Join("; ", generator.Errors.Values));
            string[] lines = File.ReadAllLines(path, encoding);
            File.Delete(path);
            return lines;
        }

        /// <summary>
        /// Amounts are expected either as a whole number of hundredths (1234.56 becomes 123456,
        /// 78.90 becomes 7890) or with a dot and two decimals. Dates are expected in the form each
        /// format uses.
        /// </summary>
        [Theory]
        [InlineData(BankTransferFormat.INGBankOnLine, null, "123456", "7890", "20240315")]
        [InlineData(BankTransferFormat.Minibank24, null, "1234.56", "78.90", "2024-03-15")]
        [InlineData(BankTransferFormat.FortisBank, null, "123456", "7890", "20240315")]
        [InlineData(BankTransferFormat.MilleniumESOBIG, null, "1234.56", "78.90", "15/03/2024")]
        [InlineData(BankTransferFormat.BPHVideoTEL, null, "1234.56", "78.90", "15/03/2024")]
        [InlineData(BankTransferFormat.BPHMultiCashPRO, "cp852", "123456", "7890", "20240315")]
        [InlineData(BankTransferFormat.PKOBP, null, "1234.56", "78.90", "20240315")]
        [InlineData(BankTransferFormat.CUIDuszniki, "ISO-8859-2", "1234.56", "78.90", "15.03.2024")]
        [InlineData(BankTransferFormat.SETIZHomeBanking, null, "1234.56", "78.90", "15.03.2024")]
        [InlineData(BankTransferFormat.VideoTEL_pole12, null, "1234.56", "78.90", "15/03/2024")]
        public void Generate_EachFormat_WritesBothTransfers(BankTransferFormat format, string encodingName, string amount1, string amount2, string date)
        {
            // Formats without a named encoding are written and read back in Encoding.Default.
            Encoding encoding = encodingName == null ? Encoding.Default : Encoding.GetEncoding(encodingName);

            string[] lines = Generate(TwoTransfers(), Payer, format, encoding);

            // Single fails the test if an account appears on no line or on more than one, so each
            // transfer must take exactly one line, and that line must also hold the payer account.
            string line1 = lines.Single(l => l.Contains(Account1));
            string line2 = lines.Single(l => l.Contains(Account2));
            Assert.Contains(PayerAccount, line1);
            Assert.Contains(PayerAccount, line2);
            Assert.Contains(amount1, line1);
            Assert.Contains(amount2, line2);
            Assert.Contains("Jan Kowalski", line1);
            Assert.Contains("Józef Ćwikła", line2);
            Assert.Contains("Zwrot nadpłaty czynszu", line1);
            Assert.Contains("Wynagrodzenie", line2);
            // The date may sit on any line, not only on a transfer line.
            Assert.Contains(lines, l => l.Contains(date));
        }

        [Fact]
        public void Generate_InvalidPayeeAccount_ReturnsFalseAndNamesTheTransfer()
        {
            var transfers = TwoTransfers();
            // This account differs from Account1 only in its last digit and is expected to be
            // rejected as the third transfer.
            transfers.Add(Transfer("37105000991234560000000003", "Zły Rachunek", "Tytuł", 10m));
            var generator = new BankTransferGenerator(transfers, Payer, BankTransferFormat.INGBankOnLine);
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");

            Assert.False(generator.Generate(path));

            // Only the bad transfer is reported, under its zero-based position 2. No file is
            // written at all, so the two good transfers do not reach disk either.
            Assert.Equal(new[] { 2 }, generator.Errors.Keys.ToArray());
            Assert.Contains("kontrahenta", generator.Errors[2]);
            Assert.False(File.Exists(path));
        }

        [Theory]
        [InlineData(BankTransferFormat.BPHVideoTEL)]
        [InlineData(BankTransferFormat.VideoTEL_pole12)]
        [InlineData(BankTransferFormat.MilleniumESOBIG)]
        public void Generate_VideoTEL_LongTitleTakesFourLinesAndIsCutBeyond(BankTransferFormat format)
        {
            string title = "Czynsz i opłaty eksploatacyjne za listopad 2023 r. lokal nr 15/3 przy ul. Żeromskiego w Kłodzku zgodnie z umową nr 7/2021";
            var transfers = new List<SingleBankTransfer>
            {
                Transfer(Account1, "Jan Kowalski", title, 100m),
                Transfer(Account2, "Jan Kowalski", title + " oraz aneksem nr 3", 100m)
            };

            string[] lines = Generate(transfers, Payer, format, Encoding.Default);

            // Transfers are read from the second and third lines, where splitting on quotes makes
            // index 13 the title field. The first title fills the four pieces exactly, while the
            // second keeps nothing after " oraz".
            Assert.Equal("Czynsz i opłaty eksploatacyjne za???listopad 2023 r. lokal nr 15/3???przy ul. Żeromskiego w Kłodzku???zgodnie z umową nr 7/2021",
                lines[1].Split('"')[13]);
            Assert.Equal("Czynsz i opłaty eksploatacyjne za???listopad 2023 r. lokal nr 15/3???przy ul. Żeromskiego w Kłodzku???zgodnie z umową nr 7/2021 oraz",
                lines[2].Split('"')[13]);
        }

        [Fact]
        public void Generate_Minibank24_NumbersOperationsFromOneAfterAFailedFile()
        {
            var bad = TwoTransfers();
            bad.Add(new SingleBankTransfer("123", "00000000", "Bank", "Zły Rachunek", "Tytuł", 10m, Date));
            // A first run that fails on the account "123" must leave no numbering behind for the
            // next generator.
            Assert.False(new BankTransferGenerator(bad, Payer, BankTransferFormat.Minibank24).Generate(Path.GetTempFileName()));

            string[] lines = Generate(TwoTransfers(), Payer, BankTransferFormat.Minibank24, Encoding.Default);

            // The second field numbers operations within the file and starts again at 1.
            Assert.StartsWith("1,1,", lines[0]);
            Assert.StartsWith("1,2,", lines[1]);
        }

        [Fact]
        public void Generate_INGBankOnLine_AcceptsOldAccountForm()
        {
            var payer = new Payer("10500028-1234567890", "10500028", "ING", Date, "Firma", "ul. Krótka 2", "Opole", "45-001", "Firma ul. Krótka 2 Opole");
            var transfers = new List<SingleBankTransfer> { new SingleBankTransfer("10500028-9876543210", "10500028", "ING", "Jan Kowalski", "Zwrot", 5m, Date) };

            string line = Generate(transfers, payer, BankTransferFormat.INGBankOnLine, Encoding.Default).Single();

            // The dashed old form is written exactly as given, payer first, then payee; the same
            // number without the dash is rejected.
            Assert.Contains("\"10500028-1234567890\",\"10500028-9876543210\"", line);
            var noDash = new List<SingleBankTransfer> { new SingleBankTransfer("1050002809876543210", "10500028", "ING", "Jan Kowalski", "Zwrot", 5m, Date) };
            Assert.False(new BankTransferGenerator(noDash, payer, BankTransferFormat.INGBankOnLine).Generate(Path.GetTempFileName()));
        }

        [Fact]
        public void Generate_CUIDuszniki_PayerWithoutDate_TakesTheTransferDates()
        {
            var payer = new Payer(PayerAccount, "PKO BP", null, "Spółdzielnia Mieszkaniowa", "ul. Długa 1", "Kłodzko", "57-300");

            string[] lines = Generate(TwoTransfers(), payer, BankTransferFormat.CUIDuszniki, Encoding.GetEncoding("ISO-8859-2"));

            // Both transfer lines carry the transfer date, since the payer has none.
            Assert.Equal(2, lines.Count(l => l.Contains("15.03.2024")));
        }
    }
}
