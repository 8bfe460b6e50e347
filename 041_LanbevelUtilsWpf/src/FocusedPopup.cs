/*
 * A popup whose child is a BalloonContentControl and which is open exactly while its Target has
 * keyboard focus within. The balloon's content comes from a MultiLanguageBinding on its
 * DataContext, built from the key and parameters properties and rebuilt whenever either changes.
 * The balloon's IsOpen is bound two-way to the popup's IsOpen. On Loaded, and whenever Target is
 * set, the popup subscribes to the target's IsKeyboardFocusWithinChanged and syncs IsOpen;
 * Unloaded removes that handler.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Wpf.MultiLanguage;

namespace Lanbevel.Utils.Wpf
{
  public class FocusedPopup : Popup
  {
    /// <summary>
    /// Changing the key rebuilds the content binding through PopupContentChanged.
    /// </summary>
    public static readonly DependencyProperty PopupContentMultiLangKeyProperty =
      DependencyProperty.Register( "PopupContentMultiLangKey", typeof( string ), typeof( FocusedPopup ),
        new UIPropertyMetadata( "KeyToggledPopup_CapsLockBalloon_Text", PopupContentChanged ) );

    /// <summary>
    /// The parameters share the same change handler as the key, so either change rebinds the
    /// content.
    /// </summary>
    public static readonly DependencyProperty PopupContentMultiLangParametersProperty =
      DependencyProperty.Register( "PopupContentMultiLangParameters", typeof( string[] ), typeof( FocusedPopup ),
        new UIPropertyMetadata( new string[0], PopupContentChanged ) );

    /// <summary>
    /// Setting Target subscribes to the new element's focus changes at once, without waiting for
    /// Loaded.
    /// </summary>
    public static readonly DependencyProperty TargetProperty =
      DependencyProperty.Register( "Target", typeof( UIElement ), typeof( FocusedPopup ),
        new UIPropertyMetadata( null, TargetPropertyChanged ) );

    private readonly BalloonContentControl balloon;

    public FocusedPopup()
    {
      this.balloon = new BalloonContentControl();

      // data context has to be set first in case a multilanguage parameter key binding uses binding source: DataContext
      this.balloon.SetBinding( FrameworkElement.DataContextProperty, new MultiLanguageBinding( PopupContentMultiLangKey )
      {
        MultiLangParameters = PopupContentMultiLangParameters,
      } );

      this.Child = this.balloon;

      AllowsTransparency = true;
      // StaysOpen keeps outside clicks from closing the popup, so only the focus logic drives
      // IsOpen.
      StaysOpen = true;

      // Two-way with PropertyChanged, so closing the balloon closes the popup immediately, and the
      // reverse.
      this.balloon.SetBinding( BalloonContentControl.IsOpenProperty, new Binding( "IsOpen" )
      {
        Mode = BindingMode.TwoWay,
        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
        Source = this,
      } );

      this.Loaded += UserControlLoaded;
      this.Unloaded += UserControlUnloaded;
    }

    public string PopupContentMultiLangKey
    {
      get { return (string)GetValue( PopupContentMultiLangKeyProperty ); }
      set { SetValue( PopupContentMultiLangKeyProperty, value ); }
    }

    public string[] PopupContentMultiLangParameters
    {
      get { return (string[])GetValue( PopupContentMultiLangParametersProperty ); }
      set { SetValue( PopupContentMultiLangParametersProperty, value ); }
    }

    public UIElement Target
    {
      get { return GetValue( TargetProperty ) as UIElement; }
      set { SetValue( TargetProperty, value ); }
    }

    /// <summary>
    /// False while Target is null; derived classes can override the opening rule.
    /// </summary>
    protected virtual bool ShouldBeOpen => Target != null && Target.IsKeyboardFocusWithin;

    private static void PopupContentChanged( DependencyObject source, DependencyPropertyChangedEventArgs e )
    {
      // DoAs acts only when the source is a FocusedPopup. The binding receives the key as a
      // constructor value, so it is cleared and rebuilt rather than updated.
      source.DoAs<object, FocusedPopup>( fp => fp.balloon.Do( b =>
      {
        BindingOperations.ClearBinding( b, FrameworkElement.DataContextProperty );

        b.SetBinding( FrameworkElement.DataContextProperty, new MultiLanguageBinding( fp.PopupContentMultiLangKey )
        {
          MultiLangParameters = fp.PopupContentMultiLangParameters
        } );
      } ) );
    }

    private static void TargetPropertyChanged( DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs )
    {
      dependencyObject.DoAs<object, FocusedPopup>( fp =>
      {
        // Reuses the Loaded handler to subscribe to the new target and sync IsOpen right away.
        fp.UserControlLoaded( null, null );
      } );
    }

    private void PlacementTargetIsKeyboardFocusWithinChanged( object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs )
    {
      this.IsOpen = ShouldBeOpen;
    }

    private void UserControlLoaded( object sender, RoutedEventArgs e )
    {
      Target.Do( t => t.IsKeyboardFocusWithinChanged += PlacementTargetIsKeyboardFocusWithinChanged );

      this.IsOpen = ShouldBeOpen;
    }

    private void UserControlUnloaded( object sender, RoutedEventArgs routedEventArgs )
    {
      // Detaches only from the element that is Target at unload time.
      Target.Do( t => t.IsKeyboardFocusWithinChanged -= PlacementTargetIsKeyboardFocusWithinChanged );
    }
  }
}
