/*
 * Builds one transfer and writes it in the same comma-separated line layout. It differs in which
 * account numbers it accepts and in using a fixed branch number for the ordering party. The
 * account setters take either a value IsIBAN accepts, stored without spaces or hyphens, or a
 * hyphenated 19-character form stored as typed. CreateTransfer fills the instance from a DataRow
 * and a Hashtable and returns it. ToString validates the required fields and writes them in order,
 * ending with CRLF. Type, classification and the ordering party's branch number come from the
 * constructor, and their setters ignore assignments.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;


namespace Velletec.Library.Utils2.BankTransfers.Engine
{
	/// <summary>
	/// Klasa reprezentujaca pojedyczy przelew bankowy w formacie ELIXIR-ING BANK
	/// </summary>
	internal class INGBankOnLineMoneyTransferClass: MultiCashMoneyTransferClass
	{
		public override string NumerRachunkuKontrahenta
		{
			get
			{
				return mNumerRachunkuKontrahenta;
			}
			set
			{
				// An accepted IBAN is stored at whatever length IsIBAN allows, with no "PL"
				// stripping or 26-character rule.
				string valueStr = value.Trim().Replace(" ","").Replace("-","");
				if (IdValidator.IsIBAN(valueStr))
				{
					mNumerRachunkuKontrahenta = valueStr;
				}
				else
				{
					// The fallback tests the trimmed original and keeps its hyphen. It needs
					// exactly 19 characters, a hyphen at index 8 and digits everywhere else, e.g.
					// "12345678-0123456789".
					valueStr = value.Trim();
					if (valueStr.Length == 19 && valueStr[8] == '-')
					{
						for(int i= 0; i< 8; i++)
						{
							if(!Char.IsDigit(valueStr[i]))
								throw new TransferDataException("Numer rachunku kontrahenta jest niepoprawny");
						}
						for(int i= 9; i< 19; i++)
						{
							if(!Char.IsDigit(valueStr[i]))
								throw new TransferDataException("Numer rachunku kontrahenta jest niepoprawny");
						}
						mNumerRachunkuKontrahenta = valueStr;
					}
					else
					{
						throw new TransferDataException("Numer rachunku kontrahenta jest niepoprawny");
					}
				}
			}
		}

		public override string NumerRachunkuZleceniodawcy
		{
			get
			{
				return mNumerRachunkuZleceniodawcy;
			}
			set
			{
				string valueStr = value.Trim().Replace(" ","").Replace("-","");
				if (IdValidator.IsIBAN(valueStr))
				{
					mNumerRachunkuZleceniodawcy = valueStr;
				}
				else
				{
					// The fallback only requires the fixed prefix and a total length of 19. The
					// ten characters after the hyphen are not checked for digits.
					valueStr = value.Trim();
					if (valueStr.StartsWith("10500028-") && valueStr.Length == 19)
					{
						mNumerRachunkuZleceniodawcy = valueStr;
					}
					else
					{
						throw new TransferDataException("Numer rachunku zleceniodawcy jest niepoprawny");
					}
				}
			}
		}

		public override string NumerOddzialuZleceniodawcy
		{
			get
			{
				return mNumerOddzialuZleceniodawcy;
			}
			set
			{
				mNumerOddzialuZleceniodawcy = value;
			}
		}

		/// <summary>
		/// The setter is empty, so the type stays at "110" from the constructor.
		/// </summary>
		public override string TypPolecenia
		{
			get
			{
				return mTypPolecenia;
			}
			set
			{
			}
		}

		/// <summary>
		/// The setter is empty, and the getter returns the branch field that the constructor sets
		/// to "10500028". The value CreateTransfer computes for this property is therefore
		/// discarded, and lines carry that constant.
		/// </summary>
		public override string NRBZleceniodawcy
		{
			get
			{
				return mNumerOddzialuZleceniodawcy;
			}
			set
			{
			}
		}

		/// <summary>
		/// The setter ignores assignments; the quoted "51" set in the constructor is written
		/// verbatim.
		/// </summary>
		public override string KlasyfikacjaPolecenia
		{
			get
			{
				return mKlasyfikacjaPolecenia;
			}
			set
			{
			}
		}

		/// <summary>
		/// Follows the same flow as the Fortis class: setters validate values as they arrive, and
		/// the same instance is returned. The ordering party's branch lookups still run even though
		/// their result is dropped, so a missing "numerOddziałuZlewceniodawcy" key still throws
		/// NullReferenceException for a non-IBAN account.
		/// </summary>
		public override MoneyTransferClass CreateTransfer(DataRow dr, Hashtable additionalInfo)
		{
			this.NumerRachunkuZleceniodawcy = additionalInfo["numerRachunkuZlewceniodawcy"].ToString();
			if (IdValidator.IsIBAN(additionalInfo["numerRachunkuZlewceniodawcy"].ToString()))
			{
				this.NRBZleceniodawcy = 
					BankTransferGeneratorEngine.PodajNROddzialuZIBAN(additionalInfo["numerRachunkuZlewceniodawcy"].ToString()).ToString();
			}
			else
			{
				this.NRBZleceniodawcy = additionalInfo["numerOddziałuZlewceniodawcy"].ToString();
			}
			this.NumerRachunkuKontrahenta = dr["numerRachunkuKontrahenta"].ToString();
			if (IdValidator.IsIBAN(dr["numerRachunkuKontrahenta"].ToString()))
			{
				this.NRBKontrahenta = 
					BankTransferGeneratorEngine.PodajNROddzialuZIBAN(dr["numerRachunkuKontrahenta"].ToString()).ToString();
			}
			else
			{
				this.NRBKontrahenta = dr["numerOddzialuKontrahenta"].ToString();
			}
			this.DataPlatnosci = additionalInfo["dataPlatnosci"].ToString();
			// The amount becomes an integer string in hundredths with banker's rounding, e.g.
			// 12.34 gives "1234" and 0.125 gives "12".
			this.Kwota = Decimal.Round(Decimal.Multiply((Decimal)dr["kwota"],100),0).ToString();
			this.DaneZleceniodawcy = additionalInfo["daneZleceniodawcy"].ToString();
			this.DaneKontrahenta = dr["daneKontrahenta"].ToString();
			// A DBNull title gets the fixed default text; an empty string stays empty and ToString
			// writes it as an empty quoted field.
			if (dr["tytul"] != System.DBNull.Value)
			{
				this.Tytul = dr["tytul"].ToString();
			}
			else
			{
                this.Tytul = "Wypłata świadczeń";
			}
			return this;
		}

		/// <summary>
		/// Writes the same field sequence as the Fortis class. A non-IBAN account keeps its hyphen
		/// inside the quoted field.
		/// </summary>
		public override string ToString()
		{
			StringBuilder bankTransferLine = new StringBuilder();
			if ((this.TypPolecenia != null) && (this.TypPolecenia != ""))
			{
				bankTransferLine.Append(this.TypPolecenia);
			}
			else
			{
				throw new TransferDataException("Nie podano typu polecenia!!!");
			}
			bankTransferLine.Append(',');
			if ((this.DataPlatnosci != null) && (this.DataPlatnosci !=""))
			{
				bankTransferLine.Append(this.DataPlatnosci);
			}
			else
			{
				throw new TransferDataException("Nie podano daty płatności!!!");
			}
			bankTransferLine.Append(',');
			if ((this.Kwota != null) && (this.Kwota != ""))
			{
				bankTransferLine.Append(this.Kwota);
			}
			else
			{
				throw new TransferDataException("Nie podano kwoty przelewu!!!");
			}
			bankTransferLine.Append(',');
			if ((this.NRBZleceniodawcy != null) && (this.NRBZleceniodawcy != ""))
			{
				bankTransferLine.Append(this.NRBZleceniodawcy);
			}
			else
			{
				throw new TransferDataException("Nie podano numeru NRB zleceniodawcy!!!");
			}
			bankTransferLine.Append(',');
			// Literal 0 filler field, repeated after the counterparty's details.
			bankTransferLine.Append("0,");
			if ((this.NumerRachunkuZleceniodawcy != null) && (this.NumerRachunkuZleceniodawcy != ""))
			{
				bankTransferLine.Append("\"" + this.NumerRachunkuZleceniodawcy + "\"");
			}
			else
			{
				throw new TransferDataException("Nie podano numeru rachunku zleceniodawcy!!!");
			}
			bankTransferLine.Append(',');
			if ((this.NumerRachunkuKontrahenta != null) && (this.NumerRachunkuKontrahenta != ""))
			{
				bankTransferLine.Append("\"" + this.NumerRachunkuKontrahenta + "\"");
			}
			else
			{
				throw new TransferDataException("Nie podano numeru rachunku kontrahenta!!!");
			}
			bankTransferLine.Append(',');
			if ((this.DaneZleceniodawcy != null) && (this.DaneZleceniodawcy != ""))
			{
				bankTransferLine.Append(this.DaneZleceniodawcy);
			}
			else
			{
				throw new TransferDataException("Nie podano informacji o nazwie i adresie zleceniodawcy!!!");
			}
			bankTransferLine.Append(',');
			if ((this.DaneKontrahenta != null) && (this.DaneKontrahenta != ""))
			{
				bankTransferLine.Append(this.DaneKontrahenta);
			}
			else
			{
				throw new TransferDataException("Nie podano informacji o nazwie i adresie kontrahenta!!!");
			}
			bankTransferLine.Append(',');
			bankTransferLine.Append("0,");
			if ((this.NRBKontrahenta != null) && (this.NRBKontrahenta != ""))
			{
				bankTransferLine.Append(this.NRBKontrahenta);
			}
			else
			{
				throw new TransferDataException("Nie podano numeru oddziału kontrahenta!!!");
			}
			bankTransferLine.Append(',');
			if ((this.Tytul != null) && (this.Tytul != ""))
			{
				bankTransferLine.Append(this.Tytul);
			}
			else
			{
				bankTransferLine.Append("\"\"");
			}
			bankTransferLine.Append(',');
			bankTransferLine.Append("\"\"");
			bankTransferLine.Append(',');
			bankTransferLine.Append("\"\"");
			bankTransferLine.Append(',');
			if ((this.KlasyfikacjaPolecenia != null) && (this.KlasyfikacjaPolecenia != ""))
			{
				bankTransferLine.Append(this.KlasyfikacjaPolecenia);
			}
			else
			{
				throw new TransferDataException("Nie podano klasyfikacji polecenia!!!");
			}
			bankTransferLine.Append("\r\n");
			return bankTransferLine.ToString();
		}

		/// <summary>
		/// The branch number preset here is what NRBZleceniodawcy returns unless
		/// NumerOddzialuZleceniodawcy is assigned. It matches the prefix required of a non-IBAN
		/// ordering account.
		/// </summary>
		public INGBankOnLineMoneyTransferClass(){
			this.mTypPolecenia = "110";
			this.mNumerOddzialuZleceniodawcy = "10500028";
			this.mKlasyfikacjaPolecenia = "\"51\"";
		}
	}
}
