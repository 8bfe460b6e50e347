// Stand-in for the DevExpress WPF rich edit control (DevExpress.Xpf.RichEdit, DevExpress.XtraRichEdit,
// not served): a WPF RichTextBox that loads documents and takes HTML text (shown as plain text).
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.XtraRichEdit;

namespace DevExpress.XtraRichEdit
{
    public enum DocumentFormat { Undefined, PlainText, Rtf, Html, OpenXml, Mht, WordML, OpenDocument, Xml }

    public enum DocumentCapability { Default, Disabled, Enabled, Hidden }

    public class RichEditBehaviorOptions
    {
        public DocumentCapability ShowPopupMenu { get; set; }
    }

    public class RichEditControlOptions
    {
        public RichEditBehaviorOptions Behavior { get; } = new RichEditBehaviorOptions();
    }
}

namespace DevExpress.XtraRichEdit.Commands
{
    /// <summary>Moves the caret to the end of the document.</summary>
    public class EndOfDocumentCommand
    {
        private readonly DevExpress.Xpf.RichEdit.RichEditControl control;

        public EndOfDocumentCommand(DevExpress.Xpf.RichEdit.RichEditControl control)
        {
            this.control = control;
        }

        public void Execute()
        {
            control.CaretPosition = control.Document.ContentEnd;
            control.ScrollToEnd();
        }
    }
}

namespace DevExpress.Xpf.RichEdit
{
    public class RichEditControl : RichTextBox
    {
        public event EventHandler DocumentLoaded;

        public RichEditControlOptions Options { get; } = new RichEditControlOptions();

        /// <summary>
        /// The setter puts the whole string, tags included, into one plain-text run, and the getter
        /// returns plain text. DevExpress instead parses the HTML into formatted content and gives
        /// HTML back.
        /// </summary>
        public string HtmlText
        {
            get { return new TextRange(Document.ContentStart, Document.ContentEnd).Text; }
            set
            {
                Document = new FlowDocument(new Paragraph(new Run(value ?? string.Empty)));
                DocumentLoaded?.Invoke(this, EventArgs.Empty);
            }
        }

        public void LoadDocument(string fileName, DocumentFormat format)
        {
            var document = new FlowDocument();
            var range = new TextRange(document.ContentStart, document.ContentEnd);
            using (var stream = File.OpenRead(fileName))
            {
                // Only Rtf is read as RTF. Every other format, OpenXml included, is read as plain
                // text, although DevExpress reads those formats as themselves.
                range.Load(stream, format == DocumentFormat.Rtf ? DataFormats.Rtf : DataFormats.Text);
            }
            Document = document;
            DocumentLoaded?.Invoke(this, EventArgs.Empty);
        }
    }
}
