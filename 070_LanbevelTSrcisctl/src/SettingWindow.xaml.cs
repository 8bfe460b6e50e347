using System.Windows.Controls;
using Lanbevel.Support.Metro.Styles;

namespace Lanbevel.TS.rcis_ctl
{
    /// <summary>
    /// The settings flyout, bound to Settings.Data; the chosen accent and theme style the whole
    /// application.
    /// </summary>
    public partial class SettingWindow : UserControl
    {
        private static bool accentsAdded = false;

        public SettingWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Applies the accent and theme of the settings.
        /// </summary>
        public void UpdateStyle()
        {
            if (!accentsAdded)
            {
                Styles.AddLanbevelAccents();
                accentsAdded = true;
                comboBoxAccent.ItemsSource = Styles.GetAccents();
                comboBoxTheme.ItemsSource = Styles.GetThemes();
            }
            Styles.ApplyStyleToApplication(Settings.Data.Accent, Settings.Data.Theme);
        }

        private void ComboBoxStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The binding has written the choice to the settings already.
            if (IsLoaded)
            {
                UpdateStyle();
            }
        }
    }
}
