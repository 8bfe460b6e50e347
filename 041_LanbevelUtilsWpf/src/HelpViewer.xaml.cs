using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Navigation;
using System.Windows.Xps.Packaging;
using System.Xml.Linq;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Utils.Misc;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting.Native;
using JetBrains.Annotations;

namespace Lanbevel.Utils.Wpf
{
    /// <summary>
    /// Interaction logic for HelpViewer.xaml
    /// </summary>
    public partial class HelpViewer : INotifyPropertyChanged
    {
        /// <summary>
        /// There is no change callback, so setting HelpFile directly does not renew the PDF wrapper
        /// page.
        /// </summary>
        public static readonly DependencyProperty HelpFileProperty =
            DependencyProperty.Register(
                "HelpFile",
                typeof (string),
                typeof (HelpViewer),
                new UIPropertyMetadata((PropertyChangedCallback) null));

        /// <summary>
        /// Changing HelpString resolves a new HelpFile. RawHelp, RawHelpType, RawActivated and
        /// Variables all feed HelpString, so a change to any of them sets off the whole chain.
        /// </summary>
        public static readonly DependencyProperty HelpStringProperty =
            DependencyProperty.Register(
                "HelpString",
                typeof (string),
                typeof (HelpViewer),
                new UIPropertyMetadata(null,
                                       (
                                           (
                                               sender,
                                               e) => (sender as HelpViewer).RefreshHelpFile())));

        /// <summary>
        /// The default of true, together with the File default of RawHelpType, means a plain name
        /// in HelpString is resolved through ResourceProvider without further setup.
        /// </summary>
        public static readonly DependencyProperty RawActivatedProperty =
            DependencyProperty.Register(
                "RawActivated",
                typeof (bool),
                typeof (HelpViewer),
                new UIPropertyMetadata(BooleanBoxes.True,
                                       (
                                           (
                                               sender,
                                               e) => (sender as HelpViewer).RefreshHelpString())));

        public static readonly DependencyProperty RawHelpProperty =
            DependencyProperty.Register(
                "RawHelp",
                typeof (string),
                typeof (HelpViewer),
                new UIPropertyMetadata(null,
                                       (
                                           (
                                               sender,
                                               e) => (sender as HelpViewer).RefreshHelpString())));

        public static readonly DependencyProperty RawHelpTypeProperty =
            DependencyProperty.Register(
                "RawHelpType",
                typeof (HelpType),
                typeof (HelpViewer),
                new UIPropertyMetadata(HelpType.File,
                                       (
                                           (
                                               sender,
                                               e) => (sender as HelpViewer).RefreshHelpString())));

        public static readonly DependencyProperty VariablesProperty =
            DependencyProperty.Register(
                "Variables",
                typeof (object),
                typeof (HelpViewer),
                new UIPropertyMetadata((object) null,
                                       (
                                           (
                                               sender,
                                               e) => (sender as HelpViewer).RefreshHelpString())));

        /// <summary>
        /// Same extensions as SupportPrintingFileTypes. They are matched case-sensitively against
        /// the end of HelpFile.
        /// </summary>
        private static readonly string[] PrintPreviewSupportedFileTypes = new[]
        {
            ".png",
            ".jpeg",
            ".jpg",
            ".bmp",
            ".txt",
            ".gif"
        };

        [NotNull]
        private static DataTemplateSelector helpTemplateSelector;

        [NotNull]
        private static IMultiValueConverter listToFirstElementConverter;

        [CanBeNull]
        private string pdfHelpFile;

        private static readonly string[] SupportPrintingFileTypes = new[]
        {
            ".png",
            ".jpeg",
            ".jpg",
            ".bmp",
            ".gif",
            ".txt"
        };

        private class DefaultVariablesHandler : IVariablesHandler
        {
            [NotNull]
            public string TransformParameters(string rawHelp,
                                              object variables)
            {
                return rawHelp;
            }
        }

        /// <summary>
        /// One-way only: a null or empty value array yields null, and ConvertBack always throws.
        /// </summary>
        private class ListToFirstElementConverterImpl : IMultiValueConverter
        {
            public object Convert(object[] values,
                                  Type targetType,
                                  object parameter,
                                  CultureInfo culture)
            {
                if (values == null || (values.Length == 0))
                {
                    return null;
                }

                return values[0];
            }

            public object[] ConvertBack(object value,
                                        [CanBeNull] Type[] targetTypes,
                                        object parameter,
                                        [CanBeNull] CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpViewer"/> class.
        /// </summary>
        public HelpViewer()
        {
            InitializeComponent();

            // Caps the control at the primary screen size so large content cannot grow it beyond
            // the screen.
            MaxHeight = SystemParameters.PrimaryScreenHeight;
            MaxWidth = SystemParameters.PrimaryScreenWidth;

            // The default handler returns RawHelp unchanged, so HelpString equals RawHelp until
            // another handler is set.
            VariablesHandler = new DefaultVariablesHandler();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="HelpViewer"/> class.
        /// </summary>
        ~HelpViewer()
        {
            // Removes the temporary wrapper page when the control is collected.
            PdfCleanup();
        }

        /// <summary>
        /// Occurs when the navigation fails.
        /// </summary>
        [CanBeNull]
        [PublicAPI]
        public event EventHandler<EventArgs> NavigationError;

        /// <summary>
        /// Gets the help pages template selector.
        /// </summary>
        [NotNull]
        [PublicAPI]
        public static DataTemplateSelector HelpTemplateSelector
        {
            // Created on first read and shared by all instances. The XAML reaches it through
            // x:Static.
            get { return helpTemplateSelector ?? (helpTemplateSelector = new HelpTemplateSelector()); }
        }

        /// <summary>
        /// Gets the list to first element converter.
        /// </summary>
        [NotNull]
        [PublicAPI]
        public static IMultiValueConverter ListToFirstElementConverter
        {
            get { return listToFirstElementConverter ?? (listToFirstElementConverter = new ListToFirstElementConverterImpl()); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can print the document.
        /// </summary>
        /// <value>
        /// <c>True</c> if this instance can print the document; otherwise, <c>false</c>.
        /// </value>
        [PublicAPI]
        public bool CanPrintDocument
        {
            get
            {
                if (string.IsNullOrEmpty(HelpFile))
                {
                    return false;
                }

                // EndsWith with InvariantCulture is case-sensitive, so "help.PNG" does not count
                // as printable, while GetPrintingTemplate matches upper-cased extensions.
                return
                    SupportPrintingFileTypes.Any(
                        prev =>
                        !string.IsNullOrEmpty(HelpFile) && HelpFile.EndsWith(prev,
                                                                             StringComparison.
                                                                                 InvariantCulture));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can show print preview.
        /// </summary>
        /// <value>
        /// <c>True</c> if this instance can show print preview; otherwise, <c>false</c>.
        /// </value>
        [PublicAPI]
        public bool CanShowPrintPreview
        {
            get
            {
                return
                    PrintPreviewSupportedFileTypes.Any(
                        prev =>
                        !string.IsNullOrEmpty(HelpFile) && HelpFile.EndsWith(prev,
                                                                             StringComparison.InvariantCulture));
            }
        }

        /// <summary>
        /// Gets or sets the help file.
        /// </summary>
        /// <value>
        /// The help file.
        /// </value>
        [PublicAPI]
        public string HelpFile
        {
            get { return (string) GetValue(HelpFileProperty); }
            set { SetValue(HelpFileProperty, value); }
        }

        /// <summary>
        /// Gets the help file content.
        /// </summary>
        /// <value>
        /// The help file content.
        /// </value>
        [CanBeNull]
        [PublicAPI]
        public string HelpFileContent
        {
            get
            {
                // The file is read on every access, using the system ANSI code page. The result is
                // null when HelpFile is null or the file does not exist.
                if (HelpFile != null && File.Exists(HelpFile))
                {
                    return File.ReadAllText(HelpFile, Encoding.Default);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the help string.
        /// </summary>
        /// <value>
        /// The help string.
        /// </value>
        [CanBeNull]
        [PublicAPI]
        public string HelpString
        {
            get { return (string) GetValue(HelpStringProperty); }
            set { SetValue(HelpStringProperty, value); }
        }

        /// <summary>
        /// Gets the pdf help file.
        /// </summary>
        /// <value>
        /// The pdf help file.
        /// </value>
        [CanBeNull]
        [PublicAPI]
        public string PdfHelpFile
        {
            get
            {
                if (string.IsNullOrEmpty(pdfHelpFile))
                {
                    var basePath = Path.GetTempPath();
                    var maxIndex = 0;
                    string targetPath;

                    // Picks the first free name in the temp folder. If ComWIN0.html and
                    // ComWIN1.html exist, the wrapper goes to ComWIN2.html.
                    do
                    {
                        targetPath = Path.Combine(basePath, string.Format(CultureInfo.InvariantCulture, "ComWIN{0}.html", maxIndex++));
                    } while (File.Exists(targetPath));

                    if (HelpFile != null)
                    {
                        WritePdfWrapperPage(HelpFile, targetPath);

                        return pdfHelpFile = targetPath;
                    }

                    // Without a HelpFile no page is written and nothing is stored, so the next
                    // read searches for a free name again.
                    pdfHelpFile = null;
                    return null;
                }

                // Once a wrapper path is stored, later reads return an empty string rather than
                // that path. Only a null or empty field makes the getter write a page.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether raw help is activated.
        /// </summary>
        /// <value>
        /// <c>true</c> if raw help is activated; otherwise, <c>false</c>.
        /// </value>
        [PublicAPI]
        public bool RawActivated
        {
            get { return (bool) GetValue(RawActivatedProperty); }
            set { SetValue(RawActivatedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the raw help.
        /// </summary>
        /// <value>
        /// The raw help.
        /// </value>
        [CanBeNull]
        [PublicAPI]
        public string RawHelp
        {
            get { return (string) GetValue(RawHelpProperty); }
            set { SetValue(RawHelpProperty, value); }
        }

        /// <summary>
        /// Gets or sets the type of the raw help.
        /// </summary>
        /// <value>
        /// The type of the raw help.
        /// </value>
        [PublicAPI]
        public HelpType RawHelpType
        {
            get { return (HelpType) GetValue(RawHelpTypeProperty); }
            set { SetValue(RawHelpTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the resource provider.
        /// </summary>
        /// <value>
        /// The resource provider.
        /// </value>
        [PublicAPI]
        public IResourceProvider ResourceProvider { get; set; }

        /// <summary>
        /// Gets or sets the variables.
        /// </summary>
        /// <value>
        /// The variables.
        /// </value>
        public object Variables
        {
            get { return GetValue(VariablesProperty); }
            set { SetValue(VariablesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the variables handler.
        /// </summary>
        /// <value>
        /// The variables handler.
        /// </value>
        [PublicAPI]
        public IVariablesHandler VariablesHandler { get; set; }

        /// <summary>
        /// Prints the document.
        /// </summary>
        [PublicAPI]
        public void Print()
        {
            // The link has one detail, and that detail gets this control as data so the templates
            // can bind to HelpFile and HelpFileContent. PrintDirect prints without showing a print
            // dialog.
            using (var link = new SimpleLink(GetPrintingTemplate(),
                                             1) { Landscape = true, DocumentName = RawHelp })
            {
                link.CreateDetail += (
                    (
                        sender,
                        e) => e.Data = this);

                link.PrintDirect();
            }
        }

        /// <summary>
        /// Shows the non modal print preview.
        /// </summary>
        [PublicAPI]
        public void ShowNonModalPrintPreview()
        {
            SimpleLink link = null;
            Window window = null;
            EventHandler cleanupHandler = null;

            link = new SimpleLink(GetPrintingTemplate(),
                                  1) { Landscape = true, DocumentName = RawHelp };

            link.CreateDetail += (
                (
                    sender,
                    e) => e.Data = this);

            window = PrintHelper.ShowPrintPreview(null,
                                                  HelpFile,
                                                  Resources,
                                                  link);


            // The handler is declared before it is assigned so the lambda can detach itself. The
            // preview window stays open after this method returns, so the link cannot sit in a
            // using block and is disposed only when the window closes.
            cleanupHandler = (
                (
                    s,
                    e) =>
                    {
                        link.Dispose();
                        window.Closed -= cleanupHandler;
                    });

            window.Closed += cleanupHandler;
        }

        /// <summary>
        /// Shows the print preview.
        /// </summary>
        [PublicAPI]
        public void ShowPrintPreview()
        {
            using (var link = new SimpleLink(GetPrintingTemplate(),
                                             1) { Landscape = true, DocumentName = RawHelp })
            {
                link.CreateDetail += (
                    (
                        sender,
                        e) => e.Data = this);

                // The owner is the window that contains this control. The dialog is modal, so the
                // link is disposed only after the dialog closes.
                PrintHelper.ShowPrintPreviewDialog(LayoutHelper.FindParentObject<Window>(this),
                                                   link,
                                                   HelpFile,
                                                   HelpFile,
                                                   Resources);
            }
        }

        /// <summary>
        /// Shows the print preview.
        /// </summary>
        /// <param name="owner">The owner.</param>
        [PublicAPI]
        public void ShowPrintPreview([NotNull] Window owner)
        {
            using (var link = new SimpleLink(GetPrintingTemplate(),
                                             1) { Landscape = true, DocumentName = RawHelp })
            {
                link.CreateDetail += (
                    (
                        sender,
                        e) => e.Data = this);

                PrintHelper.ShowPrintPreviewDialog(owner,
                                                   link,
                                                   HelpFile,
                                                   HelpFile,
                                                   Resources);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:NavigationError" /> event.
        /// </summary>
        /// <param name="args">The args.</param>
        [PublicAPI]
        protected virtual void OnNavigationError(
            EventArgs args)
        {
            NavigationError?.Invoke(this,
                                    args);
        }

        /// <summary>
        /// Writes the temporary HTML path.
        /// </summary>
        /// <param name="sourcePath">The source path.</param>
        /// <param name="targetPath">The target path.</param>
        [PublicAPI]
        private static void WritePdfWrapperPage([NotNull] string sourcePath,
                                                [NotNull] string targetPath)
        {
            // The page embeds the source path in an IFRAME that fills the page, so a Frame showing
            // this HTML displays the PDF inside it.
            var document = new XDocument(new XDeclaration("1.0", "UTF-8", "yes"),
                                         new XElement("HTML",
                                                      new XElement("Body",
                                                                   new XElement("dic",
                                                                                new XAttribute("style", "width:100%; height:100%")),
                                                                   new XElement("IFRAME", new XAttribute("SCROLLING", "YES"), new XAttribute("SRC", sourcePath), new XAttribute("style", "width:100%; height:100%")))));
            document.Save(targetPath);
        }


        /// <summary>
        /// Animateds the gif loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void AnimatedGifLoaded(
            [NotNull] object sender,
            [NotNull] RoutedEventArgs e)
        {
            (sender as AnimatedGif)?.LoadResources();
        }

        /// <summary>
        /// Animateds the gif unloaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void AnimatedGifUnloaded(
            [NotNull] object sender,
            [NotNull] RoutedEventArgs e)
        {
            (sender as AnimatedGif)?.FreeResources();
        }

        /// <summary>
        /// Documents the viewer loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void DocumentViewerLoaded(
            [NotNull] object sender,
            [NotNull] RoutedEventArgs e)
        {
            // A new XpsDocument is opened from HelpFile, read-only, every time the viewer loads.
            sender.DoAs((
                            System.Windows.Controls.DocumentViewer dv) => dv.Document = new XpsDocument(HelpFile,
                                                                                FileAccess.Read,
                                                                                CompressionOption.NotCompressed).GetFixedDocumentSequence());
        }

        /// <summary>
        /// Navigation failed on "Frame" object. (Occurs if the navigation is failed)
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Navigation failed arguments.</param>
        private void FrameNavigationFailed(
            [NotNull] object sender,
            [NotNull] NavigationFailedEventArgs e)
        {
            DXMessageBox.Show(MultiLang.Text("Lanbevel_Utils_Wpf_HelpViewer_NavigationFailed_Text",
                                             HelpString,
                                             e.Exception.Message),
                              MultiLang.Text("Lanbevel_Utils_Wpf_HelpViewer_NavigationFailed_Caption"),
                              MessageBoxButton.OK,
                              MessageBoxImage.Hand);

            // Marking the failure handled keeps WPF from raising it as an unhandled exception. The
            // event is raised only after the message box has been closed.
            e.Handled = true;

            OnNavigationError(EventArgs.Empty);
        }

        /// <summary>
        /// Gets the printing template.
        /// </summary>
        /// <returns></returns>
        [CanBeNull]
        [PublicAPI]
        private DataTemplate GetPrintingTemplate()
        {
            // The extension is taken from RawHelp, or from HelpFile, the file printed, while
            // RawHelp is null.
            switch (Path.GetExtension(RawHelp ?? HelpFile).ToUpperInvariant())
            {
                case ".TXT":
                    return FindResource("textPrintDetailTemplate") as DataTemplate;
                case ".JPG":
                case ".JPEG":
                case ".PNG":
                case ".GIF":
                case ".BMP":
                    return FindResource("imagePrintDetailTemplate") as DataTemplate;
                // Unknown extensions also get the image template.
                default:
                    return FindResource("imagePrintDetailTemplate") as DataTemplate;
            }
        }

        /// <summary>
        /// Deletes the wrapper page if one exists. Path, IO and access failures are ignored, and
        /// the field is always cleared so the next read writes a fresh page.
        /// </summary>
        private void PdfCleanup()
        {
            try
            {
                if (string.IsNullOrEmpty(pdfHelpFile))
                {
                    return;
                }

                if (!File.Exists(pdfHelpFile))
                {
                    return;
                }

                File.Delete(pdfHelpFile);
            }
            catch (ArgumentException)
            {
            }
            catch (IOException)
            {
            }
            catch (NotSupportedException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            finally
            {
                pdfHelpFile = null;
            }
        }

        /// <summary>
        /// Refreshes the help file.
        /// </summary>
        private void RefreshHelpFile()
        {
            // Any exception is swallowed, for example one from a null ResourceProvider. HelpFile
            // then keeps its previous value and the wrapper steps below are skipped.
            try
            {
                // Html help is resolved whatever RawActivated says, File help only while
                // RawActivated is true. Any other type leaves HelpFile as it is.
                if (((RawActivated && RawHelpType == HelpType.File) ||
                     (RawHelpType == HelpType.Html)))
                {
                    HelpFile = ResourceProvider.GetResourcePath(HelpString);
                }

                // The old wrapper file is deleted and the field cleared before bindings are told
                // to reload, so a new page can be written.
                PdfCleanup();

                RaisePropertyChanged("PdfHelpFile");
                // Each notification makes bindings read PdfHelpFile. While the field is null, the
                // getter writes a wrapper page. While it holds this non-empty value, the getter
                // returns an empty string. After the reset below it writes a page again.
                pdfHelpFile = "foo";
                RaisePropertyChanged("PdfHelpFile");
                pdfHelpFile = null;
                RaisePropertyChanged("PdfHelpFile");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Refreshes the help string.
        /// </summary>
        private void RefreshHelpString()
        {
            try
            {
                // A null RawHelp clears HelpString. An exception, for example from a null
                // VariablesHandler, is swallowed and HelpString keeps its old value.
                HelpString = RawHelp != null ? VariablesHandler.TransformParameters(RawHelp,
                                                                                    Variables) : null;
            }
            catch
            {
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the <see cref="E:PropertyChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnPropertyChanged(
            PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this,
                                    e);
        }

        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
