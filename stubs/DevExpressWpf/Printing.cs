// Stand-in for DevExpress printing and reports (DevExpress.Xpf.Printing, DevExpress.XtraPrinting,
// DevExpress.XtraReports, not served): the document preview with its models, the links 041's print
// helpers build and the report types, keeping the documents as WPF documents.
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;

namespace DevExpress.XtraPrinting
{
    public enum ExportFormat { Pdf, Htm, Mht, Rtf, Xls, Xlsx, Csv, Txt, Image, Xps, Prnx }

    /// <summary>The pages of a document.</summary>
    public class PrintingSystemDocument
    {
        public int PageCount
        {
            get { return Pages?.Pages.Count ?? 0; }
        }

        public FixedDocument Pages { get; internal set; }
    }

    /// <summary>Builds, loads and saves a document (saved as XAML of its fixed pages).</summary>
    public class PrintingSystemBase : IDisposable
    {
        public PrintingSystemDocument Document { get; } = new PrintingSystemDocument();

        public void LoadDocument(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            {
                LoadDocument(stream);
            }
        }

        public void LoadDocument(Stream stream)
        {
            Document.Pages = (FixedDocument)XamlReader.Load(stream);
        }

        public void SaveDocument(string filePath)
        {
            using (var stream = File.Create(filePath))
            {
                SaveDocument(stream);
            }
        }

        public void SaveDocument(Stream stream)
        {
            // Writes the pages as XAML, where DevExpress writes its own native document format.
            // LoadDocument reads back only such XAML and throws InvalidCastException if the root
            // is not a FixedDocument.
            XamlWriter.Save(Document.Pages ?? new FixedDocument(), stream);
        }

        public void Dispose()
        {
        }
    }

    public interface IDocumentSource
    {
        PrintingSystemBase PrintingSystemBase { get; }
    }

    /// <summary>A control that can put its content into a document.</summary>
    public interface IPrintableControl
    {
        FrameworkElement CreatePrintElement();
    }
}

namespace DevExpress.XtraReports
{
    public interface IReport : IDocumentSource
    {
        void CreateDocument(bool buildPagesInBackground);

        void StopPageBuilding();
    }
}

namespace DevExpress.XtraReports.UI
{
    public class XtraReport : IReport, IDisposable
    {
        public PrintingSystemBase PrintingSystem { get; } = new PrintingSystemBase();

        PrintingSystemBase IDocumentSource.PrintingSystemBase
        {
            get { return PrintingSystem; }
        }

        /// <summary>
        /// Gives an empty document with no pages, and only when none exists yet. The argument is
        /// ignored and no report content is built, unlike XtraReport, which builds the report's
        /// pages.
        /// </summary>
        public void CreateDocument(bool buildPagesInBackground)
        {
            if (PrintingSystem.Document.Pages == null)
            {
                PrintingSystem.Document.Pages = new FixedDocument();
            }
        }

        public void StopPageBuilding()
        {
        }

        public void Dispose()
        {
            PrintingSystem.Dispose();
        }
    }
}

namespace DevExpress.Xpf.Printing
{
    public interface IPreviewModel
    {
    }

    public interface IDocumentPreviewModel : IPreviewModel
    {
        FixedDocument Document { get; }
    }

    public class XtraReportPreviewModel : IDocumentPreviewModel
    {
        public XtraReportPreviewModel()
        {
        }

        public XtraReportPreviewModel(IReport report)
        {
            Report = report;
        }

        public IReport Report { get; set; }

        public FixedDocument Document
        {
            get { return Report?.PrintingSystemBase?.Document.Pages; }
        }
    }

    public class LinkPreviewModel : IDocumentPreviewModel
    {
        public LinkPreviewModel(LinkBase link)
        {
            Link = link;
        }

        public LinkBase Link { get; }

        public FixedDocument Document
        {
            get { return Link?.PrintingSystem.Document.Pages; }
        }
    }

    /// <summary>A link puts content into its printing system's document.</summary>
    public abstract class LinkBase : IDisposable
    {
        public PrintingSystemBase PrintingSystem { get; } = new PrintingSystemBase();

        public string DocumentName { get; set; }

        public bool Landscape { get; set; }

        /// <summary>
        /// Builds every page at once on the calling thread, whatever buildPagesInBackground says.
        /// Each element that CreatePages yields becomes one page.
        /// </summary>
        public void CreateDocument(bool buildPagesInBackground)
        {
            var document = new FixedDocument();
            foreach (var pageContent in CreatePages())
            {
                var page = new FixedPage { Width = Landscape ? 1123 : 794, Height = Landscape ? 794 : 1123 };
                page.Children.Add(pageContent);
                document.Pages.Add(new PageContent { Child = page });
            }
            PrintingSystem.Document.Pages = document;
        }

        public void StopPageBuilding()
        {
        }

        public void PrintDirect()
        {
            if (PrintingSystem.Document.PageCount == 0)
            {
                CreateDocument(false);
            }
            new PrintDialog().PrintDocument(PrintingSystem.Document.Pages.DocumentPaginator, DocumentName);
        }

        protected abstract System.Collections.Generic.IEnumerable<UIElement> CreatePages();

        public void Dispose()
        {
            PrintingSystem.Dispose();
        }
    }

    public class CreateAreaEventArgs : EventArgs
    {
        public CreateAreaEventArgs(int detailIndex)
        {
            DetailIndex = detailIndex;
        }

        public int DetailIndex { get; }

        public object Data { get; set; }
    }

    /// <summary>A link whose details each show the template with the data the CreateDetail handler gives.</summary>
    public class SimpleLink : LinkBase
    {
        private readonly DataTemplate detailTemplate;
        private readonly int detailCount;

        public SimpleLink(DataTemplate detailTemplate, int detailCount)
        {
            this.detailTemplate = detailTemplate;
            this.detailCount = detailCount;
        }

        public event EventHandler<CreateAreaEventArgs> CreateDetail;

        protected override System.Collections.Generic.IEnumerable<UIElement> CreatePages()
        {
            for (var i = 0; i < detailCount; i++)
            {
                var args = new CreateAreaEventArgs(i);
                CreateDetail?.Invoke(this, args);
                yield return new ContentPresenter { Content = args.Data, ContentTemplate = detailTemplate };
            }
        }
    }

    public class PrintableControlLink : LinkBase
    {
        private readonly IPrintableControl control;

        public PrintableControlLink(IPrintableControl control)
        {
            this.control = control;
        }

        protected override System.Collections.Generic.IEnumerable<UIElement> CreatePages()
        {
            yield return control.CreatePrintElement();
        }
    }

    /// <summary>Shows the document of its model.</summary>
    public class DocumentPreviewControl : Control
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register(nameof(Model), typeof(IPreviewModel), typeof(DocumentPreviewControl));

        public IPreviewModel Model
        {
            get { return (IPreviewModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        /// <summary>Asks for a file and saves the model's document there (as XAML of its pages).</summary>
        internal void Export(ExportFormat format)
        {
            var document = (Model as IDocumentPreviewModel)?.Document;
            if (document == null)
            {
                return;
            }
            // The format only sets the dialog's default extension, and XAML is written whatever
            // format is asked for. So a Pdf export gives a .pdf file holding XAML, where
            // DevExpress writes the chosen format.
            var dialog = new Microsoft.Win32.SaveFileDialog { DefaultExt = "." + format.ToString().ToLowerInvariant() };
            if (dialog.ShowDialog() == true)
            {
                using (var stream = File.Create(dialog.FileName))
                {
                    XamlWriter.Save(document, stream);
                }
            }
        }
    }

    public class DocumentViewer : DocumentPreviewControl
    {
    }
}
