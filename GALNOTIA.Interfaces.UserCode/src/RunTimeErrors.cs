namespace GALNOTIA.Interfaces.UserCode
{
    /// <summary>
    /// Errors the chart functions return to user code
    /// </summary>
    public enum RunTimeErrors
    {
        /// <summary>
        /// Only NO_ERROR has a set value. The rest count up from 1 in declaration order, so
        /// inserting a member renumbers every member after it.
        /// </summary>
        NO_ERROR = 0,
        CHART_ERROR,
        ERR_INVALID_OBJECT_PROPERTY_FOR_GETTING,
        ERR_UNKNOWN_SYMBOL,
        INCORRECT_OBJECT_POINT_INDEX,
        OBJECT_ALREADY_EXIST,
        OBJECT_DOES_NOT_EXIST,
        OBJSP_INVALID_INDEX,
        SUB_WINDOW_NUMBER_OUT_OF_RANGE,
        WRONG_STRING_PARAMETER,
        WRONG_VALUE_OF_OBJECT_TYPE_ID,
        WrongPrice,
        wrongFunctionParameter
    }
}
