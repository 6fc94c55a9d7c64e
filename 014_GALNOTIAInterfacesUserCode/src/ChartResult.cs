namespace GALNOTIA.Interfaces.UserCode
{
    public class ChartResult<T>
    {
        public RunTimeErrors? RunTimeErrors { get; set; }

        public T Value { get; set; }

        /// <summary>
        /// A null error and ERR_NO_MQLERROR both mean success.
        /// </summary>
        public bool HasError
        {
            get { return RunTimeErrors != null && RunTimeErrors.Value != Interfaces.UserCode.RunTimeErrors.ERR_NO_MQLERROR; }
        }
    }
}
