namespace Velletec.Library.Utils2.Calculators.Common.Algorithms
{
    /// <summary>
    /// Baza algorytmów danego typu; algorytm wybiera statyczna metoda GetAlgorithm klasy pochodnej.
    /// </summary>
    internal abstract class AlgorithmFactory<TAlgorithm, TType>
    {
    }
}
