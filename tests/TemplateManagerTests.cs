/*
 * Exercises the static TemplateManager with an in-memory template provider and an XML marker map.
 * Raw templates are looked up by type and subtype, and markers are mapped to properties of a data
 * object. The tests check the filled text, the marker values and the write-back through
 * SetTemplate. Provider and mapper are static settings, so every test calls Setup first to install
 * fresh ones.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Velletec.Library.Utils2.TemplateManager;
using Xunit;

namespace Velletec.Library.Utils2.Tests
{
    /// <summary>
    /// Data object whose Number and Total fill the markers. The utility tests also use it for
    /// reflection calls.
    /// </summary>
    public class Invoice
    {
        public string Number { get; set; }
        public decimal Total { get; set; }
    }

    public class TemplateManagerTests
    {
        /// <summary>
        /// Keys raw templates by the type's short Name plus subType, so "Invoicemail" belongs to
        /// Invoice with subtype mail. A missing key throws KeyNotFoundException from the dictionary
        /// indexer.
        /// </summary>
        class DictionaryProvider : ITemplateProvider
        {
            public readonly Dictionary<string, string> Templates = new Dictionary<string, string>();
            readonly bool _readOnly;

            public DictionaryProvider(bool readOnly)
            {
                _readOnly = readOnly;
            }

            /// <summary>
            /// Fixed at construction and reported to the manager, which decides from it whether
            /// SetTemplate writes back.
            /// </summary>
            public bool ReadOnly
            {
                get { return _readOnly; }
            }

            public string GetRawTemplate(Type dataObjectType, string subType)
            {
                return Templates[dataObjectType.Name + subType];
            }

            public void SetRawTemplate(Type dataObjectType, string subType, string rawTemplate)
            {
                Templates[dataObjectType.Name + subType] = rawTemplate;
            }
        }

        /// <summary>
        /// Each template element gives a full type name and subtype, and maps marker text to a
        /// property name. The second template names Fake yet is filled from an Invoice below, so
        /// properties are read from the data object passed in.
        /// </summary>
        const string Map = @"<map>
  <!-- szablony faktur -->
  <template type=""Velletec.Library.Utils2.Tests.Invoice"" subType=""mail"">
    <marker name=""{Numer}"" description=""Numer faktury"" propertyName=""Number""/>
    <marker name=""{Kwota ogółem}"" description=""Kwota"" propertyName=""Total""/>
  </template>
  <template type=""Velletec.Library.Utils2.TemplateManager.Fake"" subType=""stopka"">
    <marker name=""{Numer}"" description=""Numer faktury"" propertyName=""Number""/>
  </template>
</map>";

        static readonly Invoice Invoice = new Invoice { Number = "FV/7/2024", Total = 12.5m };

        static DictionaryProvider Setup(bool readOnly)
        {
            var provider = new DictionaryProvider(readOnly);
            // The Total marker appears three times: with a numeric character reference, with a
            // named HTML entity and in plain text. All three are expected to be filled, so markers
            // are matched after entity decoding.
            provider.Templates["Invoicemail"] = "Faktura {Numer}: {Kwota og&#243;łem} / {Kwota og&oacute;łem} / {Kwota ogółem}";
            provider.Templates["Fakestopka"] = "Dotyczy {Numer}";
            var map = new XmlDocument();
            map.LoadXml(Map);
            // Both settings are static and shared across tests, so each test replaces them here
            // before calling the manager.
            TemplateManager.TemplateManager.TemplateProvider = provider;
            TemplateManager.TemplateManager.TemplateMapper = XmlTemplateMapper.Create(map);
            return provider;
        }

        [Fact]
        public void GetFilledTemplate_FillsMarkersFromProperties()
        {
            Setup(true);

            string filled = TemplateManager.TemplateManager.GetFilledTemplate(typeof(Invoice), "mail", Invoice);

            // The expected amounts are built by string concatenation, which formats the decimal
            // with the current culture, so the expectation follows whatever culture the test
            // thread has.
            Assert.Equal("Faktura FV/7/2024: " + Invoice.Total + " / " + Invoice.Total + " / " + Invoice.Total, filled);
            Assert.Equal("Dotyczy FV/7/2024", TemplateManager.TemplateManager.GetFilledTemplate(typeof(Fake), "stopka", Invoice));
            // Property values are HTML-escaped when inserted: <, > and & become entities.
            Assert.Equal("Dotyczy &lt;b&gt;FV&lt;/b&gt; &amp; co", TemplateManager.TemplateManager.GetFilledTemplate(typeof(Fake), "stopka", new Invoice { Number = "<b>FV</b> & co" }));
        }

        [Fact]
        public void GetTemplate_ThenFillTemplate()
        {
            Setup(true);

            Template template = TemplateManager.TemplateManager.GetTemplate(typeof(Invoice), "mail");

            // GetTemplate returns markers without values, and FillTemplate fills them from the
            // object. Asking the mapper with a data object marks every marker as having a value.
            Assert.All(template.TemplateMarkerList, m => Assert.False(m.WithValue));
            Assert.Equal("Faktura FV/7/2024: " + Invoice.Total + " / " + Invoice.Total + " / " + Invoice.Total,
                TemplateManager.TemplateManager.FillTemplate(template, Invoice));
            Assert.All(TemplateManager.TemplateManager.TemplateMapper.GetTemplateMarkers(typeof(Invoice), "mail", Invoice), m => Assert.True(m.WithValue));
        }

        [Fact]
        public void SetTemplate_HandsTheRawTemplateToAWritableProvider()
        {
            // Runs once with a writable and once with a read-only provider. Only the writable one
            // receives the new raw template. The read-only one stays unchanged and no exception is
            // raised.
            foreach (bool readOnly in new[] { false, true })
            {
                var provider = Setup(readOnly);
                Template template = TemplateManager.TemplateManager.GetTemplate(typeof(Invoice), "mail");
                template.RawTemplate = "Nowa {Numer}";

                TemplateManager.TemplateManager.SetTemplate(template);

                Assert.Equal(!readOnly, provider.Templates["Invoicemail"] == "Nowa {Numer}");
            }
        }
    }
}
