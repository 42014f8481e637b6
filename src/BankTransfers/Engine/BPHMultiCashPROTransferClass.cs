/*
 * Holds one outgoing transfer and renders it as a single comma-separated record line.
 * CreateTransfer fills the properties from a DataRow and a Hashtable of sender settings; each
 * setter normalizes or validates its value and throws TransferDataException on bad input.
 * Free-text fields are flattened and packed into one quoted value of four pipe-separated lines.
 * ToString then checks that the required fields are present, joins fifteen values in a fixed order
 * ending with CRLF, and passes the result through a code page 852 round trip, so CreateTransfer or
 * the setters must run before ToString.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;

namespace Velletec.Library.Utils2.BankTransfers.Engine
{
	/// <summary>
	/// Pojedynczy przelew w formacie systemu BPH MultiCASH
	/// </summary>
	internal class BPHMultiCashPROTransferClass : MultiCashMoneyTransferClass
	{
		#region propoerties
		/// <summary>
		/// Numer rachunku kontrahenta
		/// </summary>
		public override string NumerRachunkuKontrahenta
		{
			get { return mNumerRachunkuKontrahenta; }
			set
			{
				// Hyphens and spaces are stripped before validation, so "12-34 56" is checked as
				// "123456". A validated 26-character number is stored as is; a 28-character one is
				// accepted only after dropping its country letters.
				string tmp = value.Trim().Replace("-", "").Replace(" ", "");

				if (IdValidator.IsIBAN(tmp))
				{
					if (tmp.Length == 26)
                        mNumerRachunkuKontrahenta = tmp;
					else if (tmp.Length == 28)
					{
						// Replace removes every "PL" pair, so the length drops to 26 only when
						// exactly one pair is present; the stored value is then the 26 remaining
						// characters without the prefix.
						if (tmp.Replace("PL", "").Length == 26)
							mNumerRachunkuKontrahenta = tmp.Replace("PL", "");
						else
							throw new TransferDataException("Numer rachunku kontrahenta jest niepoprawny\nPodany numer: " + value);
					}
					else
						throw new TransferDataException("Numer rachunku kontrahenta jest niepoprawny\nPodany numer: " + value);
				}
				else
					throw new TransferDataException("Numer rachunku kontrahenta jest niepoprawny\nPodany numer: " + value);
			}
		}

		/// <summary>
		/// Numer rachunku zleceniodawcy
		/// </summary>
		public override string NumerRachunkuZleceniodawcy
		{
			get { return mNumerRachunkuZleceniodawcy; }
			set
			{
				// Same normalization and length rules as the recipient account above, with the
				// sender wording in the exceptions.
				string tmp = value.Trim().Replace("-", "").Replace(" ", "");

				if (IdValidator.IsIBAN(tmp))
				{
					if (tmp.Length == 26)
						mNumerRachunkuZleceniodawcy = tmp;
					else if (tmp.Length == 28)
					{
						if (tmp.Replace("PL", "").Length == 26)
							mNumerRachunkuZleceniodawcy = tmp.Replace("PL", "");
						else
							throw new TransferDataException("Numer rachunku zleceniodawcy jest niepoprawny\nPodany numer: " + value);
					}
					else
						throw new TransferDataException("Numer rachunku zleceniodawcy jest niepoprawny\nPodany numer: " + value);
				}
				else
					throw new TransferDataException("Numer rachunku zleceniodawcy jest niepoprawny\nPodany numer: " + value);
			}
		}
		
		/// <summary>
		/// Numer oddziału zleceniodawcy
		/// </summary>
		public override string NumerOddzialuZleceniodawcy
		{
			get { return mNumerOddzialuZleceniodawcy; }
			set
			{
				mNumerOddzialuZleceniodawcy = value;
			}
		}

		/// <summary>
		/// Typ polecenia
		/// </summary>
		public override string TypPolecenia
		{
			get { return mTypPolecenia; }
			set
			{

			}
		}

		/// <summary>
		/// NRB zleceniodawcy (wartość indetyczna z numerem oddziału zleceniodawcy)
		/// </summary>
		public override string NRBZleceniodawcy
		{
			// Reads and writes the same field as NumerOddzialuZleceniodawcy, so setting either one
			// replaces the value that ToString emits as the sender branch.
			get { return mNumerOddzialuZleceniodawcy; }
			set
			{
				// Accepts exactly eight characters, each a digit per Char.IsDigit; anything else,
				// including seven or nine digits, throws before the field changes.
				if (value.Length == 8)
				{
					for (int i = 0; i < value.Length; i++)
						if (!Char.IsDigit(value, i))
							throw new TransferDataException(" Nieprawidłowy numer oddziału zleceniodawcy.\nPodany numer: " + value);
					NumerOddzialuZleceniodawcy = value;
				}
				else
					throw new TransferDataException(" Nieprawidłowy numer oddziału zleceniodawcy.\nPodany numer: " + value);
			}
		}
		
		/// <summary>
		/// Klasyfikacja polecenia
		/// </summary>
		public override string KlasyfikacjaPolecenia
		{
			get { return mKlasyfikacjaPolecenia; }
			set
			{
				
			}
		}

		/// <summary>
		/// Dane kontrahenta (max 181 znaków, w tym linie rozdzielone znakiem '|', dlugość pojedynczej lini max 35 znaków)
		/// </summary>
		public override string DaneKontrahenta
		{
			get { return mDaneKontrahenta; }
			set
			{
				try
				{
					// The parser's exception is rewrapped with a prefix naming the field and keeps
					// its message; the stored value already carries its surrounding quote marks.
					mDaneKontrahenta = parseMultiCashStringDescriptionPRO(value);
				}
				catch (TransferDataException ex)
				{
					throw new TransferDataException(" Nieprawidłowo określone dane kontrahenta. " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Dane zleceniodawcy (max 181 znaków, w tym linie rozdzielone znakiem '|', dlugość pojedynczej lini max 35 znaków)
		/// </summary>
		public override string DaneZleceniodawcy
		{
			get { return mDaneZleceniodawcy; }
			set
			{
				try
				{
					mDaneZleceniodawcy = parseMultiCashStringDescriptionPRO(value);
				}
				catch (TransferDataException ex)
				{
					throw new TransferDataException(" Nieprawidłowo określone dane zleceniodawcy. " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Tytul (max 211 znaków, w tym linie rozdzielone znakiem '|', dlugość pojedynczej lini max 35 znaków)
		/// </summary>
		public override string Tytul
		{
			get { return mTytul; }
			set
			{
				try
				{
					mTytul = parseMultiCashStringDescriptionPRO(value);
				}
				catch (TransferDataException ex)
				{
					throw new TransferDataException(" Nieprawidłowo określone szczegóły płatności. " + ex.Message);
				}
			}
		}

		#endregion

		#region uniwersalne metody
		/// <summary>
		/// Metoda parsuje stringa do formatu MultiCASH
		/// </summary>
		/// <param name="sourceString">Tekst wejsciowy</param>
		/// <returns>Tekst wyjściowy</returns>
		protected string parseMultiCashStringDescriptionPRO(string sourceString)
		{
			return parseMultiCashStringDescriptionPRO(sourceString, true);
		}
		/// <summary>
		/// Metoda parsuje stringa do formatu MultiCASH
		/// </summary>
		/// <param name="sourceString">Tekst wejściowy</param>
		/// <param name="czyObciac">czy przy błędzie obciać string</param>
		/// <returns>Tekst wyjściowy</returns>
		protected string parseMultiCashStringDescriptionPRO(string sourceString, bool czyObciac)
		{
			// Line breaks, tabs and pipes become spaces first, because a pipe left in the input
			// would read as an extra line separator in the output.
			string tmpString = sourceString.Replace("\r\n", " ").Replace("\t", " ").Replace("\n", " ").Replace("|", " ").Trim();

			StringBuilder _sb = new StringBuilder();
			_sb.Append("\"");

			int index = 1;
			int startIndex = 0;

			// Runs exactly four times, one pass per output line. A chunk is appended only while
			// startIndex is non-negative, but the pipes are written regardless, so the result
			// always holds three pipes between the quotes even when the text runs out early.
			while (index < 5)
			{
				if (startIndex >= 0)
					_sb.Append(znajdzLinie35(tmpString, ref startIndex));

				// On the fourth pass a startIndex other than -1 means text is left over; it is
				// dropped silently when czyObciac is true, which is what the one-argument overload
				// passes, and throws otherwise.
				if (index < 4)
					_sb.Append("|");
				else
					if (startIndex != -1 && !czyObciac)
						throw new TransferDataException("Nie osiagnieto końca parsowanego tekstu i nie zezwolono na jego obcięcie.\nTekst:\n" + sourceString);
				index++;
			}

			if (index == 5)
			{
				_sb.Append("\"");
				return _sb.ToString();
			}
			else
			{
				throw new TransferDataException("Błąd przy parsowaniu tekstu. Tekst:\n" + sourceString);
			}
		}
		#endregion
					
		#region Tworzenie elementow przelewu
		public override MoneyTransferClass CreateTransfer(DataRow dr, Hashtable additionalInfo)
		{			
			// Hashtable keys must match these spellings exactly, including "Zlewceniodawcy"; a
			// missing key yields null, and calling ToString on it throws NullReferenceException.
			NumerRachunkuZleceniodawcy = additionalInfo["numerRachunkuZlewceniodawcy"].ToString();
            
            // When the sender account passes IdValidator.IsIBAN, the branch number comes from
            // PodajNROddzialuZIBAN; otherwise the separate branch entry is used and must pass the
            // eight-digit check in NRBZleceniodawcy.
            if(IdValidator.IsIBAN(additionalInfo["numerRachunkuZlewceniodawcy"].ToString()))
                NRBZleceniodawcy = BankTransferGeneratorEngine.PodajNROddzialuZIBAN(additionalInfo["numerRachunkuZlewceniodawcy"].ToString()).ToString();
            else
                NRBZleceniodawcy = additionalInfo["numerOddziałuZlewceniodawcy"].ToString();

			NumerRachunkuKontrahenta = dr["numerRachunkuKontrahenta"].ToString();

			if (IdValidator.IsIBAN(dr["numerRachunkuKontrahenta"].ToString()))
                NRBKontrahenta = BankTransferGeneratorEngine.PodajNROddzialuZIBAN(dr["numerRachunkuKontrahenta"].ToString()).ToString();
            else
                NRBKontrahenta = dr["numerOddzialuKontrahenta"].ToString();

			DataPlatnosci = additionalInfo["dataPlatnosci"].ToString();

            // The amount is scaled to hundredths and rounded with decimal.Round's default to-even
            // mode: 12.345 gives 1234.5 and then 1234, while 12.355 gives 1236. The cast needs a
            // decimal column; DBNull or any other type throws InvalidCastException.
            Kwota = decimal.Round(((decimal)dr["kwota"] * 100), 0).ToString();

			DaneZleceniodawcy = additionalInfo["daneZleceniodawcy"].ToString();

			DaneKontrahenta = dr["daneKontrahenta"].ToString();

			// A null title in the row falls back to a fixed default text, which goes through the
			// same four-line parser.
			if (dr["tytul"] != DBNull.Value)
				Tytul = dr["tytul"].ToString();
			else
				Tytul = "Wypłata świadczeń";

			return this;
		}
		#endregion

		/// <summary>
		/// Zwraca przelew w formacie MultiCASH
		/// wynikowa linia nie zawiera pola identyfikatora polecenia (pole 12)
		/// </summary>
		public override string ToString()
		{
			// Values are written in fixed positions separated by commas; a missing required value
			// throws at once, so no partial record is returned.
			StringBuilder _sb = new StringBuilder();

			if (TypPolecenia != null && TypPolecenia != "")
				_sb.Append(TypPolecenia);
			else
				throw new TransferDataException("Nie podano typu polecenia!!!");
			_sb.Append(',');

			if (DataPlatnosci != null && DataPlatnosci != "")
				_sb.Append(DataPlatnosci);
			else
				throw new TransferDataException("Nie podano daty płatności!!!");
			_sb.Append(',');

			if (Kwota != null && Kwota != "")
				_sb.Append(Kwota);
			else
				throw new TransferDataException("Nie podano kwoty przelewu!!!");
			_sb.Append(',');

			if (NRBZleceniodawcy != null && NRBZleceniodawcy != "")
				_sb.Append(NRBZleceniodawcy);
			else
				throw new TransferDataException("Nie podano numeru NRB zleceniodawcy!!!");
			_sb.Append(',');

			// Fixed 0 values fill the fifth and tenth positions.
			_sb.Append("0,");

			if (NumerRachunkuZleceniodawcy != null && NumerRachunkuZleceniodawcy != "")
				_sb.Append("\"" + NumerRachunkuZleceniodawcy + "\"");
			else
				throw new TransferDataException("Nie podano numeru rachunku zleceniodawcy!!!");
			_sb.Append(',');

			if (NumerRachunkuKontrahenta != null && NumerRachunkuKontrahenta != "")
				_sb.Append("\"" + NumerRachunkuKontrahenta + "\"");
			else
				throw new TransferDataException("Nie podano numeru rachunku kontrahenta!!!");
			_sb.Append(',');

			if (DaneZleceniodawcy != null && DaneZleceniodawcy != "")
				_sb.Append(DaneZleceniodawcy);
			else
				throw new TransferDataException("Nie podano informacji o nazwie i adresie zleceniodawcy!!!");
			_sb.Append(',');

			if (DaneKontrahenta != null && DaneKontrahenta != "")
				_sb.Append(DaneKontrahenta);
			else
				throw new TransferDataException("Nie podano informacji o nazwie i adresie kontrahenta!!!");
			_sb.Append(',');

			_sb.Append("0,");

			if (NRBKontrahenta != null && NRBKontrahenta != "")
				_sb.Append(NRBKontrahenta);
			else
				throw new TransferDataException("Nie podano numeru oddziału kontrahenta!!!");
			_sb.Append(',');

			// The title is the only optional text field; when it is empty, an empty quoted value
			// keeps the field count at fifteen.
			if (Tytul != null && Tytul != "")
				_sb.Append(Tytul);
			else
				_sb.Append("\"\"");
			_sb.Append(',');

			// The thirteenth and fourteenth positions are always written as empty quoted values.
			_sb.Append("\"\"");
			_sb.Append(',');

			_sb.Append("\"\"");
			_sb.Append(',');

			if (KlasyfikacjaPolecenia != null && KlasyfikacjaPolecenia != "")
				_sb.Append(KlasyfikacjaPolecenia);
			else
				throw new TransferDataException("Nie podano klasyfikacji polecenia!!!");
			_sb.Append("\r\n");
			// The whole record, CRLF terminator included, goes through the code page conversion as
			// one string.
			return changeCodePageTo852(_sb.ToString());
		}

		/// <summary>
		/// Zmienia stronę kodową tekstu podanego w parametrze
		/// ze strony kodowej "windows-1250"
		/// na stronę kodową "852"
		/// </summary>
		/// <param name="inputString">Tekst wejsciowy</param>
		/// <returns>Tekst w nowej stronie kodowej</returns>
		private string changeCodePageTo852(string inputString)
		{
			try
			{
				// Code page 852 must be obtainable from Encoding.GetEncoding; if it is not, the
				// exception is caught below and rethrown as TransferDataException with the
				// original message.
				Encoding encoding852 = Encoding.GetEncoding(852);
				Encoding initialEncoding = Encoding.Unicode;
				byte[] inputBytes = initialEncoding.GetBytes(inputString);
				// Encoding.Convert maps characters that code page 852 cannot represent to its
				// replacement character, and decoding the bytes back with the same encoding yields
				// a string holding only characters code page 852 can express; the bytes themselves
				// are not returned.
				byte[] outputBytes = Encoding.Convert(initialEncoding, encoding852, inputBytes);
				char[] resultChars = new char[encoding852.GetCharCount(outputBytes, 0, outputBytes.Length)];
				encoding852.GetChars(outputBytes, 0, outputBytes.Length, resultChars, 0);
				return new string(resultChars);
			}
			catch(Exception ex)
			{
				throw new TransferDataException(" Błąd przy zmienie strony kodowej tekstu.\nSzczegóły: " + ex.Message);
			}
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		public BPHMultiCashPROTransferClass()
			:base()
		{
			// ToString reads these two values back through the getters, and the property setters
			// do not change them.
			mTypPolecenia = "110";
			// The classification holds its own quote marks because ToString appends it without
			// adding quotes.
			mKlasyfikacjaPolecenia = "\"51\"";
		}
	}
}
