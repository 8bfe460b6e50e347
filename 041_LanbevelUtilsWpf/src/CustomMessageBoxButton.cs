using System.Windows;

namespace Lanbevel.Utils.Wpf
{
    /// <summary>
    ///   Represents a button in a <see cref="CustomMessageBox" />
    /// </summary>
    public class CustomMessageBoxButton
    {
        /// <summary>
        /// Leaves ButtonText and ResultValue null.
        /// </summary>
        public CustomMessageBoxButton()
        {
        }

        public CustomMessageBoxButton(string buttonText)
        {
            ButtonText = buttonText;
        }

        public CustomMessageBoxButton(string buttonText, object resultValue)
        {
            ButtonText = buttonText;
            ResultValue = resultValue;
        }

        public virtual string ButtonText { get; }

        public object ResultValue { get; protected set; }

        /// <summary>
        /// Example: ButtonText "OK" gives "Lanbevel_Utils_Wpf_CustomMessageBoxButton_OK". A null
        /// text leaves the id ending in the underscore.
        /// </summary>
        public virtual string AutomationId { get { return string.Format(@"Lanbevel_Utils_Wpf_CustomMessageBoxButton_{0}", ButtonText); } }
    }
}
