using System;
using System.Xml;
using System.IO;
using System.Threading;

namespace Velletec.Library.Utils2.Logger
{
    /// <summary>
    /// Klasa dostarcza provider dla operacji logu wpisujac wiadomosci w pliku.
    /// </summary>
    public class TextFileLogProvider : ILogProvider
    {
        /// <summary>
        /// Protected field _filePath
        /// </summary>
        protected string _filePath = "";

        /// <summary>
        /// Dopisuje wpis do pliku. W razie bledu ponawia probe do trzech razy z krotka przerwa.
        /// Do konwersji uzywa metody EventToString.
        /// </summary>
        /// <param name="log">Obiekt dziennika</param>
        /// <returns>true, gdy wpis zostal zapisany</returns> 
        public virtual bool LogEvent(Event log)
        {
            string message = EventToString(log);

            for (int i = 1; i <= 3; i++)
            {
                try
                {
                    File.AppendAllText(_filePath, message);
                    return true;
                }
                catch (Exception)
                {
                    Thread.Sleep(i * 10);
                }
            }

            return false;
        }

        /// <summary>
        /// Inicjalizuje provider dla pliku przekazanego w configuration
        /// </summary>
        /// <param name="configuration">Plik konfiguracyjny typu xml</param>
        public virtual void Initialize(System.Xml.XmlNode configuration)
        {
            if ((configuration.Attributes["filePath"] != null) && (configuration.Attributes["filePath"].Specified))
            {
                Initialize(configuration.Attributes["filePath"].Value);
            }
            else
            {
                throw (new Exception("Attribute filePath must be specified for TextFileLogProvider."));
            }
        }

        /// <summary>
        /// Przypisuje wartość argumentu filePath do prywatnego pola _filePath.
        /// Sprawdza czy uzywa HttpContext.Current i przypisuje wartość uzyskaną z argumentu.
        /// </summary>
        /// <param name="filePath">Ścieżka do pliku.</param>
        public virtual void Initialize(string filePath)
        {
            _filePath = filePath;

            if ((_filePath.StartsWith("~")) && (System.Web.HttpContext.Current != null))
            {
                _filePath = System.Web.HttpContext.Current.Server.MapPath(_filePath);
            }
        }

        /// <summary>
        /// Zamienia obiekt klasy Event przekazany jako parametr na tekst wpisu.
        /// Jeśli istnieje HttpContext.Current, dołącza informacje o żądaniu.
        /// Łączy DateTime, informacje o przegladarce, oraz metode ToString()
        /// </summary>
        /// <param name="log">Obiekt dziennika</param>
        protected virtual string EventToString(Event log)
        {
            string dateTime = DateTime.Now.ToString();
            string rozszerzeniaInformacji = "";

            if (System.Web.HttpContext.Current != null)
            {
                rozszerzeniaInformacji = String.Format(
                    "{0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11}",
                    "Browser :", System.Web.HttpContext.Current.Request.Browser.Browser,
                    System.Web.HttpContext.Current.Request.Browser.Version,
                    "Platform :", System.Web.HttpContext.Current.Request.Browser.Platform,
                    "UserHost :", System.Web.HttpContext.Current.Request.UserHostAddress,
                    "UserAgent :", System.Web.HttpContext.Current.Request.UserAgent,
                    "Url :", System.Web.HttpContext.Current.Request.Url.ToString(),
                    Environment.NewLine
                    );
            }

            return dateTime + Environment.NewLine
                    + rozszerzeniaInformacji
                    + log.ToString() + Environment.NewLine + Environment.NewLine;
        }
    }
}
