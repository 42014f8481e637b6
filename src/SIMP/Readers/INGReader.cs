/*
 * Reads a comma-separated credit excerpt into a new Excerpt. The first line is a header holding a
 * 26-digit account number and a date. Each later line, up to a closing tag, becomes one credit
 * ExcerptPosition. Lines that fail the pattern are kept word for word in LinesWithErrors and do
 * not stop reading. Each call to Initialize replaces the previous Excerpt, so every call starts
 * from an empty result.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Velletec.Library.Utils2.SIMP.Readers
{
	/// <summary>
	/// Reader for ING file format.
	/// </summary>
	public class INGReader : AbstractReader
	{
		#region AbstractReader implementation

		public override void Initialize(string excerptFilePath)
		{
			// An empty path is rejected here as well as a null one.
			if (String.IsNullOrEmpty(excerptFilePath))
			{
				throw new ArgumentNullException("excerptFilePath");
			}

			this.Excerpt = new Excerpt();
			
			using (FileStream fileStream = new FileStream(excerptFilePath, FileMode.Open, FileAccess.Read))
			{
				// The file is decoded with code page 28592, not the platform default.
				using (StreamReader reader = new StreamReader(fileStream, Encoding.GetEncoding(28592)))
				{
					Match m = null;
					String line = reader.ReadLine();

					// If the header does not match, the header fields keep their defaults and the
					// line is silently consumed: it is neither parsed as a position nor recorded
					// as an error. The ?? guards an empty file, where ReadLine returns null.
					m = Regex.Match(line ?? "", @"^<SIMP2>(?<OgolneNRB>\d{26}),(?<DataWyciagu>\d{2,4}-\d{2}-\d{2})$");
					if (m.Success)
					{
						// Only the first 24 of the 26 captured digits are stored, so the last two
						// are dropped.
						this.Excerpt.Header.GeneralAccountNumber = m.Groups["OgolneNRB"].Success ? m.Groups["OgolneNRB"].Value.Substring(0, 24) : null;
						// Convert.ToDateTime parses the date using the current culture.
						this.Excerpt.Header.CreationDate = m.Groups["DataWyciagu"].Success ? Convert.ToDateTime(m.Groups["DataWyciagu"].Value) : (DateTime?)null;
					}

					String positionLine = null;
					while ((positionLine = reader.ReadLine()) != null)
					{
						// Reading stops at the closing tag, and anything after it is never read.
						if (positionLine.StartsWith("</SIMP2>"))
							break;

						// In this pattern the unescaped dot in the amount and the unnamed (.*)
						// fields match any character. The contributor account inside the quotes is
						// optional, and the debit date may be empty.
						m = Regex.Match(positionLine, @"^(?<AccountNumber>\d{26}),(?<Amount>\d+(.\d{2})?),(.*),(.*),(?<DateOfRecognition>\d{2,4}-\d{2}-\d{2}),(.*),(?<ReferenceNumber>.*),(.*),""(?<ContributerAccountNumber>\d{26})?"",""(?<ContributerName_1>.*)"",""(?<ContributerName_2>.*)"",""(?<ContributerName_3>.*)"",""(?<ContributerName_4>.*)"",""(?<Title_1>.*)"",""(?<Title_2>.*)"",""(?<Title_3>.*)"",""(?<Title_4>.*)"",(.*),(.*),(?<DateOfDebiting>(\d{2,4}-\d{2}-\d{2})?)$");
						if (m.Success)
						{
							// .NET numbers unnamed groups before named ones, so group 1 is the
							// optional fraction after the amount. For example, "1234" gives
							// 1234/100 = 12.34, while "12.34" gives 12.34/1. The dot becomes a
							// comma because Convert.ToDecimal uses the current culture, so this is
							// read as a decimal separator only under a comma culture.
							ExcerptPosition excerptPosition = new ExcerptPosition(Types.Credit) {
							AccountNumber = m.Groups["AccountNumber"].Success ? m.Groups["AccountNumber"].Value : null,
							// kwota z częścią dziesiętną (grupa 1) jest w złotych, bez niej w groszach
							Amount = m.Groups["Amount"].Success ? (Convert.ToDecimal(m.Groups["Amount"].Value.Replace('.', ',')) / (m.Groups[1].Success ? 1 : 100)) : (Decimal?)null,
							DateOfRecognition = m.Groups["DateOfRecognition"].Success ? Convert.ToDateTime(m.Groups["DateOfRecognition"].Value) : (DateTime?)null,
							ReferenceNumber = m.Groups["ReferenceNumber"].Success ? m.Groups["ReferenceNumber"].Value : null,
							ContributerAccountNumber = m.Groups["ContributerAccountNumber"].Success ? m.Groups["ContributerAccountNumber"].Value : null,
							ContributerName_1 = m.Groups["ContributerName_1"].Success ? m.Groups["ContributerName_1"].Value : null,
							ContributerName_2 = m.Groups["ContributerName_2"].Success ? m.Groups["ContributerName_2"].Value : null,
							ContributerName_3 = m.Groups["ContributerName_3"].Success ? m.Groups["ContributerName_3"].Value : null,
							ContributerName_4 = m.Groups["ContributerName_4"].Success ? m.Groups["ContributerName_4"].Value : null,
							Title_1 = m.Groups["Title_1"].Success ? m.Groups["Title_1"].Value : null,
							Title_2 = m.Groups["Title_2"].Success ? m.Groups["Title_2"].Value : null,
							Title_3 = m.Groups["Title_3"].Success ? m.Groups["Title_3"].Value : null,
							Title_4 = m.Groups["Title_4"].Success ? m.Groups["Title_4"].Value : null,
							DateOfDebiting =  m.Groups["DateOfDebiting"].Success ? (string.IsNullOrEmpty(m.Groups["DateOfDebiting"].Value) ? (DateTime?)null : Convert.ToDateTime(m.Groups["DateOfDebiting"].Value)) : (DateTime?)null
						};
							this.Excerpt.Positions.Add(excerptPosition);
						}
						else
						{
							this.Excerpt.LinesWithErrors.Add(positionLine);
						}
					}
				}
			}
		}

		#endregion
	}
}
