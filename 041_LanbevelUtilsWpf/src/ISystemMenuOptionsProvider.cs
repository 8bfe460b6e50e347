/*
 * Contract for supplying a SystemMenuOptions value when asked for one.
 */
namespace Lanbevel.Utils.Wpf
{
    public interface ISystemMenuOptionsProvider
    {
        SystemMenuOptions GetSystemMenuOptions();
    }
}
