/*
 * Shows HTML in the dxRtf rich edit control, fed either as a markup string through HtmlData or as
 * a file location through Source. Both are dependency properties whose change callbacks forward to
 * instance methods. Setting the markup, and finishing a document load, both lead to ScrollToEnd,
 * which moves the caret to the document end only when AutoScrollToEnd is true, and waits for the
 * control's Loaded event if it is not yet loaded.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;

namespace Lanbevel.Utils.Wpf
{
    /// <summary>
    ///   Interaction logic for HtmlBrowser.xaml
    /// </summary>
    public partial class HtmlBrowser
    {
        public static readonly DependencyProperty HtmlDataProperty = DependencyProperty.Register("HtmlData", typeof(string), typeof(HtmlBrowser), new PropertyMetadata(HtmlDataChangedCallback));
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(Uri), typeof(HtmlBrowser), new PropertyMetadata(SourceChangedCallback));
        public static readonly DependencyProperty AutoScrollToEndProperty = DependencyProperty.Register("AutoScrollToEnd", typeof(bool), typeof(HtmlBrowser), new UIPropertyMetadata(Misc.BooleanBoxes.False));
        private readonly EndOfDocumentCommand scrollToEndCommand;

        public HtmlBrowser()
        {
            InitializeComponent();

            dxRtf.Options.Behavior.ShowPopupMenu = DocumentCapability.Disabled;
            // Built once here, after InitializeComponent has created dxRtf, and reused for every
            // scroll.
            scrollToEndCommand = new EndOfDocumentCommand(dxRtf);
        }

        public bool AutoScrollToEnd
        {
            get { return (bool)GetValue(AutoScrollToEndProperty); }
            set { SetValue(AutoScrollToEndProperty, value); }
        }

        public string HtmlData
        {
            get { return (string)GetValue(HtmlDataProperty); }
            set { SetValue(HtmlDataProperty, value); }
        }

        public Uri Source
        {
            get { return (Uri)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public void Open(string path)
        {
            // The file is always read as HTML, whatever its extension.
            dxRtf.LoadDocument(path, DocumentFormat.Html);
        }

        /// <summary>
        /// Both static callbacks cast back to HtmlBrowser, so a change on any other
        /// DependencyObject does nothing.
        /// </summary>
        private static void SourceChangedCallback(DependencyObject control, DependencyPropertyChangedEventArgs ea)
        {
            (control as HtmlBrowser)?.OnSourceChanged();
        }

        private static void HtmlDataChangedCallback(DependencyObject control, DependencyPropertyChangedEventArgs ea)
        {
            (control as HtmlBrowser)?.OnHtmlDataChanged();
        }

        private void OnHtmlDataChanged()
        {
            dxRtf.HtmlText = HtmlData;
            ScrollToEnd();
        }

        private void OnSourceChanged()
        {
            // A null Source leaves the current document in place; otherwise the Uri's original
            // text, not a resolved absolute form, is passed to Open.
            if (Source != null)
            {
                Open(Source.OriginalString);
            }
        }

        private void DxRtfDocumentLoaded(object sender, EventArgs e)
        {
            ScrollToEnd();
        }

        private void ScrollToEnd()
        {
            if (AutoScrollToEnd)
            {
                // Until the editor is loaded, the scroll is deferred to its Loaded event instead
                // of being run now.
                if (!dxRtf.IsLoaded)
                {
                    dxRtf.Loaded += DxRtfLoaded;
                    return;
                }

                PerformScrollToEnd();
            }
        }

        private void DxRtfLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes first so each deferral scrolls only once.
            dxRtf.Loaded -= DxRtfLoaded;
            PerformScrollToEnd();
        }

        private void PerformScrollToEnd()
        {
            scrollToEndCommand.Execute();
        }
    }
}
