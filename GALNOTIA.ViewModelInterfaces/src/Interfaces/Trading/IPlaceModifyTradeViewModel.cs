/*
 * Declares one parameterless callback, OnAutoCancelToggled, with no return value.
 */
namespace GALNOTIA.ViewModelInterfaces.Interfaces.Trading
{
    public interface IPlaceModifyTradeViewModel
    {
        void OnAutoCancelToggled();
    }
}
