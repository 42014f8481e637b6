/*
 * Covers the library's small helpers, one test class per helper. These include validators for
 * Polish identifiers and IBAN, PESEL date and sex extraction, and day-off and working-day
 * counting. Also tested are cash breakdown, hashing, string, HTML and URL helpers, MIME lookup,
 * reflection calls and the assembly attribute that states a required database version. The
 * assembly-level RequiredDatabaseVersion(42) is applied to this test assembly so the last test can
 * read it back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Velletec.Library.Utils2;
using Velletec.Library.Utils2.Tests;
using Xunit;

[assembly: RequiredDatabaseVersion(42)]

namespace Velletec.Library.Utils2.Tests
{
    public class IdValidatorTests
    {
        /// <summary>
        /// One input per status: a letter, a leading sign, 24 and 10 digits, a wrong last digit,
        /// month 13, and zeros in the serial part. The sign case shows that characters are checked
        /// before the checksum.
        /// </summary>
        [Theory]
        [InlineData("05231401231", PeselStatuses.Valid)]
        [InlineData("0523140123X", PeselStatuses.InvalidChars)]
        [InlineData("+5231401231", PeselStatuses.InvalidChars)]
        [InlineData("052314012310523140123105", PeselStatuses.InvalidLength)]
        [InlineData("0523140123", PeselStatuses.InvalidLength)]
        [InlineData("05231401232", PeselStatuses.InvalidCheckSum)]
        [InlineData("05131401238", PeselStatuses.InvalidDate)]
        [InlineData("05231400001", PeselStatuses.InvalidSeries)]
        public void IsPESELDetailed(string pesel, PeselStatuses status)
        {
            Assert.Equal(status, IdValidator.IsPESELDetailed(pesel));
            // The plain check must agree with the detailed one: true only for Valid.
            Assert.Equal(status == PeselStatuses.Valid, IdValidator.IsPESEL(pesel));
        }

        [Fact]
        public void IsNIP()
        {
            // Dashes between the digit groups are accepted. A changed last digit breaks the
            // checksum, and too few digits are rejected.
            Assert.True(IdValidator.IsNIP("123-456-32-18"));
            Assert.False(IdValidator.IsNIP("123-456-32-19"));
            Assert.False(IdValidator.IsNIP("123-456-32"));
        }

        [Fact]
        public void IsREGON()
        {
            // Both the nine-digit and the fourteen-digit forms are accepted, each with its own
            // final check digit.
            Assert.True(IdValidator.IsREGON("123456785"));
            Assert.True(IdValidator.IsREGON("12345678500010"));
            Assert.False(IdValidator.IsREGON("123456786"));
            Assert.False(IdValidator.IsREGON("12345678500011"));
        }

        [Fact]
        public void IsDowod()
        {
            // Three letters followed by digits. A changed digit fails the check, and a digit among
            // the letters is rejected.
            Assert.True(IdValidator.IsDowod("ABA300000"));
            Assert.False(IdValidator.IsDowod("ABA300001"));
            Assert.False(IdValidator.IsDowod("AB1300000"));
        }

        [Fact]
        public void IsIBAN()
        {
            // Spaces and the country prefix are optional. A changed last digit fails the checksum,
            // and null returns false instead of throwing.
            Assert.True(IdValidator.IsIBAN("PL61109010140000071219812874"));
            Assert.True(IdValidator.IsIBAN("PL61 1090 1014 0000 0712 1981 2874"));
            Assert.True(IdValidator.IsIBAN("61109010140000071219812874"));
            Assert.False(IdValidator.IsIBAN("PL61109010140000071219812875"));
            Assert.False(IdValidator.IsIBAN(null));
        }
    }

    public class PESELToolTests
    {
        [Fact]
        public void BirthDateAndSex()
        {
            // Month 23 encodes a birth in the 2000s and month 12 one in the 1900s. The tenth digit
            // being odd or even gives sex code 1 or 2.
            var tool = new PESELTool("05231401231");

            Assert.Equal(new DateTime(2005, 3, 14), tool.GetBirthDate());
            Assert.Equal("1", tool.GetSex());
            Assert.Equal("2", new PESELTool("85123104567").GetSex());
        }

        [Fact]
        public void InvalidPeselThrows()
        {
            // The constructor accepts a bad checksum. The error surfaces only when a value is
            // requested, as InvalidPesel.
            var tool = new PESELTool("05231401232");

            Assert.Equal("Nieprawidłowy PESEL", Assert.Throws<InvalidPesel>(() => tool.GetBirthDate()).Message);
            Assert.Throws<InvalidPesel>(() => tool.GetSex());
        }
    }

    public class PolishDaysOffTests
    {
        [Fact]
        public void MovableHolidaysOf2024()
        {
            // Single-day ranges check that the movable holidays, Easter Monday and Corpus Christi,
            // are computed for that year.
            Assert.Equal(new[] { new DateTime(2024, 4, 1) }, new PolishDaysOff(new DateTime(2024, 4, 1), new DateTime(2024, 4, 1)).Items);
            Assert.Equal(new[] { new DateTime(2024, 5, 30) }, new PolishDaysOff(new DateTime(2024, 5, 30), new DateTime(2024, 5, 30)).Items);
        }

        [Fact]
        public void CountsWithAndWithoutSaturdays()
        {
            // May 2024: four Sundays, four Saturdays, 1 and 3 May, Corpus Christi on 30 May
            var withSaturdays = new PolishDaysOff(new DateTime(2024, 5, 1), new DateTime(2024, 5, 31));
            var withoutSaturdays = new PolishDaysOff(new DateTime(2024, 5, 1), new DateTime(2024, 5, 31), false);

            // 31 days minus 11 days off leaves 20 regular days. Without Saturdays, 7 days off
            // leave 24.
            Assert.Equal(11, withSaturdays.CountDaysOff);
            Assert.Equal(20, withSaturdays.CountRegularDays);
            Assert.Equal(7, withoutSaturdays.CountDaysOff);
            Assert.Equal(24, withoutSaturdays.CountRegularDays);
            // Monday afternoon to Tuesday morning: two whole working days
            Assert.Equal(2, new PolishDaysOff(new DateTime(2024, 3, 4, 15, 0, 0), new DateTime(2024, 3, 5, 9, 0, 0)).CountRegularDays);
        }
    }

    public class CurrencySpecyfierTests
    {
        [Fact]
        public void SplitsIntoNotesAndCoinsUntilClear()
        {
            // AddValue accumulates, and Value breaks the running total greedily into the largest
            // notes and coins, skipping denominations with a zero count. 387.45 uses one of each
            // down to 2 zł, then two 20 gr and one 5 gr.
            var specyfier = new CurrencySpecyfier();

            specyfier.AddValue(387.45m);
            Assert.Equal("1x200 zł, 1x100 zł, 1x50 zł, 1x20 zł, 1x10 zł, 1x5 zł, 1x2 zł, 2x20 gr, 1x5 gr", specyfier.Value);

            // Adding 200.01 makes 587.46, so the 200 zł count rises to two and the 0.46 ends with
            // 5 gr and 1 gr.
            specyfier.AddValue(200.01m);
            Assert.StartsWith("2x200 zł, 1x100 zł", specyfier.Value);
            Assert.EndsWith("1x5 gr, 1x1 gr", specyfier.Value);

            specyfier.Clear();
            // Clear empties the total, and an empty total shows as an empty string.
            Assert.Equal("", specyfier.Value);
        }
    }

    public class HashTests
    {
        [Fact]
        public void Sha1AndMd5()
        {
            // Lowercase hex of the standard SHA-1 test vector for abc.
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", HashUtils.SHA1("abc"));
            // salt "sol12345", password as UTF-16LE, SHA-1, Base64
            Assert.Equal("s2SsxmnoxDI91ccOmjQ5SGaeENH=", HashUtils.HashPasswordSHA1("c29sMTIzNDU=", "Hasło1"));
            // MD5 bytes of "abc" written as decimal numbers one after another
            Assert.Equal("14418015260210791762141506312540225127114", StringUtils.MD5("abc"));
        }
    }

    public class StringUtilsTests
    {
        [Fact]
        public void IsGuid()
        {
            // Only a full GUID string passes, and null returns false instead of throwing.
            Assert.True(StringUtils.IsGuid("0f8fad5b-d9cb-469f-a165-70867728950e"));
            Assert.False(StringUtils.IsGuid("0f8fad5b"));
            Assert.False(StringUtils.IsGuid(null));
        }

        [Fact]
        public void StripNewLines()
        {
            // Each \r and \n is replaced on its own, so a CRLF pair gives two spaces, or two
            // copies of the given replacement.
            Assert.Equal("a  b c", StringUtils.StripNewLines("a\r\nb\nc"));
            Assert.Equal("a||b", StringUtils.StripNewLines("a\r\nb", "|"));
        }

        [Fact]
        public void GetShortName()
        {
            // The result, including the two dots, stays within the limit. Text is cut back to the
            // last space when there is one, otherwise mid-word. A string within the default limit
            // is returned unchanged.
            Assert.Equal("Ala ma..", StringUtils.GetShortName("Ala ma kota i psa", 10));
            Assert.Equal("Abc..", StringUtils.GetShortName("Abcdefghijkl", 5));
            Assert.Equal("Krótka", StringUtils.GetShortName("Krótka"));
        }

        [Fact]
        public void GenerateSafeCode_HasNoIOrO()
        {
            // A long code makes it very likely that an I, an O, a 0 or a 1 would show up if
            // generation allowed them.
            string code = StringUtils.GenerateSafeCode(5000);

            Assert.Equal(5000, code.Length);
            Assert.All(code, c => Assert.True((c >= 'A' && c <= 'Z' && c != 'I' && c != 'O') || (c >= '2' && c <= '9'), c.ToString()));
        }
    }

    public class WebUtilityTests
    {
        [Fact]
        public void SpecialCharactersAndBack()
        {
            string text = "<a href='x'>Tom & \"Jerry\"</a>";

            string escaped = WebUtility.ReplaceSpecialCharacters(text);

            // The apostrophe becomes &apos; and the reverse call restores the original text. A
            // null object gives an empty string.
            Assert.Equal("&lt;a href=&apos;x&apos;&gt;Tom &amp; &quot;Jerry&quot;&lt;/a&gt;", escaped);
            Assert.Equal(text, WebUtility.UnReplaceSpecialCharacters(escaped));
            Assert.Equal("", WebUtility.ReplaceSpecialCharacters((object)null));
        }

        [Fact]
        public void PolishLettersAndNonAlphanumerics()
        {
            // Polish letters map to their base Latin letters in both cases. The second call keeps
            // letters, digits, spaces and . - + but drops the commas, # and !.
            Assert.Equal("Zazolc gesla jazn ZOLW", WebUtility.ReplacePolishCharacters("Zażółć gęślą jaźń ŻÓŁW"));
            Assert.Equal("Ala ma kota 1.5-2+", WebUtility.RemoveNonAlphanumericCharacters("Ala, ma #kota! 1.5-2+"));
        }

        [Fact]
        public void GetBirthDateFromPESEL()
        {
            // Returned as a year-month-day string, with the 2000s offset removed from the month.
            Assert.Equal("2005-03-14", WebUtility.GetBirthDateFromPESEL("05231401231"));
            Assert.Equal("1985-12-31", WebUtility.GetBirthDateFromPESEL("85123104567"));
        }
    }

    public class WebDataViewHelperTests
    {
        [Fact]
        public void ToList()
        {
            // A single value is wrapped in a list. Null, or an object of another type, gives an
            // empty list instead of an error.
            Assert.Equal(new[] { "x" }, WebDataViewHelper.ToList("x"));
            Assert.Empty(WebDataViewHelper.ToList<string>((string)null));
            Assert.Equal(new[] { "x" }, WebDataViewHelper.ToList<string>((object)"x"));
            Assert.Empty(WebDataViewHelper.ToList<string>((object)5));
        }

        [Fact]
        public void FileSize_KeepsOneDigitAfterTheComma()
        {
            // Sizes are divided by 1024 and truncated to one decimal, not rounded. So 2047 bytes
            // (1.999 KB) show as 1,9 KB, and 2097151 bytes as 1,9 MB.
            Assert.Equal("500 B", WebDataViewHelper.FileSize(500));
            Assert.Equal("1,5 KB", WebDataViewHelper.FileSize(1536));
            Assert.Equal("1,9 KB", WebDataViewHelper.FileSize(2047));
            Assert.Equal("1,9 MB", WebDataViewHelper.FileSize(2097151));
        }

        [Fact]
        public void AddParamToUrl()
        {
            // The first parameter is joined with ? and later ones with &.
            Assert.Equal("a.aspx?id=1", WebDataViewHelper.AddParamToUrl("a.aspx", "id", "1"));
            Assert.Equal("a.aspx?id=1&s=2", WebDataViewHelper.AddParamToUrl("a.aspx?id=1", "s", "2"));
        }
    }

    public class SmallHelpersTests
    {
        [Fact]
        public void MimeFilesExtensions_ByExtension()
        {
            // Only the last extension counts and matching ignores case. No extension gives the
            // generic binary type, and null gives null.
            Assert.Equal("image/jpeg", MimeFilesExtensions.GetMIMEExtensionFromFileName("zdjecie.v1.jpg"));
            Assert.Equal("application/pdf", MimeFilesExtensions.GetMIMEExtensionFromFileName("faktura.pdf"));
            Assert.Equal("application/pdf", MimeFilesExtensions.GetMIMEExtensionFromFileName("FAKTURA.PDF"));
            Assert.Equal("application/octet-stream", MimeFilesExtensions.GetMIMEExtensionFromFileName("plik"));
            Assert.Null(MimeFilesExtensions.GetMIMEExtensionFromFileName(null));
        }

        [Fact]
        public void Date_GetPolishMonthShort()
        {
            // Three-letter Polish month abbreviations.
            Assert.Equal("paź", Date.GetPolishMonthShort(new DateTime(2024, 10, 5)));
            Assert.Equal("sty", Date.GetPolishMonthShort(new DateTime(2024, 1, 31)));
        }

        [Fact]
        public void IdConverter_IntToGuid()
        {
            // The integer fills the first group of the GUID, and a negative value gives
            // Guid.Empty.
            Assert.Equal(new Guid("00000005-0000-0000-0000-000000000000"), IdConverter.IntToGuid(5));
            Assert.Equal(Guid.Empty, IdConverter.IntToGuid(-1));
        }

        [Fact]
        public void ListDifference_SplitsTwoLists()
        {
            // Items only in the first list, only in the second, and in both, each in list order.
            var difference = ListDifference<int>.Get(new List<int> { 1, 2, 3 }, new List<int> { 2, 3, 4 });

            Assert.Equal(new[] { 1 }, difference.AwithoutB);
            Assert.Equal(new[] { 4 }, difference.BwithoutA);
            Assert.Equal(new[] { 2, 3 }, difference.AandB);
        }

        [Fact]
        public void ReflectionHelper_CreatesCallsAndSets()
        {
            // GetObjectInstance passes the extra argument to a matching constructor, and
            // ExecuteMethod calls a method by name with the given arguments. The property helpers
            // set and read values by name.
            var builder = (StringBuilder)ReflectionHelper.GetObjectInstance(typeof(StringBuilder), "Ala");
            ReflectionHelper.ExecuteMethod(builder, "Append", " ma kota");
            var invoice = new Invoice();
            ReflectionHelper.SetPropertyValue(invoice, "Number", "FV/1");

            Assert.Equal("Ala ma kota", builder.ToString());
            Assert.Equal("FV/1", ReflectionHelper.GetPropertyValue(invoice, "Number"));
        }

        [Fact]
        public void RequiredDatabaseVersion_ReadsTheAssemblyAttribute()
        {
            var assembly = typeof(SmallHelpersTests).Assembly;

            // The version is read once from the loaded assembly and once from its file path. The
            // library's own assembly has no such attribute, so asking it throws.
            Assert.Equal(42, RequiredDatabaseVersion.GetRequiredDatabaseVersionFromAssembly(assembly));
            Assert.Equal(42, RequiredDatabaseVersion.GetRequiredDatabaseVersionFromExeFile(assembly.Location));
            Assert.Throws<Exception>(() => RequiredDatabaseVersion.GetRequiredDatabaseVersionFromAssembly(typeof(IdValidator).Assembly));
        }
    }
}
