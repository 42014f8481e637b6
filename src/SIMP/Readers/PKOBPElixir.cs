/*
 * Reads a headerless excerpt in which each line is one credit or charge. The type is taken from
 * the code 111 or 222 at the start of the line. Lines that fail the pattern go to LinesWithErrors.
 * After every line is read, the header is derived from the positions: the account number comes
 * from the last virtual account seen, and the creation date from the first position. Both header
 * fields stay unset when no line matches.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Velletec.Library.Utils2.SIMP.Readers
{
	/// <summary>
	/// Reader for PKO BP Elixir file format.
	/// </summary>
	public class PKOBPElixir : AbstractReader
	{
		#region AbstractReader implementation

		public override void Initialize(string excerptFilePath)
		{
			if (String.IsNullOrEmpty(excerptFilePath))
			{
				throw new ArgumentNullException("excerptFilePath");
			}

			this.Excerpt = new Excerpt();

			using (FileStream fileStream = new FileStream(excerptFilePath, FileMode.Open, FileAccess.Read))
			{
				// The file is decoded with the platform default encoding, unlike the readers that
				// use a fixed code page.
				using (StreamReader reader = new StreamReader(fileStream, Encoding.Default))
				{
					String line = null;
					// This variable holds the virtual account of the most recent line that carried
					// one; it later becomes the header account.
					String virtualAccountNumber = null;

					while ((line = reader.ReadLine()) != null)
					{
						// The pattern has no end anchor, so trailing text after the last field is
						// accepted. Up to two word characters before the contributor account are
						// matched but discarded. Because the first name and title parts are
						// greedy, any extra pipe characters end up in part 1.
						Match m = Regex.Match(line, @"^(?<Type>(111)|(222)),(?<Date>\d{8}),(?<Amount>\d{1,16}),(\d{8})?,(\d{8})?,""(\w{2})?(?<ContributerAccountNumber>\d{26})?"",""(?<AccountNumber>\d{26})"",""(?<ContributerName_1>.*)\|(?<ContributerName_2>.*)\|(?<ContributerName_3>.*)\|(?<ContributerName_4>.*)"","".*"",(.{8}),(.{8}),""(?<Title_1>.*)\|(?<Title_2>.*)\|(?<Title_3>.*)\|(?<Title_4>.*)"","""",""(?<ReferenceNumber>\d{16})"","""",""((?<VirtualAccountNumber>\d{26})?)"",?");
						if (m.Success) 
						{
							String type = m.Groups["Type"].Success ? m.Groups["Type"].Value : null;

							if (type != null) 
							{
								Types positionType;
								switch (type) 
								{
									case "111":
										positionType = Types.Credit;
										break;
									case "222":
										positionType = Types.Charge;
										break;
									default:
										this.Excerpt.LinesWithErrors.Add(line);
										continue;
								}

							    // The date is an 8-digit year-month-day value parsed with the
							    // invariant culture. It is used for both the recognition date and
							    // the debit date.
							    DateTime? date = m.Groups["Date"].Success ? (DateTime?)DateTime.ParseExact(m.Groups["Date"].Value, "yyyyMMdd", CultureInfo.InvariantCulture) : null;

								// When a virtual account is present, it replaces the line's own
								// account number and is remembered for the header. The amount is
								// in grosze: "150000" gives 1500.00.
								ExcerptPosition excerptPosition = new ExcerptPosition(positionType) {
									AccountNumber = m.Groups["VirtualAccountNumber"].Success 
										? (virtualAccountNumber = m.Groups["VirtualAccountNumber"].Value) 
										: (m.Groups["AccountNumber"].Success ? m.Groups["AccountNumber"].Value : null),
									Amount = m.Groups["Amount"].Success ? (Convert.ToDecimal(m.Groups["Amount"].Value) / 100) : (Decimal?)null,
									DateOfRecognition = date,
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
									DateOfDebiting = date
								};

								this.Excerpt.Positions.Add(excerptPosition);
							}
						}
						else {
							this.Excerpt.LinesWithErrors.Add(line);
						}
					}

					if (this.Excerpt.Positions.Count > 0)
					{
						// This value is null when no matched line had a virtual account.
						this.Excerpt.Header.GeneralAccountNumber = virtualAccountNumber;
						this.Excerpt.Header.CreationDate = this.Excerpt.Positions[0].DateOfDebiting;
					}
				}
			}
		}

		#endregion
	}
} 
