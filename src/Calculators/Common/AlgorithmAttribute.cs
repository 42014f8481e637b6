using System;

namespace Velletec.Library.Utils2.Calculators.Common
{
    /// <summary>
    /// Oznacza klasę algorytmu typem (wartością enuma), dla którego jest przeznaczona.
    /// Algorytm wybierają słowniki klas abstrakcyjnych.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal class AlgorithmAttribute : Attribute
    {
        public AlgorithmAttribute(object type)
        {
        }
    }
}
