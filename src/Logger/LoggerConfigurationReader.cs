using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Xml;

namespace Velletec.Library.Utils2.Logger
{
    /// <summary>
    /// Klasa służąca do konfigurowania połączeń z loggerem.
    /// </summary>
    public class LoggerConfigurationReader : IConfigurationSectionHandler
    {
        /// <summary>
        /// Metoda ta odczytuje przygotowaną konfigurację, i w oparciu o nią przygotowuje klasę konfiguracji loggera.
        /// </summary>
        /// <param name="parent">Nie ma znaczenia</param>
        /// <param name="configContext">Nie ma znaczenia</param>
        /// <param name="section">Przekazana konfiguracja</param>
        /// <returns>Skonfigurowaną instancję klasy LoggerConfiguration.</returns> 
        public object Create(object parent, object configContext, XmlNode section)
        {
            LoggerConfiguration configuration = new LoggerConfiguration();
            XmlNode providers = section.SelectSingleNode("LogProviders");

            foreach (XmlNode provider in providers.ChildNodes)
            {
                if (provider.NodeType != XmlNodeType.Element) continue;
                string providerName = provider.Attributes["name"].Value;
                string providerType = provider.Attributes["type"].Value;
                configuration.Providers[providerName] = GetLogProviderInstance(providerType, provider);
            }

            XmlNode events = section.SelectSingleNode("LogEvents");
            foreach (XmlNode logEvent in events.ChildNodes)
            {
                if (logEvent.NodeType != XmlNodeType.Element) continue;
                string logType = logEvent.Attributes["type"].Value;
                var providerUsages = new List<LogProviderUsage>();

                foreach (XmlNode p in logEvent.ChildNodes)
                {
                    if (p.NodeType != XmlNodeType.Element) continue;
                    string providerName = p.Attributes["providerName"].Value;
                    bool usedAlways = false;

                    try
                    {
                        usedAlways = Convert.ToBoolean(p.Attributes["useAlways"].Value);
                    }
                    catch { }

                    providerUsages.Add(new LogProviderUsage(configuration.Providers[providerName], usedAlways));
                }

                configuration.LogEvents.Add(logType, providerUsages);
            }

            return configuration;
        }

        /// <summary>
        /// Metoda znajdujaca token klasy dostarczyciela (providera) loger'u w skladzi aktualnej Assembly. (jednej z używanych.)
        /// </summary>
        /// <param name="logProviderType">Provider typowo dostarczany przez tą samą Assembly co moduł logujący.</param>
        /// <param name="providerConfigurationNode">Inicjalizacja i konfiguracja modułu logującego.</param>
        /// <returns>Skonfigurowaną instancję klasy typu ILogProvider.</returns> 
        protected ILogProvider GetLogProviderInstance(string logProviderType, XmlNode providerConfigurationNode)
        {
            Assembly currAssembly = Assembly.GetExecutingAssembly();
            Type foundType = currAssembly.GetType(logProviderType);
            if (foundType != null)
            {
                return GetLogProviderInstance(foundType, providerConfigurationNode);
            }

            foreach (Assembly assembly in Logger.ProviderAssemblyList)
            {
                foundType = assembly.GetType(logProviderType);
                if (foundType != null)
                {
                    return GetLogProviderInstance(foundType, providerConfigurationNode);
                }

                foreach (AssemblyName aname in assembly.GetReferencedAssemblies())
                {
                    foundType = Assembly.Load(aname).GetType(logProviderType);
                    if (foundType != null)
                    {
                        return GetLogProviderInstance(foundType, providerConfigurationNode);
                    }
                }
            }

            throw new Exception("LogProvider: " + logProviderType + " could not be found.");
        }

        /// <summary>
        /// Metoda inicjalizujaca operacje loger'a
        /// </summary>
        /// <param name="logProviderType">Provider typowo dostarczany przez tą samą Assembly co moduł logujący.</param>
        /// <param name="providerConfigurationNode">Inicjalizacja i konfiguracja modułu logującego.</param>
        /// <returns>Skonfigurowaną instancję klasy typu ILogProvider.</returns> 
        protected ILogProvider GetLogProviderInstance(Type logProviderType, XmlNode providerConfigurationNode)
        {
            ILogProvider providerInstance = (ILogProvider)Activator.CreateInstance(logProviderType);
            providerInstance.Initialize(providerConfigurationNode);
            return providerInstance;
        }
    }
}
