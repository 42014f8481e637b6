using System;

namespace Velletec.Library.Utils2.SIMP.Readers
{
    /// <summary>
    /// Generyczny czytnik pliku.
    /// </summary>
    public abstract class AbstractReader : IDisposable
    {
        private Excerpt _excerpt;

        /// <summary>
        /// Inicjalizacja czytnika.
        /// W ramach metody powinien nastąpić odczyt źródła danych i przypisanie wyniku do właściwości <see cref="Excerpt"/>.
        /// </summary>
        /// <param name="excerptFilePath">Ścieżka do pliku.</param>
        public abstract void Initialize(string excerptFilePath); 
        /// <summary>
        /// Właściwa zawartość czytnika - wyciąg.
        /// </summary>
        public Excerpt Excerpt {
            get { return _excerpt; }
            protected set { _excerpt = value; }
        }

        /// <summary>
        /// Metoda zamykająca i zwalniająca obiekt.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
