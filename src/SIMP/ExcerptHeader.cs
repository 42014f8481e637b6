using System;

namespace Velletec.Library.Utils2.SIMP
{
    /// <summary>
    /// Stanowi nagłówek wyciągu.
    /// </summary>
    public class ExcerptHeader
    {
        /// <summary>
        /// Data utworzenia.
        /// </summary>
        public DateTime? CreationDate { get; set; }
        /// <summary>
        /// Główny numer rachunku do którego odnosi się wyciąg.
        /// </summary>
        public string GeneralAccountNumber { get; set; }
    }
}
