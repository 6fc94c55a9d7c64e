using System;

namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Represents an expert advisor running on a chart
    /// </summary>
    public interface IExpertAdvisor : IManageableObject, ICloneable
    {
        string Id { get; }

        /// <summary>
        /// Names the advisor's code, the same for all its instances and across rebuilds.
        /// </summary>
        string Token { get; }

        bool IsSupportNewQuotes { get; }

        void SetCore(ICore core);

        void SetChart(IChart chart);

        bool BaseInit();

        void BaseStart();

        void BaseDeInit(int reason);

        void NewQuoteIncome();

        void UpdateProperties(IExpertAdvisor expertAdvisor);
    }
}
