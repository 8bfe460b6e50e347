/*
 * A XAML markup extension that loads the assembly named by its second argument and hands it,
 * together with the path, to ToLocalUri to produce the resource value.
 */
using System;
using System.Reflection;
using System.Windows.Markup;
using Lanbevel.Utils.ExtensionMethods;

namespace Lanbevel.Utils.Wpf
{
  /// <summary>
  /// Prodives a robust way for specifying style sources.
  /// </summary>
  public class ExternalResource : MarkupExtension
  {
    private readonly string path;
    private readonly string assemblyName;

    public ExternalResource( string path, string assemblyName )
    {
      this.path = path;
      this.assemblyName = assemblyName;
    }
    public override object ProvideValue( IServiceProvider serviceProvider )
    {
      // The assembly is loaded on every evaluation, so a wrong assembly name fails here, when the
      // XAML is evaluated.
      return this.path.ToLocalUri( Assembly.Load( this.assemblyName ) );
    }
  }
}
