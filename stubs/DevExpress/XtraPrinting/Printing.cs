// Stand-in for DevExpress XtraPrinting, XtraPrintingLinks and XtraExport (not served): a grid's rows
// (as shown: visible columns, display text) are written as HTML, Excel XML spreadsheet, text, XML or
// PDF, or previewed (pages drawn on bitmaps, no printer needed) and printed through System.Drawing.Printing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraExport
{
    public interface IExportProvider : IDisposable
    {
        string FileName { get; }
        void Write(IList<string[]> table);
    }

    public abstract class ExportProviderBase : IExportProvider
    {
        protected ExportProviderBase(string fileName) { FileName = fileName; }
        public string FileName { get; }
        public abstract void Write(IList<string[]> table);
        public void Dispose() { }
    }

    public class ExportHtmlProvider : ExportProviderBase
    {
        public ExportHtmlProvider(string fileName) : base(fileName) { }
        public override void Write(IList<string[]> table) { File.WriteAllText(FileName, TableFormats.Html(table), Encoding.UTF8); }
    }

    public class ExportXlsProvider : ExportProviderBase
    {
        public ExportXlsProvider(string fileName) : base(fileName) { }
        public override void Write(IList<string[]> table) { File.WriteAllText(FileName, TableFormats.SpreadsheetXml(table), Encoding.UTF8); }
    }

    public class ExportTxtProvider : ExportProviderBase
    {
        public ExportTxtProvider(string fileName) : base(fileName) { }
        public override void Write(IList<string[]> table) { File.WriteAllLines(FileName, table.Select(r => string.Join("\t", r)), Encoding.UTF8); }
    }

    public class ExportXmlProvider : ExportProviderBase
    {
        public ExportXmlProvider(string fileName) : base(fileName) { }
        public override void Write(IList<string[]> table)
        {
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Rows");
            doc.AppendChild(root);
            foreach (string[] r in table.Skip(1))
            {
                XmlElement row = doc.CreateElement("Row");
                for (int i = 0; i < r.Length; i++)
                {
                    XmlElement cell = doc.CreateElement(XmlConvert.EncodeLocalName(table[0][i].Length > 0 ? table[0][i] : "Column" + i));
                    cell.InnerText = r[i];
                    row.AppendChild(cell);
                }
                root.AppendChild(row);
            }
            doc.Save(FileName);
        }
    }

    public class ExportLink
    {
        readonly BaseView view;
        readonly IExportProvider provider;
        internal ExportLink(BaseView view, IExportProvider provider) { this.view = view; this.provider = provider; }
        public void ExportTo(bool selectedOnlyOrAll) { provider.Write(view.ExportTable(false)); }
    }

    internal static class TableFormats
    {
        public static string Html(IList<string[]> t)
        {
            var sb = new StringBuilder("<html><head><meta charset=\"utf-8\"></head><body><table border=\"1\">\n");
            for (int r = 0; r < t.Count; r++)
                sb.Append("<tr>").Append(string.Concat(t[r].Select(c => (r == 0 ? "<th>" : "<td>") + WebUtility.HtmlEncode(c) + (r == 0 ? "</th>" : "</td>")))).Append("</tr>\n");
            return sb.Append("</table></body></html>").ToString();
        }

        /// <summary>An Excel 2003 XML spreadsheet (opened by Excel and LibreOffice as a workbook).</summary>
        public static string SpreadsheetXml(IList<string[]> t)
        {
            var sb = new StringBuilder("<?xml version=\"1.0\"?>\n<?mso-application progid=\"Excel.Sheet\"?>\n<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\"><Worksheet ss:Name=\"Sheet1\"><Table>\n");
            foreach (string[] r in t)
                sb.Append("<Row>").Append(string.Concat(r.Select(c => "<Cell><Data ss:Type=\"String\">" + WebUtility.HtmlEncode(c) + "</Data></Cell>"))).Append("</Row>\n");
            return sb.Append("</Table></Worksheet></Workbook>").ToString();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract partial class BaseView
    {
        internal List<string[]> ExportTable(bool selectedOnly) => (this as ColumnView)?.ExportRows(selectedOnly).ToList() ?? new List<string[]>();
        /// <summary>
        /// Writes an Excel 2003 XML spreadsheet, with every cell typed as a string, whatever the
        /// file name; DevExpress writes a binary XLS workbook that keeps the cell values' types.
        /// </summary>
        public void ExportToXls(string fileName) { new DevExpress.XtraExport.ExportXlsProvider(fileName).Write(ExportTable(false)); }
        public void ExportToHtml(string fileName) { new DevExpress.XtraExport.ExportHtmlProvider(fileName).Write(ExportTable(false)); }
        public void ExportToText(string fileName) { new DevExpress.XtraExport.ExportTxtProvider(fileName).Write(ExportTable(false)); }
    }
}

namespace DevExpress.XtraPrinting
{
    public enum BrickAlignment { None, Near, Center, Far }

    public class PageArea
    {
        public List<string> Content { get; } = new List<string>();
        public BrickAlignment LineAlignment { get; set; }
    }
    public class PageFooterArea : PageArea { }

    public class PageHeaderFooter
    {
        public PageHeaderFooter(object header, object footer) { Header = header as PageArea; Footer = footer as PageArea; }
        public PageArea Header { get; }
        public PageArea Footer { get; }
    }

    public class PrintingDocument
    {
        /// <summary>
        /// Stored but never read in this stub, so the PDF and the preview do not follow it; in
        /// DevExpress it scales the document so that its width fits this many pages.
        /// </summary>
        public int AutoFitToPagesWidth { get; set; }
        internal List<string[]> Table = new List<string[]>();
        internal bool Landscape;
        internal Margins Margins;
        internal PageHeaderFooter HeaderFooter;
    }

    public class PrintingSystem : Component, ISupportInitialize
    {
        public PrintingSystem() { }
        public PrintingSystem(IContainer container) { container?.Add(this); }
        public PrintingDocument Document { get; internal set; } = new PrintingDocument();
        public void BeginInit() { }
        public void EndInit() { }
        /// <summary>
        /// Writes only the table's rows as monospaced text lines, without the page header or footer
        /// and without grid lines; DevExpress exports the document as laid out for printing.
        /// </summary>
        public void ExportToPdf(string fileName) { File.WriteAllBytes(fileName, DevExpress.XtraPrinting.Export.PdfTableWriter.Write(Document)); }
    }

    /// <summary>Prints a component that shows rows (a GridControl: its main view's rows as shown).</summary>
    public class PrintableComponentLink
    {
        public PrintableComponentLink() : this(new PrintingSystem()) { }
        public PrintableComponentLink(PrintingSystem ps) { PrintingSystem = ps; }
        public PrintingSystem PrintingSystem { get; set; }
        public IComponent Component { get; set; }
        public bool Landscape { get; set; }
        public Margins Margins { get; set; } = new Margins(100, 100, 100, 100);
        public object PageHeaderFooter { get; set; }

        public void CreateDocument() { CreateDocument(PrintingSystem); }
        public void CreateDocument(PrintingSystem ps)
        {
            // Only a GridControl yields rows in this stub, and any other component gives an empty
            // table; DevExpress prints any component that implements IPrintable.
            var view = (Component as DevExpress.XtraGrid.GridControl)?.MainView;
            ps.Document = new PrintingDocument { Table = view?.ExportTable(false) ?? new List<string[]>(), Landscape = Landscape, Margins = Margins, HeaderFooter = PageHeaderFooter as PageHeaderFooter };
            PrintingSystem = ps;
        }

        void Sync()
        {
            if (PrintingSystem.Document.Table.Count == 0) CreateDocument();
            PrintingSystem.Document.Landscape = Landscape;
            PrintingSystem.Document.Margins = Margins;
            PrintingSystem.Document.HeaderFooter = PageHeaderFooter as PageHeaderFooter;
        }

        public void ShowPreview()
        {
            Sync();
            using (var doc = new DevExpress.XtraPrintingLinks.TablePrintDocument(PrintingSystem.Document))
            using (var dlg = new DevExpress.XtraPrintingLinks.PreviewForm(doc))
                dlg.ShowDialog();
        }

    }
}

namespace DevExpress.XtraPrinting.Native
{
    public static class Helper
    {
        public static bool IsEmpty(string s) => string.IsNullOrEmpty(s);
    }
}

namespace DevExpress.XtraPrintingLinks
{
    /// <summary>Draws a table page by page: header row, rows, and the footer's "[Page #]".</summary>
    public class TablePrintDocument : PrintDocument
    {
        readonly DevExpress.XtraPrinting.PrintingDocument doc;
        int next, page;
        public TablePrintDocument(DevExpress.XtraPrinting.PrintingDocument doc)
        {
            this.doc = doc;
            DefaultPageSettings.Landscape = doc.Landscape;
            if (doc.Margins != null) DefaultPageSettings.Margins = doc.Margins;
        }

        protected override void OnBeginPrint(PrintEventArgs e) { next = 1; page = 0; base.OnBeginPrint(e); }

        /// <summary>Draws the pages on A4 bitmaps at 100 dpi (the preview; asks nothing of a printer).</summary>
        internal List<Bitmap> DrawPages()
        {
            var pages = new List<Bitmap>();
            Margins m = doc.Margins ?? new Margins(100, 100, 100, 100);
            OnBeginPrint(new PrintEventArgs());
            PrintPageEventArgs e;
            do
            {
                var b = new Bitmap(doc.Landscape ? 1169 : 827, doc.Landscape ? 827 : 1169);
                b.SetResolution(100, 100);
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(Color.White);
                    e = new PrintPageEventArgs(g, new Rectangle(m.Left, m.Top, b.Width - m.Left - m.Right, b.Height - m.Top - m.Bottom), new Rectangle(Point.Empty, b.Size), DefaultPageSettings);
                    OnPrintPage(e);
                }
                pages.Add(b);
            } while (e.HasMorePages);
            return pages;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            page++;
            var t = doc.Table;
            Rectangle m = e.MarginBounds;
            using (var font = new Font(FontFamily.GenericSansSerif, 8f))
            using (var bold = new Font(font, FontStyle.Bold))
            {
                int cols = t.Count > 0 ? t[0].Length : 0;
                float[] w = new float[cols];
                for (int c = 0; c < cols; c++) w[c] = t.Take(200).Max(r => e.Graphics.MeasureString(r[c], font).Width) + 6;
                float scale = w.Sum() > m.Width ? m.Width / w.Sum() : 1f;
                float lh = font.GetHeight(e.Graphics) + 2, y = m.Top;
                void Row(string[] r, Font f)
                {
                    float x = m.Left;
                    for (int c = 0; c < r.Length; c++)
                    {
                        e.Graphics.DrawString(r[c], f, Brushes.Black, new RectangleF(x, y, w[c] * scale, lh));
                        x += w[c] * scale;
                    }
                    y += lh;
                }
                if (cols > 0) Row(t[0], bold);
                while (next < t.Count && y + lh <= m.Bottom - lh) Row(t[next++], font);
                var footer = doc.HeaderFooter?.Footer;
                if (footer != null)
                    e.Graphics.DrawString(string.Join(" ", footer.Content).Replace("[Page #]", page.ToString()), font, Brushes.Black, m.Left, m.Bottom);
            }
            e.HasMorePages = next < t.Count;
        }
    }
}

namespace DevExpress.XtraPrintingLinks
{
    /// <summary>The print preview: the document's pages drawn on A4 bitmaps at 100 dpi (Mono's own preview
    /// asks the printer for its pages and needs one installed); Print sends the document to the printer.</summary>
    public class PreviewForm : Form
    {
        public PreviewForm(TablePrintDocument doc)
        {
            Text = "Print preview";
            Size = new Size(900, 700);
            var pages = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.Gray };
            var print = new Button { Text = "Print", Dock = DockStyle.Top };
            print.Click += (s, e) =>
            {
                try { doc.Print(); }
                catch (Exception ex) { MessageBox.Show(this, ex.Message, "Print"); }
            };
            Controls.Add(pages);
            Controls.Add(print);
            foreach (Bitmap b in doc.DrawPages())
                pages.Controls.Add(new PictureBox { Image = b, SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(b.Width * 3 / 4, b.Height * 3 / 4), Margin = new Padding(10) });
        }
    }
}

namespace DevExpress.XtraPrinting.Export
{
    /// <summary>Writes the table as a plain PDF (Helvetica text, one line a row, A4 pages).</summary>
    public static class PdfTableWriter
    {
        public static byte[] Write(DevExpress.XtraPrinting.PrintingDocument doc)
        {
            var t = doc.Table;
            int cols = t.Count > 0 ? t[0].Length : 0;
            int[] w = new int[cols];
            foreach (string[] r in t) for (int c = 0; c < cols; c++) w[c] = Math.Max(w[c], Math.Min(60, r[c].Length));
            var lines = t.Select(r => string.Join("  ", r.Select((s, c) => (s.Length > w[c] ? s.Substring(0, w[c]) : s).PadRight(w[c])))).ToList();
            float pw = doc.Landscape ? 842 : 595, ph = doc.Landscape ? 595 : 842;
            // the document's margins in points (they are hundredths of an inch); 30 points without
            Margins m = doc.Margins;
            float left = m?.Left * 0.72f ?? 30, right = m?.Right * 0.72f ?? 30, top = m?.Top * 0.72f ?? 30, bottom = m?.Bottom * 0.72f ?? 30;
            int widest = Math.Max(1, lines.Count == 0 ? 1 : lines.Max(l => l.Length));
            float size = Math.Max(4f, Math.Min(9f, (pw - left - right) / (widest * 0.6f)));
            int perPage = Math.Max(1, (int)((ph - top - bottom) / (size * 1.2f)));
            var pages = new List<List<string>>();
            for (int i = 0; i < Math.Max(1, lines.Count); i += perPage) pages.Add(lines.Skip(i).Take(perPage).ToList());

            var objs = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>" };
            var kids = new List<int>();
            foreach (List<string> p in pages)
            {
                var sb = new StringBuilder($"BT /F1 {size.ToString(System.Globalization.CultureInfo.InvariantCulture)} Tf {(size * 1.2f).ToString(System.Globalization.CultureInfo.InvariantCulture)} TL {left.ToString(System.Globalization.CultureInfo.InvariantCulture)} {(ph - top).ToString(System.Globalization.CultureInfo.InvariantCulture)} Td\n");
                foreach (string l in p) sb.Append('(').Append(l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
                sb.Append("ET");
                string content = sb.ToString();
                objs.Add($"<< /Length {Encoding.GetEncoding(1252).GetByteCount(content)} >>\nstream\n{content}\nendstream");
                objs.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {pw} {ph}] /Resources << /Font << /F1 3 0 R >> >> /Contents {objs.Count} 0 R >>");
                kids.Add(objs.Count);
            }
            objs[1] = $"<< /Type /Pages /Kids [{string.Join(" ", kids.Select(k => k + " 0 R"))}] /Count {kids.Count} >>";
            var enc = Encoding.GetEncoding(1252);
            var ms = new MemoryStream();
            void W(string s) { byte[] b = enc.GetBytes(s); ms.Write(b, 0, b.Length); }
            W("%PDF-1.4\n");
            var offsets = new List<long>();
            for (int i = 0; i < objs.Count; i++) { offsets.Add(ms.Position); W($"{i + 1} 0 obj\n{objs[i]}\nendobj\n"); }
            long xref = ms.Position;
            W($"xref\n0 {objs.Count + 1}\n0000000000 65535 f \n");
            foreach (long o in offsets) W(o.ToString("D10") + " 00000 n \n");
            W($"trailer\n<< /Size {objs.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return ms.ToArray();
        }
    }
}
