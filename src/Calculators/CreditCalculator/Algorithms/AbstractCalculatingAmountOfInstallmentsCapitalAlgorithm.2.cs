using Velletec.Library.Utils2.Calculators.Common;
using Velletec.Library.Utils2.Calculators.Common.Algorithms;

namespace Velletec.Library.Utils2.Calculators.CreditCalculator.Algorithms
{
    abstract class AbstractCalculatingAmountOfInstallmentsCapitalAlgorithm : AlgoritmFactory<AbstractCalculatingAmountOfInstallmentsCapitalAlgorithm, InstallmentTypes>
    {
        public abstract void CalculateAmountOfInstallmentsCapital(CreditSchedule creditSchedule, Rates rates);
    }
}
