/*
 * Drives each bank statement reader from ReadersFactory end to end. Every test writes sample lines
 * to a temporary file in a chosen encoding and line ending, and lets the reader parse the file
 * through Initialize. It then checks the resulting Excerpt: the header, the positions and the
 * lines set aside as errors. ElixirLine and Mt942Entry assemble entries for the comma-separated
 * and tagged formats, so each test varies only the fields it cares about. Other tests check that
 * malformed input raises an exception instead of giving an empty excerpt, and that the IBAN
 * check-digit helper works.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Velletec.Library.Utils2.SIMP;
using Velletec.Library.Utils2.SIMP.Readers;
using Xunit;

namespace Velletec.Library.Utils2.Tests
{
    public class ReadersTests
    {
        /// <summary>
        /// Own account used in the entries. The header account of the tag-wrapped formats is
        /// expected to be its first 24 characters, while formats without a header line echo it
        /// whole.
        /// </summary>
        const string Nrb = "64105000991234560000000002";
        /// <summary>
        /// Counterparty account. GenerateIBAN is expected to rebuild it from its last 24 digits,
        /// which ties the IBAN test at the end to this value.
        /// </summary>
        const string ContributerNrb = "37105000991234560000000002";
        /// <summary>
        /// The Polish letters in the sample names are written in ISO-8859-2. The name assertions
        /// pass only if the readers given this encoding decode the same code page.
        /// </summary>
        static readonly Encoding Iso = Encoding.GetEncoding("ISO-8859-2");

        public ReadersTests()
        {
            // xUnit builds a new instance for every test, so this pins the Polish culture before
            // each one. Culture-dependent parsing and formatting then behave the same on any
            // machine.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
        }

        /// <summary>
        /// Writes the lines to a fresh temporary file, each followed by newLine including the last,
        /// and has the factory's reader parse it. Excerpt is read before the using block disposes
        /// the reader. The finally block deletes the file even when Initialize throws, so the
        /// Throws tests leave no file behind and still see the exception.
        /// </summary>
        static Excerpt Read(ReadersFactory.ReaderType type, Encoding encoding, string newLine, params string[] lines)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, string.Join(newLine, lines) + newLine, encoding);
            try
            {
                using (AbstractReader reader = ReadersFactory.GetReader(type))
                {
                    reader.Initialize(path);
                    return reader.Excerpt;
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Checks the seven fields that every format fills. Callers assert format-specific extras,
        /// such as reference numbers or second name and title lines, separately.
        /// </summary>
        static void AssertPosition(ExcerptPosition position, Types type, string account, decimal amount, DateTime recognition, DateTime debiting, string name, string title)
        {
            Assert.Equal(type, position.Type);
            Assert.Equal(account, position.AccountNumber);
            Assert.Equal(amount, position.Amount);
            Assert.Equal(recognition, position.DateOfRecognition);
            Assert.Equal(debiting, position.DateOfDebiting);
            Assert.Equal(name, position.ContributerName_1);
            Assert.Equal(title, position.Title_1);
        }

        /// <summary>
        /// Shared expected recognition and debiting dates for the entries written in most tests.
        /// </summary>
        static readonly DateTime May13 = new DateTime(2023, 5, 13);
        static readonly DateTime May14 = new DateTime(2023, 5, 14);

        [Fact]
        public void ING()
        {
            // Amounts without a decimal point are in hundredths: 250000 becomes 2500 and 7890
            // becomes 78.90, while 12.50 is kept as written. The last field becomes DateOfDebiting
            // when present and leaves it null when empty. The unparsable line goes to
            // LinesWithErrors without stopping the read, and the closing tag is not counted as an
            // error.
            var excerpt = Read(ReadersFactory.ReaderType.ING, Iso, "\r\n",
                "<SIMP2>" + Nrb + ",2023-05-15",
                Nrb + ",250000,C,PLN,2023-05-13,UZN,REF0001,,\"" + ContributerNrb + "\",\"Józef Ćwikła\",\"Gęsia 7\",\"\",\"\",\"Czynsz maj\",\"\",\"\",\"\",,,2023-05-12",
                Nrb + ",7890,C,PLN,2023-05-14,UZN,REF0002,,\"\",\"Anna Żak\",\"\",\"\",\"\",\"Zaliczka\",\"lokal 5\",\"\",\"\",,,",
                Nrb + ",12.50,C,PLN,2023-05-14,UZN,REF0003,,\"\",\"Anna Żak\",\"\",\"\",\"\",\"Odsetki\",\"\",\"\",\"\",,,",
                "zła linia",
                "</SIMP2>");

            // The header line carries the full 26-character account, yet only its first 24
            // characters are expected back.
            Assert.Equal(Nrb.Substring(0, 24), excerpt.Header.GeneralAccountNumber);
            Assert.Equal(new DateTime(2023, 5, 15), excerpt.Header.CreationDate);
            Assert.Equal(3, excerpt.Positions.Count);
            AssertPosition(excerpt.Positions[0], Types.Credit, Nrb, 2500m, May13, new DateTime(2023, 5, 12), "Józef Ćwikła", "Czynsz maj");
            Assert.Equal(ContributerNrb, excerpt.Positions[0].ContributerAccountNumber);
            Assert.Equal("REF0001", excerpt.Positions[0].ReferenceNumber);
            Assert.Equal(78.90m, excerpt.Positions[1].Amount);
            Assert.Equal(12.50m, excerpt.Positions[2].Amount);
            Assert.Null(excerpt.Positions[1].DateOfDebiting);
            Assert.Equal("lokal 5", excerpt.Positions[1].Title_2);
            Assert.Equal(new[] { "zła linia" }, excerpt.LinesWithErrors);
        }

        [Fact]
        public void NovumBankEnterprise()
        {
            // Same line layout as above, but with a different opening tag and no trailing debiting
            // field, so the debiting date is expected to equal the recognition date.
            var excerpt = Read(ReadersFactory.ReaderType.NovumBankEnterprise, Iso, "\r\n",
                "<SIMP>" + Nrb + ",2023-05-15",
                Nrb + ",250000,C,PLN,2023-05-13,UZN,REF0002,,\"\",\"Józef Ćwikła\",\"Gęsia 7\",\"\",\"\",\"Zaliczka\",\"\",\"\",\"\",",
                Nrb + ",7890,C,PLN,2023-05-14,UZN,REF0003,,\"" + ContributerNrb + "\",\"Anna Żak\",\"\",\"\",\"\",\"Czynsz\",\"\",\"\",\"\",",
                "zła linia",
                "</SIMP>");

            Assert.Equal(Nrb.Substring(0, 24), excerpt.Header.GeneralAccountNumber);
            Assert.Equal(new DateTime(2023, 5, 15), excerpt.Header.CreationDate);
            Assert.Equal(2, excerpt.Positions.Count);
            AssertPosition(excerpt.Positions[0], Types.Credit, Nrb, 2500m, May13, May13, "Józef Ćwikła", "Zaliczka");
            AssertPosition(excerpt.Positions[1], Types.Credit, Nrb, 78.90m, May14, May14, "Anna Żak", "Czynsz");
            Assert.Equal(ContributerNrb, excerpt.Positions[1].ContributerAccountNumber);
            Assert.Equal(new[] { "zła linia" }, excerpt.LinesWithErrors);
        }

        [Fact]
        public void NovumBankEnterprise_BadHeaderThrows()
        {
            // A first line that is not a valid header aborts the read. Assert.Throws matches the
            // exact type, so a derived exception type would fail this test.
            Assert.Throws<Exception>(() => Read(ReadersFactory.ReaderType.NovumBankEnterprise, Iso, "\r\n", "nagłówek", "</SIMP>"));
        }

        [Fact]
        public void RejonowyBankSpoldzielczyWBychawie()
        {
            // Each line ends with an extra field. The third entry has an empty recognition date,
            // yet it is still accepted with DateOfRecognition left null instead of being moved to
            // the error lines.
            var excerpt = Read(ReadersFactory.ReaderType.RejonowyBankSpoldzielczyWBychawie, Iso, "\r\n",
                "<SIMP>" + Nrb + ",2023-05-15",
                Nrb + ",250000,C,PLN,2023-05-13,UZN,REF0004,,\"" + ContributerNrb + "\",\"Józef Ćwikła\",\"\",\"\",\"\",\"Czynsz maj\",\"\",\"\",\"\",X",
                Nrb + ",7890,C,PLN,2023-05-14,UZN,REF0005,,\"\",\"Anna Żak\",\"\",\"\",\"\",\"Zaliczka\",\"\",\"\",\"\",X",
                Nrb + ",100,C,PLN,,UZN,REF0006,,\"\",\"Anna Żak\",\"\",\"\",\"\",\"Bez daty\",\"\",\"\",\"\",X",
                "zła linia",
                "</SIMP>");

            Assert.Equal(Nrb.Substring(0, 24), excerpt.Header.GeneralAccountNumber);
            Assert.Equal(new DateTime(2023, 5, 15), excerpt.Header.CreationDate);
            Assert.Equal(3, excerpt.Positions.Count);
            AssertPosition(excerpt.Positions[0], Types.Credit, Nrb, 2500m, May13, May13, "Józef Ćwikła", "Czynsz maj");
            Assert.Equal("REF0004", excerpt.Positions[0].ReferenceNumber);
            AssertPosition(excerpt.Positions[1], Types.Credit, Nrb, 78.90m, May14, May14, "Anna Żak", "Zaliczka");
            Assert.Null(excerpt.Positions[2].DateOfRecognition);
            Assert.Equal(new[] { "zła linia" }, excerpt.LinesWithErrors);
        }

        [Fact]
        public void PoznanskiBankSpoldzielczy()
        {
            // Pipe-separated entries with no header line. The header account and creation date are
            // expected to come from the first entry. The space-padded reference is expected
            // trimmed, and decimal amounts are kept as written.
            var excerpt = Read(ReadersFactory.ReaderType.PoznanskiBankSpoldzielczy, Iso, "\r\n",
                "2023-05-13|  1201|" + Nrb + "|2500.00|Józef Ćwikła|Czynsz maj|",
                "2023-05-14|  1202|" + Nrb + "|78.90|Anna Żak|Zaliczka|",
                "zła linia");

            Assert.Equal(Nrb, excerpt.Header.GeneralAccountNumber);
            Assert.Equal(May13, excerpt.Header.CreationDate);
            Assert.Equal(2, excerpt.Positions.Count);
            AssertPosition(excerpt.Positions[0], Types.Credit, Nrb, 2500m, May13, May13, "Józef Ćwikła", "Czynsz maj");
            Assert.Equal("1201", excerpt.Positions[0].ReferenceNumber);
            AssertPosition(excerpt.Positions[1], Types.Credit, Nrb, 78.90m, May14, May14, "Anna Żak", "Zaliczka");
            Assert.Equal(new[] { "zła linia" }, excerpt.LinesWithErrors);
        }

        /// <summary>
        /// Builds one comma-separated entry: type code, date, amount in hundredths, two bank number
        /// fields, then the quoted counterparty and own accounts. Next come the names joined by
        /// '|', a fixed quoted field, two more bank number fields and the titles joined by '|'. It
        /// ends with tail, which holds the fields that differ between readers.
        /// </summary>
        static string ElixirLine(string type, string date, string amount, string names, string titles, string tail)
        {
            return type + "," + date + "," + amount + ",10500099,10500099,\"" + ContributerNrb + "\",\"" + Nrb + "\",\"" + names + "\",\"|||\",10500099,10500099,\"" + titles + "\"," + tail;
        }

        /// <summary>
        /// The two reader types share one layout and differ only in how the last field closes,
        /// passed as end. The first entry carries a separate account in that field, which replaces
        /// the own account both in the header and in its position. The second entry leaves it empty
        /// and keeps the own account. Code 111 maps to Credit and 222 to Charge.
        /// </summary>
        [Theory]
        [InlineData(ReadersFactory.ReaderType.PKOBPElixir, "\",")]
        [InlineData(ReadersFactory.ReaderType.BankSpoldzielczyBaborow, "|||||\"")]
        public void PKOBPElixir_BankSpoldzielczyBaborow(ReadersFactory.ReaderType type, string end)
        {
            const string virtualNrb = "11105000991234560000000099";
            var excerpt = Read(type, Encoding.Default, "\r\n",
                ElixirLine("111", "20230513", "250000", "Józef Ćwikła|Gęsia 7||", "Czynsz maj|||", "\"\",\"0000000000001201\",\"\",\"" + virtualNrb + end),
                ElixirLine("222", "20230514", "7890", "Anna Żak|||", "Zwrot|||", "\"\",\"0000000000001202\",\"\",\"" + end),
                "zła linia");

            Assert.Equal(virtualNrb, excerpt.Header.GeneralAccountNumber);
            Assert.Equal(May13, excerpt.Header.CreationDate);
            Assert.Equal(2, excerpt.Positions.Count);
            AssertPosition(excerpt.Positions[0], Types.Credit, virtualNrb, 2500m, May13, May13, "Józef Ćwikła", "Czynsz maj");
            Assert.Equal("Gęsia 7", excerpt.Positions[0].ContributerName_2);
            Assert.Equal(ContributerNrb, excerpt.Positions[0].ContributerAccountNumber);
            Assert.Equal("0000000000001201", excerpt.Positions[0].ReferenceNumber);
            AssertPosition(excerpt.Positions[1], Types.Charge, Nrb, 78.90m, May14, May14, "Anna Żak", "Zwrot");
            Assert.Equal(new[] { "zła linia" }, excerpt.LinesWithErrors);
        }

        [Fact]
        public void PowislanskiBankSpoldzielczy()
        {
            // Here the tail ends with the own account and a date joined by '|'. Type codes 110 and
            // 210 are expected to map to Credit and Charge.
            var excerpt = Read(ReadersFactory.ReaderType.PowislanskiBankSpoldzielczy, Encoding.Default, "\r\n",
                ElixirLine("110", "20230513", "250000", "Józef Ćwikła|Gęsia 7||", "Czynsz maj|||", "\"\",\"\",\"1201\",\"" + Nrb + "|20230513\""),
                ElixirLine("210", "20230514", "7890", "Anna Żak|||", "Zwrot|||", "\"\",\"\",\"1202\",\"" + Nrb + "|20230514\""),
                "zła linia");

            Assert.Equal(Nrb, excerpt.Header.GeneralAccountNumber);
            Assert.Equal(May13, excerpt.Header.CreationDate);
            Assert.Equal(2, excerpt.Positions.Count);
            AssertPosition(excerpt.Positions[0], Types.Credit, Nrb, 2500m, May13, May13, "Józef Ćwikła", "Czynsz maj");
            Assert.Equal(ContributerNrb, excerpt.Positions[0].ContributerAccountNumber);
            AssertPosition(excerpt.Positions[1], Types.Charge, Nrb, 78.90m, May14, May14, "Anna Żak", "Zwrot");
            Assert.Equal(new[] { "zła linia" }, excerpt.LinesWithErrors);
        }

        [Fact]
        public void PowiatowyBankSpoldzielczyZlotoryja()
        {
            // This reader accepts only type 110 entries. The well-formed 210 line is expected to
            // be left out of the positions and counted as the single error line.
            var excerpt = Read(ReadersFactory.ReaderType.PowiatowyBankSpoldzielczyZlotoryja, Encoding.Default, "\r\n",
                ElixirLine("110", "20230513", "250000", "Józef Ćwikła|Gęsia 7||", "Czynsz maj|||", "\"\",\"\",\"1201\",\"" + Nrb + "|20230513\""),
                ElixirLine("110", "20230514", "7890", "Anna Żak|||", "Zwrot|||", "\"\",\"\",\"1202\",\"" + Nrb + "|20230514\""),
                ElixirLine("210", "20230514", "7890", "Anna Żak|||", "Zwrot|||", "\"\",\"\",\"1202\",\"" + Nrb + "|20230514\""));

            Assert.Equal(Nrb, excerpt.Header.GeneralAccountNumber);
            Assert.Equal(May13, excerpt.Header.CreationDate);
            Assert.Equal(2, excerpt.Positions.Count);
            AssertPosition(excerpt.Positions[0], Types.Credit, Nrb, 2500m, May13, May13, "Józef Ćwikła", "Czynsz maj");
            AssertPosition(excerpt.Positions[1], Types.Credit, Nrb, 78.90m, May14, May14, "Anna Żak", "Zwrot");
            Assert.Single(excerpt.LinesWithErrors);
        }

        [Fact]
        public void BankSpoldzielczyWidawa()
        {
            // Names and titles have fewer '|' segments than in the other tests. The second segment
            // of each is still expected in ContributerName_2 and Title_2.
            var excerpt = Read(ReadersFactory.ReaderType.BankSpoldzielczyWidawa, Encoding.Default, "\r\n",
                ElixirLine("110", "20230513", "250000", "Józef Ćwikła|Gęsia 7", "Czynsz maj", "\"\",\"\",\"1201\",\"" + Nrb + "|20230513\""),
                ElixirLine("210", "20230514", "7890", "Anna Żak", "Zwrot|lokal 5", "\"\",\"\",\"1202\",\"" + Nrb + "|20230514\""),
                "zła linia");

            Assert.Equal(Nrb, excerpt.Header.GeneralAccountNumber);
            Assert.Equal(May13, excerpt.Header.CreationDate);
            Assert.Equal(2, excerpt.Positions.Count);
            AssertPosition(excerpt.Positions[0], Types.Credit, Nrb, 2500m, May13, May13, "Józef Ćwikła", "Czynsz maj");
            Assert.Equal("Gęsia 7", excerpt.Positions[0].ContributerName_2);
            Assert.Equal(ContributerNrb, excerpt.Positions[0].ContributerAccountNumber);
            AssertPosition(excerpt.Positions[1], Types.Charge, Nrb, 78.90m, May14, May14, "Anna Żak", "Zwrot");
            Assert.Equal("lokal 5", excerpt.Positions[1].Title_2);
            Assert.Equal(new[] { "zła linia" }, excerpt.LinesWithErrors);
        }

        [Fact]
        public void BankBGZElixir()
        {
            // The tail carries no account, so the own account from the quoted field is used. The
            // final 999 line is expected to be accepted without an error entry, while the plain
            // text line still counts as one.
            var excerpt = Read(ReadersFactory.ReaderType.BankBGZElixir, Encoding.Default, "\r\n",
                ElixirLine("110", "20230513", "250000", "Józef Ćwikła|Gęsia 7", "Czynsz maj", "\"\",\"\",\"x\",\"y\",\"\",\"\""),
                ElixirLine("110", "20230514", "7890", "Anna Żak", "Zwrot|lokal 5", "\"\",\"\",\"x\",\"y\",\"\",\"\""),
                "zła linia",
                "999");

            Assert.Equal(Nrb, excerpt.Header.GeneralAccountNumber);
            Assert.Equal(May13, excerpt.Header.CreationDate);
            Assert.Equal(2, excerpt.Positions.Count);
            AssertPosition(excerpt.Positions[0], Types.Credit, Nrb, 2500m, May13, May13, "Józef Ćwikła", "Czynsz maj");
            AssertPosition(excerpt.Positions[1], Types.Credit, Nrb, 78.90m, May14, May14, "Anna Żak", "Zwrot");
            Assert.Equal("lokal 5", excerpt.Positions[1].Title_2);
            Assert.Equal(new[] { "zła linia" }, excerpt.LinesWithErrors);
        }

        [Fact]
        public void BankBZWBK()
        {
            // ASCII input, so the names are written without Polish letters. A K line opens the
            // file and an S line closes it, and entries use day-month-year dates and decimal
            // amounts. The header account is expected from the entries' own account, not from the
            // K line, and the creation date from the first entry.
            var excerpt = Read(ReadersFactory.ReaderType.BankBZWBK, Encoding.ASCII, "\r\n",
                "K|1090101400000712|1|2578.90|2",
                "1201|13052023|2500.00|Jozef Cwikla|" + ContributerNrb + "|" + Nrb + "|Czynsz maj",
                "1202|14052023|78.90|Anna Zak|" + ContributerNrb + "|" + Nrb + "|Zaliczka",
                "zla linia",
                "S|257890");

            Assert.Equal(Nrb, excerpt.Header.GeneralAccountNumber);
            Assert.Equal(May13, excerpt.Header.CreationDate);
            Assert.Equal(2, excerpt.Positions.Count);
            AssertPosition(excerpt.Positions[0], Types.Credit, Nrb, 2500m, May13, May13, "Jozef Cwikla", "Czynsz maj");
            Assert.Equal("1201", excerpt.Positions[0].ReferenceNumber);
            AssertPosition(excerpt.Positions[1], Types.Credit, Nrb, 78.90m, May14, May14, "Anna Zak", "Zaliczka");
            Assert.Equal(new[] { "zla linia" }, excerpt.LinesWithErrors);
            // Without the opening K line the reader throws instead of returning the entries it
            // could parse.
            Assert.Throws<Exception>(() => Read(ReadersFactory.ReaderType.BankBZWBK, Encoding.ASCII, "\r\n",
                "1201|13052023|2500.00|Jozef Cwikla|" + ContributerNrb + "|" + Nrb + "|Czynsz maj", "S|250000"));
        }

        /// <summary>
        /// Builds one complete tagged block per entry, repeating the statement tags each time. :25:
        /// has a country prefix that the reader is expected to drop, and :13: is a
        /// year-month-day-hour-minute stamp. :61: holds the date field, a C or D mark and a
        /// comma-decimal amount. The lines starting with '&lt;' carry the title, name, counterparty
        /// account and reference under numeric subfield codes.
        /// </summary>
        static string[] Mt942Entry(string date, string type, string amount, string title, string name, string account)
        {
            return new[]
            {
                ":20:STARTDISP",
                ":25:PL" + Nrb,
                ":13:2305151030",
                ":61:" + date + type + amount,
                ":86:020",
                "<101201",
                "<20" + title,
                "<27" + name,
                "<61" + account,
                "<63REF1201"
            };
        }

        /// <summary>
        /// Flattens the per-entry arrays into one line list for the params argument of Read.
        /// </summary>
        static string[] Join(params string[][] parts)
        {
            var all = new System.Collections.Generic.List<string>();
            foreach (var part in parts)
                all.AddRange(part);
            return all.ToArray();
        }

        /// <summary>
        /// One reader type in this data is marked obsolete. Warning 618 is suppressed around just
        /// that row, so the type stays covered without a build warning.
        /// </summary>
        [Theory]
        [InlineData(ReadersFactory.ReaderType.AssecoMT942_MT942Multicash)]
#pragma warning disable 618
        [InlineData(ReadersFactory.ReaderType.BankSpoldzielczyKrotoszyn)]
#pragma warning restore 618
        [InlineData(ReadersFactory.ReaderType.BankSpoldzielczyKoronowo)]
        public void Mt942(ReadersFactory.ReaderType type)
        {
            // Lines end in \n only. In the :61: date field, the first six digits give the
            // recognition date and the next four give the debiting month and day. So the first
            // entry is debited a day before it is recognized, and the second on the same day. The
            // position account comes from the <61 line, not from :25:, and D maps to Charge.
            var excerpt = Read(type, Encoding.Default, "\n", Join(
                Mt942Entry("2305130512", "C", "2500,00", "Czynsz maj", "Józef Ćwikła", ContributerNrb),
                Mt942Entry("2305140514", "D", "78,90", "Zwrot", "Anna Żak", ContributerNrb)));

            Assert.Equal(Nrb, excerpt.Header.GeneralAccountNumber);
            // The creation time keeps the hours and minutes from the :13: stamp.
            Assert.Equal(new DateTime(2023, 5, 15, 10, 30, 0), excerpt.Header.CreationDate);
            Assert.Equal(2, excerpt.Positions.Count);
            AssertPosition(excerpt.Positions[0], Types.Credit, ContributerNrb, 2500m, May13, new DateTime(2023, 5, 12), "Józef Ćwikła", "Czynsz maj");
            AssertPosition(excerpt.Positions[1], Types.Charge, ContributerNrb, 78.90m, May14, May14, "Anna Żak", "Zwrot");
        }

        [Fact]
        public void AssecoMT942_NoEntryThrows()
        {
            // Input with no entry block at all is rejected with an exception instead of giving an
            // empty excerpt.
            Assert.Throws<Exception>(() => Read(ReadersFactory.ReaderType.AssecoMT942_MT942Multicash, Encoding.Default, "\n", "coś innego"));
        }

        [Fact]
        public void AssecoMT940()
        {
            // The statement has a header block, then :20: with the statement date before the
            // slash, :25: with the account, and pairs of :61: and :86:. A line after :61: is
            // expected as the title, and a line after :86: is appended to the name with no
            // separator. The second entry has neither, so its title stays null. The -} line closes
            // the statement.
            var excerpt = Read(ReadersFactory.ReaderType.AssecoMT940, Encoding.Default, "\r\n",
                "{1:F01BANKPLPWAXXX0000000000}{2:O9401030230515BANKPLPWAXXXN}{4:",
                ":20:230515/" + Nrb,
                ":25:" + Nrb,
                ":61:230513C2500,00FMSCNONREF          //0001",
                "Czynsz maj",
                ":86:Józef Ćwikła",
                "Gęsia 7",
                ":61:230514D78,90FMSCNONREF          //0002",
                ":86:Anna Żak",
                "-}");

            Assert.Equal(Nrb, excerpt.Header.GeneralAccountNumber);
            Assert.Equal(new DateTime(2023, 5, 15), excerpt.Header.CreationDate);
            Assert.Equal(2, excerpt.Positions.Count);
            AssertPosition(excerpt.Positions[0], Types.Credit, Nrb, 2500m, May13, May13, "Józef ĆwikłaGęsia 7", "Czynsz maj");
            AssertPosition(excerpt.Positions[1], Types.Charge, Nrb, 78.90m, May14, May14, "Anna Żak", null);
        }

        [Fact]
        public void AssecoMT940_NoStatementThrows()
        {
            // Text with no statement header at all is rejected.
            Assert.Throws<Exception>(() => Read(ReadersFactory.ReaderType.AssecoMT940, Encoding.Default, "\r\n", "coś innego"));
            // a statement cut off before its footer is rejected at once
            var read = System.Threading.Tasks.Task.Run(() => Assert.Throws<Exception>(() => Read(ReadersFactory.ReaderType.AssecoMT940, Encoding.Default, "\r\n",
                "{1:F01BANKPLPWAXXX0000000000}{2:O9401030230515BANKPLPWAXXXN}{4:",
                ":20:230515/" + Nrb,
                ":25:" + Nrb,
                ":61:230513C2500,00FMSCNONREF          //0001",
                ":86:Józef Ćwikła",
                ":61:230514D78,90FMSCNONREF          //0002",
                ":86:Anna Żak")));
            // Wait returns false if the read has not finished within 20 seconds. A reader that
            // keeps waiting for the missing footer therefore fails the test instead of hanging the
            // run. A failure of the inner Assert.Throws surfaces through Wait as an exception.
            Assert.True(read.Wait(TimeSpan.FromSeconds(20)));
        }

        [Fact]
        public void Koronowo_GenerateIBAN_PassesIBANCheck()
        {
            // The grouping spaces are dropped and the two computed check digits are put in front,
            // which gives the same 26 digits as ContributerNrb. Adding the country code back must
            // then pass the generic IBAN check.
            string iban = BankSpoldzielczyKoronowo.GenerateIBAN("PL", "1050 0099 1234 5600 0000 0002");

            Assert.Equal(ContributerNrb, iban);
            Assert.True(IdValidator.IsIBAN("PL" + iban));
            // An input too short to be an account number is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => BankSpoldzielczyKoronowo.GenerateIBAN("PL", "12345"));
        }
    }
}
