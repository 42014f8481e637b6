using System;
using System.Data;
using System.Collections;


namespace Velletec.Library.Utils2.BankTransfers.Engine
{
	/// <summary>
	/// Klasa reprezentujaca pojedyczy przelew w formacie Multicash ESOBIG
	/// zgodnym z systemem ESOBIGVideoTEL Banku Millennium.
	/// Brak wymaganej wersji specyfikacji Millennium, wykorzystywane jest
	/// Multicasha ESOBIG w wersji 4.0.11.32 
	/// </summary>
	internal class MilleniumESOBIGTransferClass: VideoTELTransferClass
	{
		public override MoneyTransferClass CreateTransfer(DataRow dr, Hashtable additionalInfo)
		{
			this.Kwota = Decimal.Round((Decimal)dr["kwota"],2).ToString();
			this.NumerRachunkuBeneficjenta = dr["numerRachunkuKontrahenta"].ToString();
			this.NazwaRachunkuBeneficjenta = dr["DaneKontrahenta"].ToString();
			this.NazwaBankuBeneficjenta = dr["NazwaOddzialuKontrahenta"].ToString();
			this.NumerRachunkuZleceniodawcy = additionalInfo["numerRachunkuZlewceniodawcy"].ToString();
			this.NazwaBankuNadawcy = additionalInfo["nazwaOddziałuZlewceniodawcy"].ToString();
			if (dr["tytul"] != System.DBNull.Value)
			{
				this.Tytul = dr["tytul"].ToString();
			}
			else
			{
                this.Tytul = "Wypłata świadczeń";
			}
			this.RodzajWlasnosci = "N";
			this.REZ1 = "1";
			return this;
		}

		public override string ToString()
		{
			return base.ToString();
		}

		public MilleniumESOBIGTransferClass()
		{
			this.mWalutaPrzelewu = "PLN";
		}
	}
}
