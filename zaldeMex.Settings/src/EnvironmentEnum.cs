/*
 * Names two environments, Live and Demo, numbered zero and one by default.
 */
namespace zaldeMex.Settings
{
    public enum EnvironmentEnum
    {
        Live,
        Demo
    }
}
