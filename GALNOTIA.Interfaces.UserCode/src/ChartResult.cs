namespace GALNOTIA.Interfaces.UserCode
{
    public class ChartResult<T>
    {
        public RunTimeErrors? RunTimeErrors { get; set; }

        public T Value { get; set; }

        /// <summary>
        /// A null error and NO_ERROR both mean success.
        /// </summary>
        public bool HasError
        {
            get { return RunTimeErrors != null && RunTimeErrors.Value != Interfaces.UserCode.RunTimeErrors.NO_ERROR; }
        }
    }
}
