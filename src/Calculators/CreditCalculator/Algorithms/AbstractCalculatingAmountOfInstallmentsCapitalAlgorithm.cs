/*
 * Maps each installment type to the class that computes the capital part of the installments and
 * returns an instance of that class. Two types are mapped, decreasing and equal, and any other
 * value throws. Subclasses do the work in CalculateAmountOfInstallmentsCapital, given a schedule
 * and its rates.
 */
using System;
using System.Collections.Generic;
using Velletec.Library.Utils2.Calculators.Common;
using Velletec.Library.Utils2.Calculators.Common.Algorithms;

namespace Velletec.Library.Utils2.Calculators.CreditCalculator.Algorithms
{
    internal abstract class AbstractCalculatingAmountOfInstallmentsCapitalAlgorithm : AlgorithmFactory<AbstractCalculatingAmountOfInstallmentsCapitalAlgorithm, InstallmentTypes>
    {
        private static Dictionary<InstallmentTypes, Type> _calculatingAmountOfInstallmentsCapitalAlgorithms;

        /// <summary>
        /// The static constructor fills the map once, before the first GetAlgorithm call.
        /// </summary>
        static AbstractCalculatingAmountOfInstallmentsCapitalAlgorithm()
        {
            _calculatingAmountOfInstallmentsCapitalAlgorithms = new Dictionary<InstallmentTypes, Type>();
            _calculatingAmountOfInstallmentsCapitalAlgorithms.Add(InstallmentTypes.Decreasing, typeof(DecreasingInstallmentsAlgorithm));
            _calculatingAmountOfInstallmentsCapitalAlgorithms.Add(InstallmentTypes.Equal, typeof(EqualInstallmentsAlgorithm));
        }

        public static AbstractCalculatingAmountOfInstallmentsCapitalAlgorithm GetAlgorithm(InstallmentTypes installmentType)
        {
            if (!_calculatingAmountOfInstallmentsCapitalAlgorithms.ContainsKey(installmentType))
            {
                throw new Exception("brak algorytmu do naliczania tego typu rat");
            }

            // Only the Type is stored. The object is made by ReflectionHelper.GetObjectInstance
            // each time this method is called.
            return ((AbstractCalculatingAmountOfInstallmentsCapitalAlgorithm)ReflectionHelper.GetObjectInstance(_calculatingAmountOfInstallmentsCapitalAlgorithms[installmentType]));
        }

        public abstract void CalculateAmountOfInstallmentsCapital(CreditSchedule creditSchedule, Rates rates);
    }
}
