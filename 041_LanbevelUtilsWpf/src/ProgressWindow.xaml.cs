/*
 * A DevExpress progress window whose logo, text, range and button visibility are all dependency
 * properties, so a caller can bind or set them. The logo defaults to an AppLogo.png resource in
 * the entry assembly, or null when that image cannot be loaded. The window's own close button has
 * no accessible template part, so it is found by name and collapsed or shown. This happens both on
 * Loaded and whenever ShowCloseWindowButton changes. Closing is cancelled unless
 * ApplicationCommands.Close can execute on the window, so a CommandBinding decides whether the
 * user may close it.
 */
namespace Lanbevel.Utils.Wpf
{
    using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Lanbevel.Utils.ExtensionMethods;
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Core.Native;

    public partial class ProgressWindow: DXWindow
    {
        /// <summary>
        /// The default comes from reading AppLogo once, when this static field is initialized, so
        /// every instance without its own value shares one image.
        /// </summary>
        public static readonly DependencyProperty ApplicationLogoProperty = DependencyProperty.Register(nameof(ApplicationLogo), typeof(ImageSource), typeof(ProgressWindow), new UIPropertyMetadata(AppLogo));
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register(nameof(Description), typeof(string), typeof(ProgressWindow), new UIPropertyMetadata(null));
        public static readonly DependencyProperty IsIndeterminateProperty = DependencyProperty.Register(nameof(IsIndeterminate), typeof(bool), typeof(ProgressWindow), new UIPropertyMetadata(false));
        /// <summary>
        /// The range defaults to 0–100.
        /// </summary>
        public static readonly DependencyProperty ProgressMaximumProperty = DependencyProperty.Register(nameof(ProgressMaximum), typeof(double), typeof(ProgressWindow), new UIPropertyMetadata(100.0d));
        public static readonly DependencyProperty ProgressMinimumProperty = DependencyProperty.Register(nameof(ProgressMinimum), typeof(double), typeof(ProgressWindow), new UIPropertyMetadata(0.0d));
        public static readonly DependencyProperty ProgressTextProperty = DependencyProperty.Register(nameof(ProgressText), typeof(string), typeof(ProgressWindow), new UIPropertyMetadata(null));
        /// <summary>
        /// ProgressValue defaults to 100, so the bar shows full until a caller sets a value.
        /// </summary>
        public static readonly DependencyProperty ProgressValueProperty = DependencyProperty.Register(nameof(ProgressValue), typeof(double), typeof(ProgressWindow), new UIPropertyMetadata(100.0d));
        public static readonly DependencyProperty ShowCancelButtonProperty = DependencyProperty.Register(nameof(ShowCancelButton), typeof(bool), typeof(ProgressWindow), new UIPropertyMetadata(true));
        /// <summary>
        /// The change callback only covers later changes; the Loaded handler covers the initial
        /// value, because the template's close button may not exist before the window loads.
        /// </summary>
        public static readonly DependencyProperty ShowCloseWindowButtonProperty = DependencyProperty.Register(nameof(ShowCloseWindowButton), typeof(bool), typeof(ProgressWindow), new UIPropertyMetadata(true, ShowCloseWindowButtonPropertyChangedCallback));

        public ProgressWindow() =>
            this.InitializeComponent();

        public ImageSource ApplicationLogo
        {
            get
            {
                return (ImageSource)this.GetValue(ApplicationLogoProperty);
            }

            set
            {
                this.SetValue(ApplicationLogoProperty, value);
            }
        }

        public string Description
        {
            get
            {
                return (string)this.GetValue(DescriptionProperty);
            }

            set
            {
                this.SetValue(DescriptionProperty, value);
            }
        }

        public bool IsIndeterminate
        {
            get
            {
                return (bool)this.GetValue(IsIndeterminateProperty);
            }

            set
            {
                this.SetValue(IsIndeterminateProperty, value);
            }
        }

        public double ProgressMaximum
        {
            get
            {
                return (double)this.GetValue(ProgressMaximumProperty);
            }

            set
            {
                this.SetValue(ProgressMaximumProperty, value);
            }
        }

        public double ProgressMinimum
        {
            get
            {
                return (double)this.GetValue(ProgressMinimumProperty);
            }

            set
            {
                this.SetValue(ProgressMinimumProperty, value);
            }
        }

        public string ProgressText
        {
            get
            {
                return (string)this.GetValue(ProgressTextProperty);
            }

            set
            {
                this.SetValue(ProgressTextProperty, value);
            }
        }

        public double ProgressValue
        {
            get
            {
                return (double)this.GetValue(ProgressValueProperty);
            }

            set
            {
                this.SetValue(ProgressValueProperty, value);
            }
        }

        public bool ShowCancelButton
        {
            get
            {
                return (bool)this.GetValue(ShowCancelButtonProperty);
            }

            set
            {
                this.SetValue(ShowCancelButtonProperty, value);
            }
        }

        public bool ShowCloseWindowButton
        {
            get
            {
                return (bool)this.GetValue(ShowCloseWindowButtonProperty);
            }

            set
            {
                this.SetValue(ShowCloseWindowButtonProperty, value);
            }
        }

        private static ImageSource AppLogo
        {
            get
            {
                try
                {
                    return new BitmapImage(
                        new Uri($"pack://application:,,,/{Assembly.GetEntryAssembly().GetName().Name};component/Resources/AppLogo.png"))
                    {
                        DecodePixelHeight = 50,
                        CreateOptions = BitmapCreateOptions.PreservePixelFormat
                    };
                }
                catch
                {
                    // Any failure gives a null logo instead of failing the type's static setup.
                    // Causes include a missing resource or a null entry assembly, which throws
                    // when GetName is called.
                    return null;
                }
            }
        }

        /// <summary>
        /// The as-cast with ?. ignores any sender that is not a ProgressWindow; NewValue is the
        /// bool just set.
        /// </summary>
        private static void ShowCloseWindowButtonPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs eventArgs) =>
            (sender as ProgressWindow)?.SetCloseWindowButtonVisibility((bool)eventArgs.NewValue);

        /// <summary>
        /// With no command binding handling Close, RoutedCommand.CanExecute returns false, so the
        /// window refuses to close.
        /// </summary>
        private void ProgressWindowClosing(object sender, System.ComponentModel.CancelEventArgs e) =>
            e.Cancel = !(ApplicationCommands.Close.CanExecute(null, this));

        private void ProgressWindowLoaded(object sender, RoutedEventArgs e) =>
            this.SetCloseWindowButtonVisibility(this.ShowCloseWindowButton);

        /// <summary>
        /// Searches the window's visual tree for an element named PART_CloseButton; when one is
        /// found it is shown, or collapsed so it takes no layout space.
        /// </summary>
        private void SetCloseWindowButtonVisibility(bool isVisible) =>
            LayoutHelper
                .FindElement(
                this,
                frameworkElement =>
                (frameworkElement != null) && (frameworkElement.Name == "PART_CloseButton")) // DevExpress.Xpf.Core.Theme.PART_CloseButton not accessible, https://www.devexpress.com/Support/Center/Question/Details/B183484
                .Do(closeButton => closeButton.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed);
    }
}
