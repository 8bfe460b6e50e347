using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Lanbevel.Utils.Wpf.ExtensionMethods;

namespace Lanbevel.Utils.Wpf
{
  /// <summary>
  /// Provides a <see cref="DataTemplateSelector"/> for
  /// the <see cref="HelpViewer"/>, which determines the
  /// correct <see cref="DataTemplate"/> based on the
  /// <see cref="HelpType"/> property of it.
  /// </summary>
  /// <remarks>
  /// The <c>GetTemplate</c>-methods return the <c>null</c>-reference
  /// in case if an invalid type is specified. In this case the
  /// <see cref="ContentControl"/> will find the matching <c>DataType</c>.
  /// </remarks>
  public class HelpTemplateSelector : DataTemplateSelector
  {
    public DataTemplate GifTemplate { get; set; }
    public DataTemplate HtmlTemplate { get; set; }
    public DataTemplate ImageTemplate { get; set; }
    public DataTemplate PdfTemplate { get; set; }
    public DataTemplate TextFileTemplate { get; set; }
    public DataTemplate TextTemplate { get; set; }
    public DataTemplate UrlTemplate { get; set; }
    public DataTemplate XamlTemplate { get; set; }
    public DataTemplate XpsTemplate { get; set; }
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      // This assumes the container sits inside a HelpViewer; without one, helpViewer is null and
      // the switch below throws.
      var helpViewer = container.TryFindParent<HelpViewer>();
      DataTemplate returnTemplate = null;
      switch (helpViewer.RawHelpType)
      {
        case HelpType.Text:
          returnTemplate = TextTemplate;
          break;
        case HelpType.File:
          if (!String.IsNullOrEmpty(helpViewer.RawHelp))
          {
            // The extension is compared in upper case, so ".Png" and ".PNG" both pick the image
            // template; unlisted extensions fall through to the base selector.
            switch (Path.GetExtension(helpViewer.RawHelp).ToUpperInvariant())
            {
              case ".PNG":
              case ".JPG":
              case ".JPEG":
              case ".BMP":
                returnTemplate = ImageTemplate;
                break;
              case ".GIF":
                returnTemplate = GifTemplate;
                break;
              case ".HTML":
              case ".HTM":
                returnTemplate = HtmlTemplate;
                break;
              case ".TXT":
                returnTemplate = TextFileTemplate;
                break;
              case ".PDF":
                returnTemplate = PdfTemplate;
                break;
              case ".XPS":
                returnTemplate = XpsTemplate;
                break;
              case ".XAML":
                returnTemplate = XamlTemplate;
                break;
            }
          }
          break;
        case HelpType.Html:
          returnTemplate = UrlTemplate; 
          break;
        default:
          break;
      }
      // A null result defers to the base selector, which lets the ContentControl find a template
      // by DataType.
      return returnTemplate ?? base.SelectTemplate(item, container);
    }
  }
}
