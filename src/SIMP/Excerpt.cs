using System.Collections.Generic;

namespace Velletec.Library.Utils2.SIMP
{
    /// <summary>
    /// Wyciąg z rachunku.
    /// </summary>
    public class Excerpt
    {
        /// <summary>
        /// Konstruktor.
        /// </summary>
        public Excerpt()
        {
            this.Positions = new List<ExcerptPosition>();
            this.LinesWithErrors = new List<string>();
            this.Header = new ExcerptHeader();
        }
        /// <summary>
        /// Nagłówek wyciągu.
        /// </summary>
        public ExcerptHeader Header { get; set; }
        /// <summary>
        /// Pozycje na wyciągu.
        /// </summary>
        public List<ExcerptPosition> Positions { get; private set; }
        /// <summary>
        /// Linie z błędami w pliku.
        /// </summary>
        public List<string> LinesWithErrors { get; private set; }
    }
}
