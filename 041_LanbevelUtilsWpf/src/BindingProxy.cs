/*
 * Freezable that carries one bindable object in Data, so a value bound where a data context exists
 * can be reached elsewhere through a resource reference.
 */
using System.Windows;

namespace Lanbevel.Utils.Wpf
{
  public class BindingProxy : Freezable
  {
    #region Fields and Props
    public static readonly DependencyProperty DataProperty =
        DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));
    public object Data
    {
      get { return GetValue(DataProperty); }
      set { SetValue(DataProperty, value);}
    }
    #endregion


    #region methods
    /// <summary>
    /// Freezable needs this factory for cloning; it returns a new, empty proxy.
    /// </summary>
    protected override Freezable CreateInstanceCore()
    {
      return new BindingProxy();
    }
    #endregion
  }
}
