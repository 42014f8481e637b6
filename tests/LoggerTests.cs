/*
 * Builds logger configurations from XML strings, logs one Error event and checks the result in
 * text files in a per-test temp folder or on a local SMTP server. Providers are tried in order
 * until one logs. A provider marked useAlways is still called after that, and its failure does not
 * make the event fail. When no provider logs, Log throws. The configuration lives in a static
 * property, so each test replaces it before logging.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using Velletec.Library.Utils2.Logger;
using Xunit;

namespace Velletec.Library.Utils2.Tests
{
    /// <summary>
    /// The configured event uses the type Error, matching the name of this enum value passed to
    /// Event.Log.
    /// </summary>
    public enum LogTypes
    {
        Error,
        Info
    }

    public class LoggerTests : IDisposable
    {
        /// <summary>
        /// A fresh folder for each test instance; Dispose deletes it with everything in it.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public LoggerTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        string FilePath(string name)
        {
            return Path.Combine(_folder, name);
        }

        string Missing
        {
            // The brak folder is never created, so a file provider pointed here fails to write.
            get { return Path.Combine(_folder, "brak", "log.txt"); }
        }

        static void Configure(string providers, string usages)
        {
            var document = new XmlDocument();
            // Comment nodes sit inside each list, so the reader meets them alongside the add and
            // provider elements.
            document.LoadXml("<Logger><LogProviders><!-- dostawcy -->" + providers + "</LogProviders><LogEvents><!-- zdarzenia --><add type=\"Error\"><!-- użycia -->" + usages + "</add></LogEvents></Logger>");
            // Set statically, so it applies to every Event.Log call until the next test replaces
            // it.
            Logger.Logger.LoggerConfiguration = (LoggerConfiguration)new LoggerConfigurationReader().Create(null, null, document.DocumentElement);
        }

        static string TextFile(string name, string path)
        {
            return "<add name=\"" + name + "\" type=\"Velletec.Library.Utils2.Logger.TextFileLogProvider\" filePath=\"" + path + "\"/>";
        }

        static string Use(string name, bool always)
        {
            return "<provider providerName=\"" + name + "\" useAlways=\"" + always.ToString().ToLower() + "\"/>";
        }

        [Fact]
        public void TextFileProvider_WritesTheEntry()
        {
            Configure(TextFile("plik", FilePath("a.txt")), Use("plik", false));

            Event.Log(LogTypes.Error, "Faktury", "Brak kontrahenta");

            string text = File.ReadAllText(FilePath("a.txt"));
            Assert.Contains("Sender: Faktury", text);
            Assert.Contains("LogType: Error", text);
            Assert.Contains("EventObject: Brak kontrahenta", text);
        }

        [Fact]
        public void NextProvider_IsUsedWhenTheFirstFails()
        {
            Configure(TextFile("zly", Missing) + TextFile("plik", FilePath("b.txt")), Use("zly", false) + Use("plik", false));

            Event.Log(LogTypes.Error, "Faktury", "Drugi");

            Assert.Contains("Drugi", File.ReadAllText(FilePath("b.txt")));
        }

        [Fact]
        public void UseAlways_CallsAProviderAfterAnotherLogged_AndItsFailureKeepsTheEvent()
        {
            Configure(TextFile("a", FilePath("a.txt")) + TextFile("b", FilePath("b.txt")) + TextFile("c", FilePath("c.txt")) + TextFile("zly", Missing),
                Use("a", false) + Use("b", false) + Use("c", true) + Use("zly", true));

            Event.Log(LogTypes.Error, "Faktury", "Zawsze");

            Assert.True(File.Exists(FilePath("a.txt")));
            // Provider a logged first, so b is skipped. c is still called because of useAlways,
            // and zly fails without the event failing.
            Assert.False(File.Exists(FilePath("b.txt")));
            Assert.Contains("Zawsze", File.ReadAllText(FilePath("c.txt")));
        }

        [Fact]
        public void NoProviderLogs_Throws()
        {
            Configure(TextFile("zly", Missing), Use("zly", false));

            var error = Assert.Throws<Exception>(() => Event.Log(LogTypes.Error, "Faktury", "Nic"));
            // The sole provider fails and there is no other, so Log throws a plain Exception.
            Assert.StartsWith("Unable to log event", error.Message);
        }

        [Fact]
        public void MailProvider_SendsTheEntryToTheSmtpServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the system pick a free port, which is released again for the SMTP server
            // to take.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var start = new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:" + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // Unbuffered output keeps what the server prints from being lost in a buffer when it
            // is killed.
            start.EnvironmentVariables["PYTHONUNBUFFERED"] = "1";
            using (var server = Process.Start(start))
            {
                try
                {
                    WaitForPort(port);
                    Configure("<add name=\"mail\" type=\"Velletec.Library.Utils2.Logger.MailLogProvider\" mailFrom=\"logger@example.com\" mailTo=\"admin@example.com\" mailTopic=\"Błąd aplikacji\" host=\"127.0.0.1\" port=\"" + port + "\"/>",
                        Use("mail", false));

                    Event.Log(LogTypes.Error, "Faktury", "Awaria wydruku");
                }
                finally
                {
                    server.Kill();
                }
                // Reading after Kill collects everything the server printed, which the test
                // expects to include the recipient and the body of the mail.
                string received = server.StandardOutput.ReadToEnd();
                Assert.Contains("admin@example.com", received);
                Assert.Contains("Awaria wydruku", received);
            }
        }

        static void WaitForPort(int port)
        {
            // Up to 100 attempts 100 ms apart, about ten seconds, until the server accepts a
            // connection.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (var client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, port);
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("SMTP server did not start on port " + port);
        }
    }
}
