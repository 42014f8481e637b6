using System;
using System.Reflection;

namespace Velletec.Library.Utils2
{
    /// <summary>
    /// Statyczna klasa zarządzająca pośrednio Assembly
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// Metoda tworzy "instancję" obiektu reprezentujacego typ np. Type() {Name="string" FullName="System.String"} dokładając mu parametrów
        /// </summary>
        /// <param name="typeOfObject">Typ tworzony</param>
        /// <param name="parameters">Parametry przekazane</param>
        /// <returns>Nowa instancjaz dokończonego obiektu typu Type()</returns> 
        public static object GetObjectInstance(Type typeOfObject, params object[] parameters)
        {
            Type[] types = new Type[parameters.Length];

            for (int pos = 0; pos < parameters.Length; pos++)
            {
                types[pos] = parameters[pos].GetType();
            }

            ConstructorInfo ctor = typeOfObject.GetConstructor(types);
            return ctor.Invoke(parameters);
        }

        /// <summary>
        /// Metoda ExecuteMethod wykonuje dynamiczną metodę niezależną od zewnętrznego typu danych
        /// </summary>
        /// <param name="instance">"Instancja" obiektu reprezentującego typ np. Type() {Name="string" FullName="System.String"}</param>
        /// <param name="methodName">Nazwa metody</param>
        /// <param name="parameters">Parametry metody</param>
        /// <returns>Wynik wykonania metody</returns> 
        public static object ExecuteMethod(object instance, string methodName, params object[] parameters)
        {
            Type[] types = new Type[parameters.Length];

            for (int pos = 0; pos < parameters.Length; pos++)
            {
                types[pos] = parameters[pos].GetType();
            }

            MethodInfo method = instance.GetType().GetMethod(methodName, types);
            return method.Invoke(instance, parameters);
        }

        /// <summary>
        /// Metoda tworzy punkt dostępu do właściwości danych i przypisuje jej procedurę get.
        /// </summary>
        /// <param name="instance">"Instancja" Obiektu na którym zostanie wykonana metoda GetValue</param>
        /// <param name="propertyName">Nazwa "właściwości"</param>
        /// <returns>Wartość właściwości wykonanej przy pomocy metody GetValue</returns> 
        public static object GetPropertyValue(object instance, string propertyName)
        {
            PropertyInfo pi = instance.GetType().GetProperty(propertyName);
            return pi.GetValue(instance, null);
        }

        /// <summary>
        /// Metoda tworzy punkt dostępu do właściwości danych i przypisuje jej procedurę set.
        /// </summary>
        /// <param name="instance">"Instancja" Obiektu na którym zostanie wykonana metoda SetValue</param>
        /// <param name="propertyName">Nazwa "właściwości".</param>
        ///  <param name="value">Wartość przekazana do właściwości za pomocą metody SetValue</param>
        public static void SetPropertyValue(object instance, string propertyName, object value)
        {
            PropertyInfo pi = instance.GetType().GetProperty(propertyName);
            pi.SetValue(instance, value, null);
        }
    }
}
