using System;
using System.ComponentModel;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.UserCode
{
    /// <summary>
    /// Base of the user's expert advisors. Start runs once when the advisor is added and again on
    /// every new quote.
    /// </summary>
    public abstract class ExpertAdvisorBase : UserCodeBase, IExpertAdvisor
    {
        private readonly object _sync = new object();

        protected ExpertAdvisorBase()
        {
            Id = Guid.NewGuid().ToString("N");
            IsSupportNewQuotes = true;
        }

        [Browsable(false)]
        public string Id { get; private set; }

        [Browsable(false)]
        public string Token
        {
            get { return GetType().FullName; }
        }

        [Browsable(false)]
        public bool IsSupportNewQuotes { get; protected set; }

        public void BaseStart()
        {
            NewQuoteIncome();
        }

        /// <summary>
        /// Quotes arrive on worker threads; one Start runs at a time.
        /// </summary>
        public void NewQuoteIncome()
        {
            lock (_sync)
            {
                RefreshRates();
                Start();
            }
        }

        public void UpdateProperties(IExpertAdvisor expertAdvisor)
        {
            CopyUserProperties(expertAdvisor);
        }

        /// <summary>
        /// The copy keeps the Id, so it can replace this instance on the chart.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
