/*
 * Reads a credit excerpt into a new Excerpt. The header line is mandatory and is opened by either
 * a SIMP or a SIMP2 tag. Every later line, up to either closing tag, is matched against a strict
 * fixed-field pattern. A matching line becomes a credit ExcerptPosition, and any other line goes
 * to LinesWithErrors. A bad header aborts the whole read with an exception.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Velletec.Library.Utils2.SIMP.Readers
{
    /// <summary>
    /// Reader for Novum Bank Enterprise file format.
    /// </summary>
    public class NovumBankEnterpriseReader : AbstractReader
    {
        #region AbstractReader implementation

        public override void Initialize(string excerptFilePath)
        {
            if (String.IsNullOrEmpty(excerptFilePath))
            {
                throw new ArgumentNullException("excerptFilePath");
            }

            this.Excerpt = new Excerpt();

			using (System.IO.FileStream fileStream = new System.IO.FileStream(excerptFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			{
				// The file is decoded with code page 28592.
				using (System.IO.StreamReader reader = new System.IO.StreamReader(fileStream, Encoding.GetEncoding(28592)))
				{
					Match m = null;
					String line = reader.ReadLine();

					// The optional 2 lets a single pattern accept both the plain and the numbered
					// header tag.
					m = Regex.Match(line ?? "", @"^<SIMP[2]?>(?<OgolneNRB>\d{26}),(?<DataWyciagu>\d{2,4}-\d{2}-\d{2})$");
					if (m.Success)
					{
						// Only the first 24 of the 26 digits are kept.
						this.Excerpt.Header.GeneralAccountNumber = m.Groups["OgolneNRB"].Success ? m.Groups["OgolneNRB"].Value.Substring(0, 24) : null;
						this.Excerpt.Header.CreationDate = m.Groups["DataWyciagu"].Success ? Convert.ToDateTime(m.Groups["DataWyciagu"].Value) : (DateTime?)null;
					}
					else
					{
						// The offending line is stored before the exception is thrown, so
						// this.Excerpt keeps it for a caller that catches the exception. For an
						// empty file, the stored line is null.
						this.Excerpt.LinesWithErrors.Add(line);
						throw new Exception("Błędny nagłówek pliku");
					}

					String positionLine = null;
					while ((positionLine = reader.ReadLine()) != null)
					{
						// Either closing tag ends the read, whichever tag opened the file.
						if (positionLine.StartsWith("</SIMP>") || positionLine.StartsWith("</SIMP2>"))
							break;

						// The literal fields C, PLN and UZN must appear exactly as written. Text
						// fields are capped at 35 characters, and one optional character is
						// allowed at the very end. The contributor account may be zero to 34
						// digits, so an empty quoted value yields an empty string, not null.
						m = Regex.Match(positionLine, @"^(?<AccountNumber>\d{26}),(?<Amount>\d{1,17}),C,PLN,(?<DateOfDebiting>(\d{2,4}-\d{2}-\d{2})?),UZN,(?<ReferenceNumber>.{1,35}),.{0,35},""(?<ContributerAccountNumber>\d{0,34})"",""(?<ContributerName_1>.{0,35})"",""(?<ContributerName_2>.{0,35})"",""(?<ContributerName_3>.{0,35})"",""(?<ContributerName_4>.{0,35})"",""(?<Title_1>.{0,35})"",""(?<Title_2>.{0,35})"",""(?<Title_3>.{0,35})"",""(?<Title_4>.{0,35})"",.?$");
						if (m.Success)
						{
							// The amount is always in grosze: "12345" gives 123.45. The single
							// captured date fills both DateOfRecognition and DateOfDebiting, and
							// an empty date gives null for both.
							ExcerptPosition excerptPosition = new ExcerptPosition(Types.Credit) {
							AccountNumber = m.Groups["AccountNumber"].Success ? m.Groups["AccountNumber"].Value : null,
							Amount = m.Groups["Amount"].Success ? (Convert.ToDecimal(m.Groups["Amount"].Value.Replace('.', ',')) / 100) : (Decimal?)null,
							DateOfRecognition = m.Groups["DateOfDebiting"].Success ? (string.IsNullOrEmpty(m.Groups["DateOfDebiting"].Value) ? (DateTime?)null : Convert.ToDateTime(m.Groups["DateOfDebiting"].Value)) : (DateTime?)null,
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
