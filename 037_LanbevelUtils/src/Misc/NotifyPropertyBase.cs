using System.ComponentModel;

namespace Lanbevel.Utils.Misc
{
    /// <summary>
    /// Base for classes that tell bound views about changed properties.
    /// </summary>
    public abstract class NotifyPropertyBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
