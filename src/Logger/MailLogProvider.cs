/*
 * Sends each log event as one e-mail over SMTP. Initialize reads the provider's XML element and
 * must run before LogEvent; LoggerConfigurationReader calls it right after creating the instance.
 * LogEvent builds the body through the virtual EventToString, opens a new SmtpClient for that one
 * call and disposes it afterwards, so no connection state is kept between events. Failures come
 * out as exceptions, not as a false result, and Logger.LogEvent catches them and then counts this
 * provider as not having logged the event.
 */
using System;
using System.Xml;
using System.Net.Mail;
using System.Net;

namespace Velletec.Library.Utils2.Logger
{
    /// <summary>
    /// Klasa dostarczajaca smtp provider
    /// </summary>
    public class MailLogProvider : ILogProvider
    {
        /// <summary>
        /// Protected field _mailFrom
        /// </summary>
        protected string _mailFrom = "";

        /// <summary>
        /// Protected field _mailTo
        /// </summary>
        protected string _mailTo = "";

        /// <summary>
        /// Protected field _mailTopic
        /// </summary>
        protected string _mailTopic = "";

        /// <summary>
        /// Protected field _host
        /// </summary>
        protected string _host = "";

        /// <summary>
        /// Protected field _port
        /// </summary>
        protected int? _port = null;

        /// <summary>
        /// Protected field _credentials
        /// </summary>
        protected NetworkCredential _credentials = null;

        /// <summary>
        /// Wysyla wpis logu mailem na adres podany w konfiguracji
        /// </summary>
        /// <param name="log">Obiekt dziennika</param>
        /// <returns>true, gdy wiadomość została wysłana</returns>
        public virtual bool LogEvent(Event log)
        {
            // EventToString is virtual, so a subclass can change the mail body without touching
            // the sending steps.
            string message = EventToString(log);
            SmtpClient client = new SmtpClient();
            client.Host = _host;
            // Without a port attribute, SmtpClient keeps its own default port.
            if (_port.HasValue)
            {
                client.Port = _port.Value;
            }
            // Null unless both userName and password were configured, in which case no credentials
            // are sent.
            client.Credentials = _credentials;

            try
            {
                client.Send(_mailFrom, _mailTo, _mailTopic, message);
            }
            catch (Exception e)
            {
                // The SMTP error is kept as the inner exception; only failures inside Send are
                // wrapped, so an error from setting Host or Port above reaches the caller
                // unwrapped.
                throw (new Exception("Unable to send log email. Please make sure that provider settings are correctly definied in web.config file.", e));
            }
            finally
            {
                // Runs on success and on failure, so each call releases the client it created.
                client.Dispose();
            }

            // Reached only after Send returned, so this method never reports false.
            return true;
        }

        /// <summary>
        /// Przygotowuje konfigurację loggera oraz inicjalizuje operacje loggera.
        /// </summary>
        /// <param name="configuration">Konfiguracja loggera.</param>
        public void Initialize(System.Xml.XmlNode configuration)
        {
            // Specified is false for an attribute that exists only as a schema or DTD default, so
            // such a value does not count as configured and mailFrom is then treated as missing.
            if ((configuration.Attributes["mailFrom"] != null) && (configuration.Attributes["mailFrom"].Specified))
            {
                _mailFrom = configuration.Attributes["mailFrom"].Value;
            }
            else
            {
                throw (new Exception("Attribute mailFrom must be specified for MailLogProvider."));
            }

            if ((configuration.Attributes["mailTo"] != null) && (configuration.Attributes["mailTo"].Specified))
            {
                _mailTo = configuration.Attributes["mailTo"].Value;
            }
            else
            {
                throw (new Exception("Attribute mailTo must be specified for MailLogProvider."));
            }

            // Topic and host are optional and stay empty strings when absent.
            if ((configuration.Attributes["mailTopic"] != null) && (configuration.Attributes["mailTopic"].Specified))
            {
                _mailTopic = configuration.Attributes["mailTopic"].Value;
            }

            if ((configuration.Attributes["host"] != null) && (configuration.Attributes["host"].Specified))
            {
                _host = configuration.Attributes["host"].Value;
            }

            if ((configuration.Attributes["port"] != null) && (configuration.Attributes["port"].Specified))
            {
                // Convert.ToInt32 throws on a non-numeric value, which stops initialization of
                // this provider.
                _port = Convert.ToInt32(configuration.Attributes["port"].Value);
            }

            // Credentials are built only when both userName and password are present and
            // specified; either one alone is ignored.
            if ((configuration.Attributes["userName"] != null) && (configuration.Attributes["password"] != null)
                && (configuration.Attributes["userName"].Specified) && (configuration.Attributes["password"].Specified))
            {
                _credentials = new NetworkCredential(configuration.Attributes["userName"].Value,
                    configuration.Attributes["password"].Value);
            }
        }

        /// <summary>
        /// Zamienia obiekt klasy Event przekazany jako parametr na tekst wiadomości.
        /// Jeśli istnieje HttpContext.Current, dołącza informacje o żądaniu.
        /// DateTime.Now.ToString() + Przygotowane informacje + błąd przy pomocy log.ToString()
        /// </summary>
        /// <param name="log">Obiekt dziennika</param>
        protected virtual string EventToString(Event log)
        {
            // Local time in the current culture's format, so the layout of the stamp depends on
            // the server's culture.
            string dateTime = DateTime.Now.ToString() ;
            string rozszerzeniaInformacji = "";

            // Request details are added only while a web request is being handled; outside one the
            // body is just the time and the event text.
            if (System.Web.HttpContext.Current != null)
            {
                // Twelve arguments fill twelve space-separated placeholders; the last one, a
                // newline, ends the request line before the event text.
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

            return dateTime
                + Environment.NewLine
                + rozszerzeniaInformacji
                + log.ToString();
        }
    }
}
