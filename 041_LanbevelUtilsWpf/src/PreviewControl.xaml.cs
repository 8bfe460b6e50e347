namespace Lanbevel.Utils.Wpf
{
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Windows.Controls;
    using DevExpress.Xpf.Bars;
    using DevExpress.Xpf.Printing;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;

    /// <summary>
    /// Das Vorschau-Control für Dokumente.
    /// </summary>
    public partial class PreviewControl : UserControl
    {
        /// <summary>
        /// Erstellt und initialisiert das Control.
        /// </summary>
        [DebuggerNonUserCode]
        public PreviewControl()
        {
            this.InitializeComponent();
        }

        #region Eigenschaften

        /// <summary>
        /// Das Vorschau-Modell. Ist noch keines gesetzt, wird ein XtraReportPreviewModel angelegt.
        /// </summary>
        public IPreviewModel Model
        {
            get
            {
                // The getter writes back to the viewer: a missing model is created once and
                // stored, so later reads return the same instance and the toolbar bindings see it.
                var model = this.previewControl.Model;
                if (model == null)
                {
                    model = new XtraReportPreviewModel();
                    this.previewControl.Model = model;
                }

                return model;
            }

            set
            {
                this.previewControl.Model = value;
            }
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Lädt ein Dokument aus einer Datei.
        /// </summary>
        /// <param name="filePath">Der Dateipfad.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0", Justification = "Kann nicht passieren.")]
        public void LoadDocument(string filePath)
        {
            // A fresh report per load; the previous one is replaced on the model, not reused.
            // LoadDocument and SaveDocument cast the model to XtraReportPreviewModel, so a
            // different IPreviewModel set through the setter makes them throw.
            var report = new XtraReport();
            report.PrintingSystem.LoadDocument(filePath);
            ((XtraReportPreviewModel)this.Model).Report = report;
        }

        /// <summary>
        /// Lädt ein Dokument aus einem Stream.
        /// </summary>
        /// <param name="stream">Der Stream.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0", Justification = "Kann nicht passieren.")]
        public void LoadDocument(Stream stream)
        {
            // Same as the file overload; the stream is read here, so it must be positioned at the
            // document start.
            var report = new XtraReport();
            report.PrintingSystem.LoadDocument(stream);
            ((XtraReportPreviewModel)this.Model).Report = report;
        }

        /// <summary>
        /// Speichert das Dokument in einer Datei.
        /// </summary>
        /// <param name="filePath">Der Dateipfad.</param>
        public void SaveDocument(string filePath)
        {
            ((IDocumentSource)((XtraReportPreviewModel)this.Model).Report)?.PrintingSystemBase?.SaveDocument(filePath);
        }

        /// <summary>
        /// Speichert das Dokument in einen Stream.
        /// </summary>
        /// <param name="stream">Der Stream.</param>
        public void SaveDocument(Stream stream)
        {
            ((IDocumentSource)((XtraReportPreviewModel)this.Model).Report)?.PrintingSystemBase?.SaveDocument(stream);
        }

        #endregion
    }
}
