using System;

namespace Velletec.Library.Utils2
{
    /// <summary>
    /// Atrybut okreĹlajÄcy wersjÄ bazy danych, z którÄ kompatybilna ma byÄ aplikacja.
    /// Idea opracowywania oprogramowania Velletec NET polega na wymuszeniu aktualizacji bazy danych przy ka¿dejak
    /// zmianie wymagaĹ na bazÄ danych, a co za tym siÄ idzie wystÄpieniu nieprawidłowego dziaĹania
    /// aplikacji z wersjami bazy danych, które nie sÄ kompatybilne z wersjÄ aplikacji.
    /// 
    /// W ten sposób nie bÄdziemy dokonywali zmian w aplikacji dedykowanej dla wersji produkcyjnej,
    /// jesli nie bÄdziemy chcieli zmienic wymagaĹ co do bazy danych.
    /// Wszędzie, gdzie pojawi siÄ wymuszenie kompatybilnoĹci z okreĹlonÄ wersjÄ aplikacji bÄdziemy zmienialiĹmy rówież
    /// ten atrybut. Co spowoduje, ¿e aplikacja nie uruchomi siÄ na bazie danych w niewłaĹciwej wersji.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class RequiredDatabaseVersion : Attribute
    {
        private int _databaseVersion;
        /// <summary>
        /// Konstruktor, który automatycznie ustawia wersjÄ bazy danych.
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
        /// Musi to byÄ plik wykonywalny (.exe)
        /// </summary>
        public static int GetRequiredDatabaseVersion()
        {
          System.Reflection.Assembly fileInfo = System.Reflection.Assembly.GetEntryAssembly();
          return GetRequiredDatabaseVersionFromAssembly(fileInfo);
        }

        /// <summary>
        /// Pobiera informacje o wymaganej przez dany plik wykonywalny wersji bazy danych.
        /// </summary>
        /// <param name="exeFilePath">Plik wykonywalny, z którego mają być pobrane informacje o wymaganej wersji bazy danych.</param>
        public static int GetRequiredDatabaseVersionFromExeFile(string exeFilePath)
        {
          System.Reflection.Assembly fileInfo = System.Reflection.Assembly.LoadFile(exeFilePath);
          return GetRequiredDatabaseVersionFromAssembly(fileInfo);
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
