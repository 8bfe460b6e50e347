/*
 * Callback contract for objects told that settings have changed.
 */
namespace Lanbevel.Communication.Configuration
{
    public interface ISettingsChangeListener
    {
        void OnSettingsChanged();
    }
}
