using System;
using System.Text;
using System.Data;
using System.Collections;

namespace Velletec.Library.Utils2.BankTransfers.Engine
{

	/// <summary>
	/// Klasa bazowa dla przelewów w formacie VideoTEL
	/// </summary>
	internal abstract class VideoTELTransferClass : MoneyTransferClass
	{
		/// <summary>
		/// Nazwa banku beneficjenta
		/// </summary>
		protected string mNazwaBankuBeneficjenta;
		/// <summary>
		/// Nazwa banku nadawcy
		/// </summary>
		protected string mNazwaBankuNadawcy;
		/// <summary>
		/// Waluta przelewu
		/// </summary>
		protected string mWalutaPrzelewu;
		/// <summary>
		/// REZ1
		/// </summary>
		protected string mREZ1;
		/// <summary>
		/// Rodzaj własnościfirmy
		/// </summary>
		protected string mRodzajWlasnosci;

		
		#region properties
		/// <summary>
		/// Nazwa banku beneficjenta
		/// </summary>
		public string NazwaBankuBeneficjenta
		{
			get 
			{
				return mNazwaBankuBeneficjenta;
			}
			set 
			{
				if(value.Length <= 35)
					mNazwaBankuBeneficjenta = zamienZnakiWStringuNaZnakiVideoTEL(value);
			}
		}

		/// <summary>
		/// Nazwa banku nadawcy
		/// </summary>
		public string NazwaBankuNadawcy
		{
			get 
			{
				return mNazwaBankuNadawcy;
			}
			set 
			{
				if(value.Length <= 35)
					mNazwaBankuNadawcy = zamienZnakiWStringuNaZnakiVideoTEL(value);
				else
					throw new TransferDataException("Nazwa banku beneficjenta ma nie poprawną długość.\n Podana nazwa to: " + value);
			}
		}

		/// <summary>
		/// Waluta przelewu
		/// </summary>
		public string WalutaPrzelewu
		{
			get 
			{
				return mWalutaPrzelewu;
			}
		}

		/// <summary>
		/// Nazwa rachunku beneficjenta (max 36 znaków - 2 razy po 18)
		/// </summary>
		public string NazwaRachunkuBeneficjenta
		{
			get 
			{
				return mDaneKontrahenta;
			}
			set 
			{
				try
				{
					mDaneKontrahenta = parseVideoTELStringDescription(value);
				}
				catch(TransferDataException ex)
				{
					throw new TransferDataException("Nieprawidłowa nazwa rachunku beneficjenta.\nPodana nazwa: " + value + "\nBłąd: " + ex.Message);
				}
			}
		}
		/// <summary>
		/// Nazwa rachunku nadawcy (zawsze pusta)
		/// </summary>
		public string NazwaRachunkuNadawcy
		{
			get 
			{
				return "";
			}
		}
		/// <summary>
		/// Numer rachunku nadawcy (26 znaków)
		/// </summary>
		public string NumerRachunkuNadawcy
		{
			get 
			{
				return mNumerRachunkuZleceniodawcy;
			}
			set 
			{
				string tmp = value.Trim().Replace("-", "").Replace(" ", "");
				if(IdValidator.IsIBAN(tmp))
					mNumerRachunkuZleceniodawcy = tmp;
				else if(tmp.Length <= 35)
					mNumerRachunkuZleceniodawcy = tmp;
				else
					throw new TransferDataException("Nieprawidłowy numer rachunku nadawcy.\nPodana numer: " + value);
			}
		}
		/// <summary>
		/// Numer rachunku beneficjenta (26 znaków)
		/// </summary>
		public string NumerRachunkuBeneficjenta
		{
			get 
			{
				return mNumerRachunkuKontrahenta;
			}
			set 
			{
				string tmp = value.Trim().Replace("-", "").Replace(" ", "");
				if(IdValidator.IsIBAN(tmp))
					mNumerRachunkuKontrahenta = tmp;
				else if(tmp.Length <= 35)
					mNumerRachunkuKontrahenta = tmp;
				else
					throw new TransferDataException("Nieprawidłowy numer rachunku beneficjenta.\nPodany numer: " + value);
			}
		}
		/// <summary>
		/// Numer rachunku zleceniodawcy (26 znaków)
		/// </summary>
		public string NumerRachunkuZleceniodawcy
		{
			get
			{
				return mNumerRachunkuZleceniodawcy;
			}
			set
			{
				if(IdValidator.IsIBAN(value))
					mNumerRachunkuZleceniodawcy = value;
				else if(value.Length <= 35)
					mNumerRachunkuZleceniodawcy = value;
				else
					throw new TransferDataException("Nieprawidłowy numer rachunku zleceniodawcy.\nPodany numer: " + value);
			}
		}
		/// <summary>
		/// REZ1
		/// </summary>
		public string REZ1
		{
			get
			{
				return mREZ1;
			}
			set
			{
				mREZ1 = value;
			}
		}
		/// <summary>
		/// Rodzaj własności firmy ("T" lub "N")
		/// </summary>
		public string RodzajWlasnosci
		{
			get
			{
				return mRodzajWlasnosci;
			}
			set
			{
				if(value == "T" || value == "N")
					mRodzajWlasnosci = value;
				else
					throw new TransferDataException("Nieprawidłowo określony rodzaj własności.");
			}
		}
		/// <summary>
		/// Tytuł przelewu (max 110 znaków - 4 wiersze po 35 znaków lub 2 wiersze po 55)
		/// </summary>
		public string Tytul
		{
			get
			{
				return mTytul;
			}
			set
			{
				try
				{
					mTytul = parseVideoTELStringDescription(value);
				}
				catch(TransferDataException ex)
				{
					throw new TransferDataException(" Nieprawidłowo określone szczegóły płatności. " + ex.Message);
				}
			}
		}

		/// <summary>
		/// kwota przelewu
		/// </summary>
		public string Kwota
		{
			get
			{
				return mKwota;
			}
			set
			{
				try
				{
					decimal dec = decimal.Parse(value);
					mKwota = decimal.Round(dec, 2).ToString().Replace(",",".");
				}
				catch(Exception ex)
				{
					throw new TransferDataException("Bład przy konwertowaniu kwoty do podanego formatu.\nSzczegóły" + ex.Message);
				}
			}
		}

		/// <summary>
		/// Nazwa banku kontrachenta
		/// </summary>
		public string DaneKontrahenta
		{
			get
			{
				return mDaneKontrahenta;
			}
		}

		/// <summary>
		/// Dane zleceniodawcy
		/// </summary>
		public string DaneZleceniodawcy
		{
			get
			{
				return "";
			}
		}

		/// <summary>
		/// Numer oddziału kontrahenta (8 cyfr)
		/// </summary>
		public string NumerOddzialuKontrahenta
		{
			get
			{
				return mNumerOddzialuKontrahenta;
			}
		}

		/// <summary>
		/// Numer rachunku kontrahenta (max 26 cyfr)
		/// </summary>
		public string NumerRachunkuKontrahenta
		{
			get
			{
				return mNumerRachunkuKontrahenta;
			}
		}

		/// <summary>
		/// NRB zleceniodawcy (8 cyfr)
		/// </summary>
		public string NumerOddzialuZleceniodawcy
		{
			get
			{
				return mNumerOddzialuZleceniodawcy;
			}
		}
		#endregion

		#region uniwersalne metody
		/// <summary>
		/// Zamienia znaki ware w connecie na takie same znaki tylko w stringu, a więc
		/// tam gdzie w connecie występowalo " znak wstawia sie "" (quote mark)
		/// tam gdzie w conecie wstawia sie znak konczący linie (\n), dla formatu BPH będzie tam ??? 
		/// </summary>
		private string zamienZnakiWStringuNaZnakiVideoTEL(string sourceString)
		{
			return sourceString.Replace("\"", "\"\"").Replace("\n","???");
		}

		/// <summary>
		/// Dzieli tekst na linie do 34 znaków (bez ucinania wyrazów), rozdzielone znakami ???
		/// </summary>
		/// <param name="sourceString">Tekst wejsciowy</param>
		/// <returns>Tekst wyjściowy</returns>
		protected string parseVideoTELStringDescription(string sourceString)
		{
			return parseVideoTELStringDescription(sourceString, true);
		}
		/// <summary>
		/// Dzieli tekst na linie do 34 znaków (bez ucinania wyrazów), rozdzielone znakami ???
		/// </summary>
		/// <param name="sourceString">Tekst wejsciowy</param>
		/// <param name="czyObciac">Czy obcianc przy bledzie sourceString</param>
		/// <returns>Tekst wyjściowy</returns>
		protected string parseVideoTELStringDescription(string sourceString, bool czyObciac)
		{
			string tmpString = sourceString.Replace("\t", " ").Replace("???", "??").Replace("\r\n", "\n").Trim();
			StringBuilder tmpStringBuilder = new StringBuilder();

			int index = 1;
			int startIndex = 0;

			while (index < 5)
			{
				tmpStringBuilder.Append(zamienZnakiWStringuNaZnakiVideoTEL(znajdzLinie34(tmpString, ref startIndex)));

				if (index < 4)
				{
					if (startIndex == -1)
						return tmpStringBuilder.ToString();
					tmpStringBuilder.Append("???");
				}
				else
				{
					if (startIndex != -1 && !czyObciac)
						throw new TransferDataException("Nie osiagnieto końca parsowanego tekstu i nie zezwolono na jego obcięcie.\nTekst:\n" + sourceString);
					return tmpStringBuilder.ToString();
				}
				index++;
			}
			throw new TransferDataException("Błąd przy parsowaniu tekstu. Tekst:\n" + sourceString);
		}

		/// <summary>
		/// metoda zwraca 34-znakową lub krótszą linie tesktu, przesuwając odpowiednio startIndex
		/// </summary>
		/// <param name="sourceString">tekst wejściowy</param>
		/// <param name="startIndex">index, od którego szukany jest max 34-znakowy wyraz</param>
		/// <returns>string 34-znakowy obcięty do końca wyrazu</returns>
		protected string znajdzLinie34(string sourceString, ref int startIndex)
		{
			//granica tekstu wynkowego
			int maxIndex = 34;

			if (sourceString == null)
				return null;
			if (sourceString == "")
			{
				startIndex = -1;
				return "";
			}
			//jesli tekst wyjściowy może być całością wyszukiwanego tekstu to po prostu go zwróć
			if (sourceString.Length <= maxIndex + startIndex)
			{
				string resultString1 = sourceString.Substring(startIndex, (sourceString.Length - startIndex));
				startIndex = -1;
				return resultString1;
			}
            
			//sprawdzanie czy word nie mieści się w ramach jednej linii
			int indexOfPipe = sourceString.LastIndexOf("\n", startIndex + maxIndex, maxIndex);
			if (indexOfPipe != -1)
			{
				string resultString1 = sourceString.Substring(startIndex, (indexOfPipe - startIndex));
				startIndex = indexOfPipe + 1;
				return resultString1;
			}
            
			int indexOfSpace = sourceString.LastIndexOf(" ", startIndex + maxIndex, (maxIndex));

			//przypadek wyrazu dłuższego, niż jedna linia wynikowa
			if (indexOfSpace == -1)
			{
				string resultString2 = sourceString.Substring(startIndex, maxIndex);
				startIndex = startIndex + maxIndex;
				return resultString2;
			}

			//ostatni test, wszystko poprawnie - zwracanie szukanego 34-znakowego tekstu 
			string resultString = sourceString.Substring(startIndex, (indexOfSpace - startIndex));
			startIndex = indexOfSpace + 1;
			return resultString;
		}
		#endregion

		/// <summary>
		/// Zwraca przelew w formacie VideoTEL
		/// </summary>
		public override string ToString()
		{
			StringBuilder _sb = new StringBuilder();
			_sb.Append("\"");
			if(NazwaBankuBeneficjenta != null && NazwaBankuBeneficjenta != "")
				_sb.Append(NazwaBankuBeneficjenta);
			else
				_sb.Append("Bank");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(NazwaRachunkuBeneficjenta != null && NazwaRachunkuBeneficjenta != "")
				_sb.Append(NazwaRachunkuBeneficjenta);
			else
				throw new TransferDataException("Nie podano nazwy rachunku beneficjenta!!!");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(NumerRachunkuBeneficjenta != null && NumerRachunkuBeneficjenta != "")
				_sb.Append(NumerRachunkuBeneficjenta);
			else
				throw new TransferDataException("Nie podano numeru rachunku beneficjenta!!!");
			_sb.Append("\" ");

			if(REZ1 != null && REZ1 != "")
				_sb.Append(REZ1);
			else
				throw new TransferDataException("Nie podano klucza!!!");
			_sb.Append(" ");

			if(Kwota != null && Kwota != "")
				_sb.Append(Kwota);
			else
				throw new TransferDataException("Nie podano kwoty!!!");
			_sb.Append(" ");

			_sb.Append("\"");
			if(NazwaBankuNadawcy != null && NazwaBankuNadawcy != "")
				_sb.Append(NazwaBankuNadawcy);
			else
				_sb.Append("");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(NazwaRachunkuNadawcy != null && NazwaRachunkuNadawcy != "")
				_sb.Append(NazwaRachunkuNadawcy);
			else
				_sb.Append("");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(NumerRachunkuNadawcy != null && NumerRachunkuNadawcy != "")
				_sb.Append(NumerRachunkuNadawcy);
			else
				throw new TransferDataException("Nie podano numeru rachunku nadawcy!!!");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(Tytul != null && Tytul != "")
				_sb.Append(Tytul);
			else
				throw new TransferDataException("Nie podano tytułu przelewu!!!");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(WalutaPrzelewu != null && WalutaPrzelewu != "")
				_sb.Append(WalutaPrzelewu);
			else
				throw new TransferDataException("Nie podano waluty przelewu!!!");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(NazwaRachunkuBeneficjenta != null && NazwaRachunkuBeneficjenta != "")
			{
				//obcinanie podanej w pakiecie nazwy, jeśli ma co najmniej 34 znaki
				if(NazwaRachunkuBeneficjenta.Length >= 34)
				{
					int tmpIndex = 0;
					_sb.Append(znajdzLinie34(NazwaRachunkuBeneficjenta, ref tmpIndex));
				}
				else
					_sb.Append(NazwaRachunkuBeneficjenta);
			}
			else
				throw new TransferDataException("Brak nazwy rachunku beneficjenta, nie pozwala utowrzyć w systemie VideoTEL nazwy klienta, do której dopisane zostaną rachunki beneficjenta.");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(NazwaBankuBeneficjenta != null && NazwaBankuBeneficjenta != "")
				_sb.Append(NazwaBankuBeneficjenta);
			else
				_sb.Append("Bank");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(RodzajWlasnosci != null && RodzajWlasnosci != "")
				_sb.Append(RodzajWlasnosci);
			else
				throw new TransferDataException("Nie podano rodzaju własności firmy beneficjenta!!!");
			_sb.Append("\" ");

			_sb.Append("\"\"");

			_sb.Append("\r\n");

			return _sb.ToString();
		}

		#region tworzenie obieklow przelewu
		/// <summary>
		/// Tworzy bierzący (this) objekt przelewu na podstawie wiersza z bazydanych
		/// oraz dodatkowych informacji
		/// </summary>
		/// <param name="dr">wiersz z bazy danych</param>
		/// <param name="additionalInfo">dodatkowe informacje</param>
		/// <returns>bierzący (this) obiekt jako MoneyTransferClass</returns>
		public override MoneyTransferClass CreateTransfer(DataRow dr, Hashtable additionalInfo)
		{			
			Kwota = decimal.Round(((decimal)dr["kwota"]*100), 0).ToString();
			NumerRachunkuBeneficjenta = dr["numerRachunkuKontrahenta"].ToString();
			NazwaBankuBeneficjenta = dr["NazwaOddzialuKontrahenta"].ToString();
			NazwaRachunkuBeneficjenta = dr["daneKontrahenta"].ToString();

			NumerRachunkuZleceniodawcy = additionalInfo["numerRachunkuZlewceniodawcy"].ToString();
			NazwaBankuNadawcy = additionalInfo["nazwaOddziałuZlewceniodawcy"].ToString();

			Tytul = dr["tytul"].ToString();
			return this;
		}
		#endregion

		/// <summary>
		/// Konstruktor
		/// </summary>
		public VideoTELTransferClass()
			:base()
		{
			mNazwaBankuBeneficjenta = " ";
			mNazwaBankuNadawcy = " ";
			mWalutaPrzelewu = "PLN";
		}
	}
	/// <summary>
	/// Pojedynczy przelew BPH w formacie VideoTEL
	/// </summary>
	internal class BPHVideoTELTransferClass : VideoTELTransferClass
	{
		#region tworzenie obieklow przelewu
		/// <summary>
		/// Tworzy bierzący (this) objekt przelewu na podstwainformacji o firmie i danych dodatkowychc
		/// </summary>
		public override MoneyTransferClass CreateTransfer(DataRow dr, Hashtable additionalInfo)
		{
			Kwota = decimal.Round(((decimal)dr["kwota"]), 2).ToString();
			NumerRachunkuBeneficjenta = dr["numerRachunkuKontrahenta"].ToString();
			NazwaRachunkuBeneficjenta = dr["DaneKontrahenta"].ToString();
			NazwaBankuBeneficjenta = dr["NazwaOddzialuKontrahenta"].ToString();

			NumerRachunkuZleceniodawcy = additionalInfo["numerRachunkuZlewceniodawcy"].ToString();
			NazwaBankuNadawcy = additionalInfo["nazwaOddziałuZlewceniodawcy"].ToString();
			
			if(dr["tytul"] != DBNull.Value)
				Tytul = dr["tytul"].ToString();
			else
				Tytul = "Wypłata świadczeń";

			RodzajWlasnosci = "N";
			REZ1 = "1";

			return this;
		}
		#endregion

		/// <summary>
		/// To string
		/// </summary>
		/// <returns>stringowa reprezentacja calego przelewu</returns>
		public override string ToString()
		{
			return base.ToString();
		}
		
		/// <summary>
		/// Konstruktor
		/// </summary>
		public BPHVideoTELTransferClass()
			:base()
		{
			mWalutaPrzelewu = "PLN";
		}
	}
	/// <summary>
	/// Pojedynczy przelew BPH w formacie VideoTEL
	/// </summary>
	internal class VideoTEL_pole12TransferClass : BPHVideoTELTransferClass
	{
		#region public methods
		/// <summary>
		/// Zwraca przelew w formacie VideoTEL
		/// </summary>
		public override string ToString()
		{
			StringBuilder _sb = new StringBuilder();
			_sb.Append("\"");
			if(NazwaBankuBeneficjenta != null && NazwaBankuBeneficjenta != "")
				_sb.Append(NazwaBankuBeneficjenta);
			else
				_sb.Append("Bank");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(NazwaRachunkuBeneficjenta != null && NazwaRachunkuBeneficjenta != "")
				_sb.Append(NazwaRachunkuBeneficjenta);
			else
				throw new TransferDataException("Nie podano nazwy rachunku beneficjenta!!!");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(NumerRachunkuBeneficjenta != null && NumerRachunkuBeneficjenta != "")
				_sb.Append(NumerRachunkuBeneficjenta);
			else
				throw new TransferDataException("Nie podano numeru rachunku beneficjenta!!!");
			_sb.Append("\" ");

			if(REZ1 != null && REZ1 != "")
				_sb.Append(REZ1);
			else
				throw new TransferDataException("Nie podano klucza!!!");
			_sb.Append(" ");

			if(Kwota != null && Kwota != "")
				_sb.Append(Kwota);
			else
				throw new TransferDataException("Nie podano kwoty!!!");
			_sb.Append(" ");

			_sb.Append("\"");
			if(NazwaBankuNadawcy != null && NazwaBankuNadawcy != "")
				_sb.Append(NazwaBankuNadawcy);
			else
				_sb.Append("");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(NazwaRachunkuNadawcy != null && NazwaRachunkuNadawcy != "")
				_sb.Append(NazwaRachunkuNadawcy);
			else
				_sb.Append("");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(NumerRachunkuNadawcy != null && NumerRachunkuNadawcy != "")
				_sb.Append(NumerRachunkuNadawcy);
			else
				throw new TransferDataException("Nie podano numeru rachunku nadawcy!!!");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(Tytul != null && Tytul != "")
				_sb.Append(Tytul);
			else
				throw new TransferDataException("Nie podano tytułu przelewu!!!");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(WalutaPrzelewu != null && WalutaPrzelewu != "")
				_sb.Append(WalutaPrzelewu);
			else
				throw new TransferDataException("Nie podano waluty przelewu!!!");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(NazwaRachunkuBeneficjenta != null && NazwaRachunkuBeneficjenta != "")
			{
				//obcinanie podanej w pakiecie nazwy, jeśli ma co najmniej 34 znaki
				if(NazwaRachunkuBeneficjenta.Length >= 34)
				{
					int tmpIndex = 0;
					_sb.Append(znajdzLinie34(NazwaRachunkuBeneficjenta, ref tmpIndex));
				}
				else
					_sb.Append(NazwaRachunkuBeneficjenta);
			}
			else
				throw new TransferDataException("Brak nazwy rachunku beneficjenta, nie pozwala utowrzyć w systemie VideoTEL nazwy klienta, do której dopisane zostaną rachunki beneficjenta.");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(NazwaRachunkuBeneficjenta != null && NazwaRachunkuBeneficjenta != "")
				_sb.Append(NazwaRachunkuBeneficjenta);
			else
				throw new TransferDataException("Nie podano nazwy rachunku beneficjenta!!!");
			_sb.Append("\" ");

			_sb.Append("\"");
			if(RodzajWlasnosci != null && RodzajWlasnosci != "")
				_sb.Append(RodzajWlasnosci);
			else
				throw new TransferDataException("Nie podano rodzaju własności firmy beneficjenta!!!");
			_sb.Append("\" ");

			_sb.Append("\"\"");

			_sb.Append("\r\n");

			return _sb.ToString();
		}
		#endregion

		/// <summary>
		/// Konstruktor
		/// </summary>
		public VideoTEL_pole12TransferClass()
			:base()
		{
			mWalutaPrzelewu = "PLN";
		}
	}
}
