/*
 * Carries the outcome of a trade request as a success flag with error text. The generic form also
 * returns a value of type T.
 */
namespace GALNOTIA.IBroker
{
    public class TradeResult
    {
        private bool isSuccess;
        private string error;
        public bool IsSuccess
        {
            get { return isSuccess; }
            set { isSuccess = value; }
        }

        public string Error
        {
            get { return error; }
            set { error = value; }
        }
    }

    public class TradeResult<T> : TradeResult
    {
        /// <summary>
        /// Stays default(T) until set, so check IsSuccess before using Value.
        /// </summary>
        private T _value;

        public T Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
