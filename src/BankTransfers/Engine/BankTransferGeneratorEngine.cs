using System;
using System.Collections;
using System.Data;
using System.Text;

namespace Velletec.Library.Utils2.BankTransfers.Engine
{
    class BankTransferGeneratorEngine
    {
        private StringBuilder transferOrderBuilder = null;
        private INGBankOnLineMoneyTransferClass INGBankOnLineMoneyTransfer = null;
        private Minibank24MoneyTransferClass Minibank24MoneyTransfer = null;
        private FortisBankMoneyTransferClass FortisBankMoneyTransfer = null;
        private BPHVideoTELTransferClass BPHVideoTELTransfer = null;
        private VideoTEL_pole12TransferClass VideoTEL_pole12Transfer = null;
        private BPHMultiCashPROTransferClass BPHMultiCashPROTransfer = null;
        private MilleniumESOBIGTransferClass MilleniumESOBIGTransfer = null;
        private PKOTransferClass PKOTransfer = null;
        private SETIZTransferClass SETIZTransfer = null;

        /// <summary>
        /// Konstruktor; każdy plik numeruje operacje od 1
        /// </summary>
        public BankTransferGeneratorEngine()
        {
            Minibank24MoneyTransferClass.zerujLicznikOperacji();
        }

        /// <summary>
        /// Metoda dodajaca kolejne pojednyczne przelewy do juz istniejacej listy przelewow w celu wygenerowania stringa dla pliku z przelewami
        /// </summary>
        /// <param name="dr">Wiersz danych z DataTable dataSetu ktory musi zawierac : 
        ///1. Nr rachunku kontrahenta 2. Nr oddzialu kontrahenta 3. Nazwa oddzialu kontrahenta 4. daneKontrahenta 5. Tytuł 6. Kwota, 7.dataPlatnosci (nullable)</param>
        /// <param name="transfer">Enum typ przelewu</param>
        /// <param name="additionaInfo">Hashtable zawierajacy dodatkowe dane o przelewach</param>
        public void AddSequentiallySingleMoneyTransferOrder(DataRow dr, BankTransferFormat transfer, Hashtable additionaInfo)
        {
            if (transferOrderBuilder == null)
                transferOrderBuilder = new StringBuilder();
            switch (transfer)
            {
                case BankTransferFormat.INGBankOnLine:
                    INGBankOnLineMoneyTransfer = new INGBankOnLineMoneyTransferClass();
                    transferOrderBuilder.Append(INGBankOnLineMoneyTransfer.CreateTransfer(dr, additionaInfo).ToString());
                    break;
                case BankTransferFormat.Minibank24:
                    Minibank24MoneyTransfer = new Minibank24MoneyTransferClass();
                    transferOrderBuilder.Append(Minibank24MoneyTransfer.CreateTransfer(dr, additionaInfo).ToString());
                    break;
                case BankTransferFormat.FortisBank:
                    FortisBankMoneyTransfer = new FortisBankMoneyTransferClass();
                    transferOrderBuilder.Append(FortisBankMoneyTransfer.CreateTransfer(dr, additionaInfo).ToString());
                    break;
                case BankTransferFormat.BPHVideoTEL:

                    BPHVideoTELTransfer = new BPHVideoTELTransferClass();
                    transferOrderBuilder.Append(BPHVideoTELTransfer.CreateTransfer(dr, additionaInfo).ToString());
                    break;
                case BankTransferFormat.VideoTEL_pole12:
                    VideoTEL_pole12Transfer = new VideoTEL_pole12TransferClass();
                    transferOrderBuilder.Append(VideoTEL_pole12Transfer.CreateTransfer(dr, additionaInfo).ToString());
                    break;
                case BankTransferFormat.BPHMultiCashPRO:      
                    BPHMultiCashPROTransfer = new BPHMultiCashPROTransferClass();
                    transferOrderBuilder.Append(BPHMultiCashPROTransfer.CreateTransfer(dr, additionaInfo).ToString());
                    break;
                case BankTransferFormat.MilleniumESOBIG:
                    MilleniumESOBIGTransfer = new MilleniumESOBIGTransferClass();
                    transferOrderBuilder.Append(MilleniumESOBIGTransfer.CreateTransfer(dr, additionaInfo).ToString());
                    break;
                case BankTransferFormat.PKOBP:
                    PKOTransfer = new PKOTransferClass();
                    transferOrderBuilder.Append(PKOTransfer.CreateTransfer(dr, additionaInfo).ToString());
                    break;
                case BankTransferFormat.CUIDuszniki:
                    SETIZTransfer = new SETIZTransferClass();
                    transferOrderBuilder.Append(SETIZTransfer.CreateTransfer(dr, additionaInfo).ToString());
                    break;
                    case BankTransferFormat.SETIZHomeBanking:
                    SETIZTransfer = new SETIZTransferClass();
                    transferOrderBuilder.Append(SETIZTransfer.CreateTransfer(dr, additionaInfo).ToString());
                    break;
                default:
                    throw new TransferParamsException(" Nieznany typ przelewu!!!");
            }
        }

        /// <summary>
        /// Metoda umożliwia wygenerowanie stringu zawierającego zapis zbiorczego pliku przelewów z przelewów
        /// dodanych w sposób sekwencyjny
        /// </summary>
        public string CreateSequentialMultipleTransferOrder()
        {
            if (transferOrderBuilder == null)
            {
                throw new TransferParamsException("Lista transferów nie została zainicjowana. Spróbuj dodać najpierw dokumenty do transferu w sposób sekwencyjny.");
            }
            else
            {
                Minibank24MoneyTransferClass.zerujLicznikOperacji();
                return transferOrderBuilder.ToString();
            }
        }

        /// <summary>
        /// Metoda zwraca numer oddziału na podstawie numeru rachunku IBAN
        /// </summary>
        /// <param name="nrRachunku">Numer rachunku w postaci IBAN (26 lub 28 znaków)</param>
        /// <returns>Bezpośrednio numer oddziału banku ktorego rachunek jest sparsowany</returns>
        public static int PodajNROddzialuZIBAN(String nrRachunku)
        {
            String pom = nrRachunku.Trim().Replace(" ", "").Replace("-", "");

            // Metoda przyjmuje tylko rachunki w postaci 26 i 28 znakowej.

            if (pom.Length == 26)
                return (Convert.ToInt32(pom.Substring(2, 8)));
            else if (pom.Length == 28)
                return (Convert.ToInt32(pom.Substring(4, 8)));
            else
                throw new TransferDataException("Próba odczytania numeru oddziału banku z numeru IBAN niepoprawnej długości.\nPodany numer rachunku: " + nrRachunku);
        }
        /// <summary>
        /// Metoda szuka w stringu wejściowym podstringa mającego określoną przez parametr dlgugość 
        /// lub linii o mniejszej dłigości ale kończącej się spacją (z wcięciem o 1 znak)
        /// W efekcie w parametrze pozycjaPoczatkowa metoda zwraca indeks elementu stringa od którego należy wyszukiwać następnego podstringa 
        /// o dlugości równej podanej w argumencie
        /// </summary>
        /// <param name="sourceString">String do wyszukiania</param>
        /// <param name="pozycjaPoczatkowa">Indeks sprawdzenia stringa </param>
        /// <param name="dlugoscSzukanejLinii">Maksymalna długość wyszukanego podstringa</param>
        /// <returns>String jako fragment sourceString</returns>
        internal static string ZnajdzLinieOkreslonejDlugosci(string sourceString, ref int pozycjaPoczatkowa, int dlugoscSzukanejLinii)
        {
            int searchLength = dlugoscSzukanejLinii;          

            if (sourceString == null)
            {
                return null;
            }
            if (sourceString == "")
            {
                pozycjaPoczatkowa = -1;
                return "";
            }

            string result;
            if (sourceString.Length <= searchLength + pozycjaPoczatkowa)
            {
                result = sourceString.Substring(pozycjaPoczatkowa, sourceString.Length - pozycjaPoczatkowa);
                pozycjaPoczatkowa = -1;
                return result;
            }

            int lastSpacePosition = sourceString.LastIndexOf(" ", pozycjaPoczatkowa + searchLength, searchLength);
            if (lastSpacePosition == -1)
            {
                result = sourceString.Substring(pozycjaPoczatkowa, searchLength);
                pozycjaPoczatkowa = pozycjaPoczatkowa + searchLength;
                return result;
            }

            result = sourceString.Substring(pozycjaPoczatkowa, lastSpacePosition - pozycjaPoczatkowa);
            pozycjaPoczatkowa = lastSpacePosition + 1;

            return result;
        }
    }
}
