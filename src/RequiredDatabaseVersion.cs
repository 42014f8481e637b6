using System;

namespace Velletec.Library.Utils2
{
    /// <summary>
    /// Atrybut określający wersję bazy danych, z którą kompatybilna ma być aplikacja.
    /// Idea opracowywania oprogramowania Velletec NET polega na wymuszeniu aktualizacji bazy danych przy każdej
    /// zmianie wymagań na bazę danych, a co za tym się idzie wystąpieniu nieprawidłowego działania
    /// aplikacji z wersjami bazy danych, które nie są kompatybilne z wersją aplikacji.
    /// 
    /// W ten sposób nie będziemy dokonywali zmian w aplikacji dedykowanej dla wersji produkcyjnej,
    /// jesli nie będziemy chcieli zmienic wymagań co do bazy danych.
    /// Wszędzie, gdzie pojawi się wymuszenie kompatybilności z określoną wersją aplikacji będziemy zmienialiśmy rówież
    /// ten atrybut. Co spowoduje, że aplikacja nie uruchomi się na bazie danych w niewłaściwej wersji.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class RequiredDatabaseVersion : Attribute
    {
        private int _databaseVersion;
        /// <summary>
        /// Konstruktor, który automatycznie ustawia wersję bazy danych.
        /// </summary>
        public RequiredDatabaseVersion(int databaseVersion)
        {
            _databaseVersion = databaseVersion;
        }
        /// <summary>
        /// Oczekiwana wersja bazy danych.
        /// </summary>
        public int DatabaseVersion
        {
            get { return _databaseVersion; }
            set { _databaseVersion = value; }
        }
        /// <summary>
        /// Pobiera informacje o wymaganej przez aktualnie wykonywany plik wersji bazy danych.
        /// Musi to być plik wykonywalny (.exe)
        /// </summary>
        public static int GetRequiredDatabaseVersion()
        {
          System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();
          return GetRequiredDatabaseVersionFromAssembly(assembly);
        }

        /// <summary>
        /// Pobiera informacje o wymaganej przez dany plik wykonywalny wersji bazy danych.
        /// </summary>
        /// <param name="exeFilePath">Plik wykonywalny, z którego mają być pobrane informacje o wymaganej wersji bazy danych.</param>
        public static int GetRequiredDatabaseVersionFromExeFile(string exeFilePath)
        {
          System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFile(exeFilePath);
          return GetRequiredDatabaseVersionFromAssembly(assembly);
        }

        /// <summary>
        /// Pobiera atrybut wymaganej wersji bazy danych dla danego Assembly.
        /// </summary>
        /// <param name="assembly">Assembly aplikacji.</param>
        /// <returns>Wymagana wersja bazy danych.</returns>
        public static int GetRequiredDatabaseVersionFromAssembly(System.Reflection.Assembly assembly)
        {
            RequiredDatabaseVersion attribute = (RequiredDatabaseVersion) 
                Attribute.GetCustomAttribute(assembly, typeof(RequiredDatabaseVersion));

            if (attribute == null)
            {
                throw new Exception("'RequiredDatabaseVersion' attribute isn't specified.");
            }

            return attribute.DatabaseVersion;
        }
    }
}
