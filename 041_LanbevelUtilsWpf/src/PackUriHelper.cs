/*
 * Makes sure the pack URI scheme is registered; when it is not, an Application is supplied through
 * Recover, because constructing a WPF Application registers it.
 */
using System;
using System.Windows;
using Lanbevel.Utils.ExtensionMethods;

namespace Lanbevel.Utils.Wpf
{
  public static class PackUriHelper
  {
    const string UriSchemePack = "pack";

    public static void EnsurePackIsKnownUri( )
    {
      if ( !UriParser.IsKnownScheme( UriSchemePack ) )
      {
        System.Windows.Application.Current.Recover( () => new System.Windows.Application() );
      }
    }
  }
}
