/*
 * A WPF dialog that shows a message, an optional image and a row of result buttons, and returns
 * the value of the button that was clicked. The static ShowDialog builds the window, fills Buttons
 * from shared predefined button instances for the requested MessageBoxButton kind, and picks a
 * default button only if that button is present. It then shows the window modally and topmost. The
 * command handler stores the clicked button's ResultValue in Result and closes the window. Focus
 * moves to the default button when that property changes and each time the window is activated. A
 * nested converter maps the image enum to bitmap icons.
 */
using System.Linq;
using System.Windows.Input;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Wpf.ExtensionMethods;
using DevExpress.Xpf.Core;

namespace Lanbevel.Utils.Wpf
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Media.Imaging;
	using System;

	using MultiLang = Lanbevel.MultiLanguage.MultiLang;

	/// <summary>
	/// Interaction logic for CustomMessageBox.xaml
	/// </summary>
	public partial class CustomMessageBox
	{
		public CustomMessageBox()
		{
			InitializeComponent();

			// ButtonsProperty is registered without a default value, so each window creates its
			// own collection here; ShowDialog then adds buttons to it.
			this.Buttons = new System.Collections.ObjectModel.ObservableCollection<CustomMessageBoxButton>();
			// Focus is applied again on every activation, because the buttons' item containers may
			// not exist yet when DefaultMessageBoxButton is first set.
			this.Activated += CustomMessageBoxActivated;
		}

		public static IValueConverter ImageToImageSourceConverter
		{
			// The converter is created on the first read and the same instance is returned by
			// every later read.
			get { return imageToImageSourceConverter ?? (imageToImageSourceConverter = new ImageToImageSourceConverterImpl()); }
		}

		public System.Collections.ObjectModel.ObservableCollection<CustomMessageBoxButton> Buttons
		{
			get { return (System.Collections.ObjectModel.ObservableCollection<CustomMessageBoxButton>)this.GetValue(ButtonsProperty); }
			set { this.SetValue(ButtonsProperty, value); }
		}

		public CustomMessageBoxButton DefaultMessageBoxButton
		{
			get { return (CustomMessageBoxButton)this.GetValue(DefaultMessageBoxButtonProperty); }
			set { this.SetValue(DefaultMessageBoxButtonProperty, value); }
		}

		public MessageBoxImage MessageBoxImage
		{
			get { return (MessageBoxImage)this.GetValue(MessageBoxImageProperty); }
			set { this.SetValue(MessageBoxImageProperty, value); }
		}

		/// <summary>
		/// A value that represents the result of the <see cref="CustomMessageBox"/>.
		/// </summary>
		public object Result { get; private set; }

		public string Text
		{
			get { return (string)this.GetValue(TextProperty); }
			set { this.SetValue(TextProperty, value); }
		}

		public static MessageBoxResult ShowDialog(string textKey, string titleKey, MessageBoxButton buttons, MessageBoxImage image = MessageBoxImage.None,
		                                          MessageBoxResult defaultButton = MessageBoxResult.None, bool useKeysAsText = true, Window owner = null,
		                                          bool useAppIcon = true, string uid = null)
		{
			// When useKeysAsText is true, both strings are shown exactly as passed; otherwise they
			// are looked up through MultiLang.Text. A null or whitespace uid falls back to an id
			// derived from the image.
			var mbx = new CustomMessageBox() {
				Title = useKeysAsText ? titleKey : MultiLang.Text(titleKey),
				Text = useKeysAsText ? textKey : MultiLang.Text(textKey),
				WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner,
				MessageBoxImage = image,
				Owner = owner,
				Uid = string.IsNullOrWhiteSpace(uid) ? CustomMessageBoxId.FromImage(image) : uid
			};

			// Without an owner, the dialog takes the main window's icon unless useAppIcon is
			// false.
			if(owner == null && useAppIcon)
			{
				mbx.Icon = Application.Current.MainWindow.Icon;
			}

			owner.Do(o => mbx.Icon = o.Icon);

			// Each entry maps a MessageBoxButton value to its ordered buttons, and at most one
			// entry matches. For example, YesNoCancel adds Yes, No and Cancel in that order. A
			// value with no entry adds no buttons.
			new[]
			{
				new {ButtonType = MessageBoxButton.OK,						//defines a button type
					 Buttons = new[]{OkButton} },							//buttons of that type
				new {ButtonType = MessageBoxButton.OKCancel,
					 Buttons = new[]{OkButton, CancelButton} },
				new {ButtonType = MessageBoxButton.YesNo,
					 Buttons = new[]{YesButton, NoButton} },
				new {ButtonType = MessageBoxButton.YesNoCancel,
					 Buttons = new[]{YesButton, NoButton, CancelButton} }
			}.Where(x => buttons == x.ButtonType).Select(x => x.Buttons).ForEach(x => x.ForEach(mbx.Buttons.Add));

			// The default is set only when the requested result's button is actually in the
			// dialog. For example, an OK-only box asked for a Yes default matches nothing, so
			// DefaultMessageBoxButton stays null. MessageBoxResult.None never matches.
			new[] {
				new {Result = MessageBoxResult.OK, Button = OkButton},
				new {Result = MessageBoxResult.Cancel, Button = CancelButton},
				new {Result = MessageBoxResult.No, Button = NoButton},
				new {Result = MessageBoxResult.Yes, Button = YesButton}
			}.SingleOrDefault(x => defaultButton == x.Result && mbx.Buttons.Contains(x.Button)).Do(defaultButtonPair => mbx.DefaultMessageBoxButton = defaultButtonPair.Button);

			mbx.Topmost = true;
			// Blocks until the window closes.
			mbx.ShowDialog();

			// Result stays null if the window closes without a button click, and that case is
			// reported as None.
			return (MessageBoxResult)(mbx.Result ?? MessageBoxResult.None);
		}

		private static void DefaultMessageBoxButtonChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// Null values are ignored. SetFocusTo also returns quietly while the item containers
			// are not yet generated.
			if(e.NewValue != null)
			{
				(sender as CustomMessageBox)?.SetFocusTo(e.NewValue as CustomMessageBoxButton);
			}
		}

		private void ClickedButtonCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// The button command can always run.
			e.CanExecute = true;
		}

		private void ClickedButtonCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			// Result is taken from the clicked Button's Tag. It is assigned before Close so that
			// ShowDialog can read it once the modal loop returns.
			e.OriginalSource.DoAs<object, Button>(button =>
			{
				button.Tag.DoAs<object, CustomMessageBoxButton>(result =>
				{
					this.Result = result.ResultValue;
					this.Close();
				});
			});
		}

		private void CustomMessageBoxActivated(object sender, EventArgs e)
		{
			// Covers windows created without ShowDialog, which sets Uid itself.
			this.Uid = string.IsNullOrWhiteSpace(this.Uid) ? CustomMessageBoxId.FromImage(this.MessageBoxImage) : this.Uid;
			this.SetFocusTo(this.DefaultMessageBoxButton);
		}

		private void SetFocusTo(CustomMessageBoxButton button)
		{
			if(button != null)
			{
				// ContainerFromItem returns null until the list box has generated a container for
				// the item.
				var container = this.buttonListbox.ItemContainerGenerator.ContainerFromItem(button) as ListBoxItem;

				if(container == null)
				{
					return;
				}

				// Each item container is expected to hold at most one Button, because
				// SingleOrDefault throws if it finds more.
				var theButton = container.FindVisualChildren<Button>().SingleOrDefault();
				theButton?.Focus();
			}
		}

		/// <summary>
		/// A converter implementation.
		/// </summary>
		private class ImageToImageSourceConverterImpl : IValueConverter
		{
			/// <summary>
			/// Pack URI folder of the icons inside the assembly that defines DXWindow.
			/// </summary>
			private static readonly string BasePath = $"pack://application:,,,/{typeof(DXWindow).Assembly.GetName().Name};component/Core/Window/Icons/";

			public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			{
				// A value that cannot be unboxed to MessageBoxImage falls back to None, which
				// yields no image.
				MessageBoxImage image = MessageBoxImage.None;

				try
				{
					image = (MessageBoxImage)value;
				}
				catch
				{ /* ignore all */
				}

				string imagePath;

				// Warning, Information, Error and Stop are aliases of these four enum values, so
				// they map the same way. Any other value returns null.
				switch(image)
				{
					case MessageBoxImage.Question:
						imagePath = "Question_48x48.png";
						break;
					case MessageBoxImage.Exclamation:
						imagePath = "Warning_48x48.png";
						break;
					case MessageBoxImage.Asterisk:
						imagePath = "Information_48x48.png";
						break;
					case MessageBoxImage.Hand:
						imagePath = "Error_48x48.png";
						break;
					default:
						return null;
				}

				return new BitmapImage(new Uri(BasePath + imagePath, System.UriKind.RelativeOrAbsolute));
			}

			public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			{
				// The converter is one-way only.
				throw new NotSupportedException();
			}
		}

		//Routing command for the library usage
		public static readonly RoutedUICommand ButtonClickedCommand = new RoutedUICommand("Button clicked command.", "ButtonClickedCommand", typeof(CustomMessageBox));

		/// <summary>
		/// No default value is registered, so the constructor supplies the collection.
		/// </summary>
		public static readonly DependencyProperty ButtonsProperty = DependencyProperty.Register("Buttons", typeof(System.Collections.ObjectModel.ObservableCollection<CustomMessageBoxButton>), typeof(CustomMessageBox));

		//Predefined MessageBoxResult buttons
		public static readonly CustomMessageBoxButton CancelButton = new MultilangMessageBoxButton("Global_Cancel", MessageBoxResult.Cancel);
		/// <summary>
		/// The change callback moves keyboard focus to the newly chosen default button.
		/// </summary>
		public static readonly DependencyProperty DefaultMessageBoxButtonProperty = DependencyProperty.Register("DefaultMessageBoxButton", typeof(CustomMessageBoxButton), typeof(CustomMessageBox), new UIPropertyMetadata(DefaultMessageBoxButtonChanged));

		public static readonly DependencyProperty MessageBoxImageProperty = DependencyProperty.Register("MessageBoxImage", typeof(MessageBoxImage), typeof(CustomMessageBox), new UIPropertyMetadata(MessageBoxImage.None));
		/// <summary>
		/// These predefined buttons are shared static instances. ShowDialog relies on reference
		/// equality when it checks Contains.
		/// </summary>
		public static readonly CustomMessageBoxButton NoButton = new MultilangMessageBoxButton("Global_No", MessageBoxResult.No);

		public static readonly CustomMessageBoxButton OkButton = new MultilangMessageBoxButton("Global_WpfOk", MessageBoxResult.OK);

		//Text property
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(CustomMessageBox), new UIPropertyMetadata(null));

		//Predefined MessageBoxResult buttons
		public static readonly CustomMessageBoxButton YesButton = new MultilangMessageBoxButton("Global_Yes", MessageBoxResult.Yes);
		/// <summary>
		/// Backing field for the lazily created converter.
		/// </summary>
		private static IValueConverter imageToImageSourceConverter;
	}
}
