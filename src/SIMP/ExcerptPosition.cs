using System;

namespace Velletec.Library.Utils2.SIMP
{
    /// <summary>
    /// Pozycja wyciągu.
    /// </summary>
    public class ExcerptPosition
    {
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="type">Typ operacji.</param>
        public ExcerptPosition(Types type)
        {
            this.Type = type;
        }
        /// <summary>
        /// Typ operacji (uznanie, obciążenie).
        /// </summary>
        public Types Type { get; private set; }
        /// <summary>
        /// Numer rachunku.
        /// </summary>
        public string AccountNumber { get; set; }
        /// <summary>
        /// Numer referencyjny.
        /// </summary>
        public string ReferenceNumber { get; set; }
        /// <summary>
        /// Numer rachunku kontrahenta.
        /// </summary>
        public string ContributerAccountNumber { get; set; }
        /// <summary>
        /// Nazwa kontrahenta, wiersze 1-4.
        /// </summary>
        public string ContributerName_1 { get; set; }
        public string ContributerName_2 { get; set; }
        public string ContributerName_3 { get; set; }
        public string ContributerName_4 { get; set; }
        /// <summary>
        /// Tytuł, wiersze 1-4.
        /// </summary>
        public string Title_1 { get; set; }
        public string Title_2 { get; set; }
        public string Title_3 { get; set; }
        public string Title_4 { get; set; }
        /// <summary>
        /// Kwota.
        /// </summary>
        public decimal? Amount { get; set; }
        /// <summary>
        /// Data uznania.
        /// </summary>
        public DateTime? DateOfRecognition { get; set; }
        /// <summary>
        /// Data obciążenia.
        /// </summary>
        public DateTime? DateOfDebiting { get; set; }
    }
}
